using UnityEngine;

namespace Spawners
{
    /// <summary>
    /// Places the n-th enemy: prefabs and spawn points are taken in turn, so spawning repeats
    /// exactly from run to run.
    /// </summary>
    public static class EnemySpawner
    {
        public static GameObject Spawn(GameObject[] prefabs, Transform[] points, int n)
        {
            Transform point = points[n % points.Length];
            return Object.Instantiate(prefabs[n % prefabs.Length], point.position, point.rotation);
        }
    }
}
