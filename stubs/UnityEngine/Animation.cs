// Stand-in for Unity's animation (UnityEngine): Animator keeps its parameters (by name hash) and the humanoid
// bones the host registers; a trigger that an AnimatorOverrideController maps to a clip fires that clip's
// animation events through SendMessage. Nothing is animated.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

namespace UnityEngine
{
    public enum HumanBodyBones
    {
        Spine,
        Chest,
        RightThumbProximal,
        RightIndexProximal,
        LastBone
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
        public int intParameter;
    }

    public class AnimationClip : Object
    {
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        [NonSerialized] Dictionary<string, AnimationClip> clips;

        // Indexed by the original clip's name; null where nothing is mapped.
        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip clip = null;
                clips?.TryGetValue(name, out clip);
                return clip;
            }
            set
            {
                clips ??= new Dictionary<string, AnimationClip>();
                clips[name] = value;
            }
        }
    }

    // There is no state machine, so no named state is ever current.
    public struct AnimatorStateInfo
    {
        public bool IsName(string name) => false;
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        [NonSerialized] Dictionary<int, float> parameters;
        // Kept through Instantiate (remapped to the clone's bones).
        Transform[] bones = new Transform[(int)HumanBodyBones.LastBone];

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }

        // Stable FNV-1a hash; the name is remembered so a trigger set by hash can find its clip.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name)
            {
                h = (h ^ c) * 16777619;
            }
            names[(int)h] = name;
            return (int)h;
        }

        Dictionary<int, float> Params => parameters ??= new Dictionary<int, float>();

        float Get(int id) => Params.TryGetValue(id, out float v) ? v : 0f;

        public void SetFloat(int id, float value) => Params[id] = value;

        // Moves the stored value toward the target, closing 1 - e^(-deltaTime/dampTime) of the gap.
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float current = Get(id);
            Params[id] = dampTime <= 0f ? value : current + (value - current) * (1f - MathF.Exp(-deltaTime / dampTime));
        }

        public void SetBool(int id, bool value) => Params[id] = value ? 1f : 0f;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);

        public void SetInteger(int id, int value) => Params[id] = value;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        // There is no state machine: the trigger stays set and its mapped clip's events fire.
        public void SetTrigger(int id)
        {
            Params[id] = 1f;
            if (runtimeAnimatorController is AnimatorOverrideController controller && names.TryGetValue(id, out string name)
                && controller[name] is AnimationClip clip && clip != null)
            {
                foreach (AnimationEvent ev in clip.events)
                {
                    Engine.After(ev.time, () =>
                    {
                        if (enabled)
                        {
                            gameObject.SendMessage(ev.functionName, ev.intParameter, SendMessageOptions.DontRequireReceiver);
                        }
                    }, this);
                }
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => default;

        // Leaves recorder playback mode; the stand-in never records, so nothing is playing back.
        public void StopPlayback()
        {
        }

        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => bones[(int)humanBoneId];

        internal void SetBone(HumanBodyBones bone, Transform t) => bones[(int)bone] = t;
    }
}

namespace UnityStandIn
{
    public static partial class Engine
    {
        // Registers a humanoid bone; Animator.GetBoneTransform returns null for bones not registered.
        public static void SetBone(Animator animator, HumanBodyBones bone, Transform t) => animator.SetBone(bone, t);
    }
}
