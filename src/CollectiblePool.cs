/*
 * Pre-creates a fixed number of inactive copies of one prefab under a new parent object named
 * after it, then reuses them instead of instantiating per spawn. Spawn activates the first
 * inactive copy, moves it to the spawn point and sets its value and secondary parameter.
 */
using UnityEngine;

public class CollectiblePool
{
    private GameObject[] collectiblePool;
    private Transform collectibleParent;

    public CollectiblePool(int size,GameObject orig)
    {
        if (collectibleParent == null)
        {
            collectibleParent = new GameObject(orig.name + "_Pool").transform;
            collectibleParent.position = Vector3.zero;
        }

        collectiblePool = new GameObject[size];
        for (int i = 0; i < size; i++)
        {
            GameObject collectible = GameObject.Instantiate(orig, collectibleParent);
            collectible.name = orig.name + " " + i;
            collectible.SetActive(false);
            collectiblePool[i] = collectible;
        }
    }

    public void Spawn(Vector3 spawnPoint, int coinValue, MissionEnums.SecondaryParam secondary)
    {
        // Scans from index 0 every call. When every copy is already active the method returns
        // without spawning, so the pool never grows past size.
        for(int i = 0; i < collectiblePool.Length; i++)
        {
            if (!collectiblePool[i].activeInHierarchy)
            {
                collectiblePool[i].transform.position = spawnPoint;
                // Each copy must carry a CollectibleMagnet component, because its result is used
                // without a null check.
                collectiblePool[i].GetComponent<CollectibleMagnet>().collectibleValue = coinValue;
                collectiblePool[i].GetComponent<CollectibleMagnet>().secondary = secondary;
                collectiblePool[i].SetActive(true);
                return;
            }
        }
    }
}
