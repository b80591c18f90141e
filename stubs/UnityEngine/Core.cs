// Stand-in for Unity's core helpers (UnityEngine): Time, Debug, Random, LayerMask, UnityException,
// WaitForSeconds, Coroutine, AsyncOperation, SendMessageOptions and the inspector attributes the game uses.
// Time is simulated by UnityStandIn.Engine (never the wall clock); Random is seeded so runs repeat.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;          // scaled seconds since Reset
        internal static double levelLoadAt;  // scaled time of the last scene load
        internal static float frameDelta;    // scaled delta of the current frame
        internal static bool inFixedStep;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeSinceLevelLoad => (float)(now - levelLoadAt);

        internal static void ResetState()
        {
            now = 0;
            levelLoadAt = 0;
            frameDelta = 0f;
            inFixedStep = false;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        // Also used by the engine for exceptions thrown by game callbacks; tests read Engine.Errors.
        public static void LogException(Exception exception)
        {
            Engine.Errors.Add(exception);
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random(12345);

        internal static void ResetState() => rng = new System.Random(12345);

        // max is exclusive for ints, as in Unity.
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }

    public struct LayerMask
    {
        // The layers the game names (Unity's built-in ones at their numbers, then the game's own).
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "Ignore Raycast", 2 }, { "Enemy", 8 }, { "Icon", 9 }
        };

        int mask;

        public int value => mask;

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

        public static int NameToLayer(string layerName) =>
            layerName != null && layers.TryGetValue(layerName, out int l) ? l : -1;

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0)
                    m |= 1 << l;
            }
            return m;
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    // Holds only the duration: the scheduler works out the deadline each time it is yielded.
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    // A running coroutine: a stack of enumerators (nested IEnumerator yields run inside it) and what it waits on.
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly System.Collections.IEnumerator routine;
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal bool done;
        internal int readyFrame;      // not resumed before this frame
        internal AsyncOperation wait; // null: none
        internal double until;        // scaled deadline for WaitForSeconds

        internal Coroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    // AddComponent adds the required components first (RectTransform replaces the Transform).
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }
}
