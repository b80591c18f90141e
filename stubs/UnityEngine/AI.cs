// Stand-in for Unity's navigation (UnityEngine.AI): there is no baked NavMesh, so the whole world is walkable,
// points sample to themselves and every path is the straight line from start to end.
using UnityEngine;

namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.points = new[] { sourcePosition, targetPosition };
            return true;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] points = new Vector3[0];

        // A copy, as Unity returns.
        public Vector3[] corners => (Vector3[])points.Clone();
    }

    public class NavMeshAgent : Behaviour
    {
        // Moves the agent to the position at once, without a path.
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            return true;
        }
    }
}
