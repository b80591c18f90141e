using UnityEngine;

/// <summary>
/// Drops coins and ammo as pooled pickups around a point; a drop is shared out over a few pickups.
/// </summary>
public class CoinController : MonoBehaviour
{
    public GameObject coinPrefab;
    public GameObject ammoPrefab;
    public int poolSize = 20;
    public int pickupsPerDrop = 3;
    public float dropRadius = 0.75f;

    CollectiblePool coinPool;
    CollectiblePool ammoPool;

    void Awake()
    {
        coinPool = new CollectiblePool(poolSize, coinPrefab);
        ammoPool = new CollectiblePool(poolSize, ammoPrefab);
    }

    public void GiveCoins(Vector3 at, int amount, MissionEnums.SecondaryParam source)
    {
        Drop(coinPool, at, amount, source);
    }

    public void GiveAmmo(Vector3 at, int amount, MissionEnums.SecondaryParam source)
    {
        Drop(ammoPool, at, amount, source);
    }

    // 10 over 3 pickups gives 4, 3 and 3, set on a ring around the point.
    void Drop(CollectiblePool pool, Vector3 at, int amount, MissionEnums.SecondaryParam source)
    {
        int pickups = amount < pickupsPerDrop ? amount : pickupsPerDrop;
        for (int i = 0; i < pickups; i++)
        {
            Vector3 offset = Quaternion.Euler(0, i * 360f / pickups, 0) * Vector3.forward * dropRadius;
            pool.Spawn(at + offset, amount / pickups + (i < amount % pickups ? 1 : 0), source);
        }
    }
}
