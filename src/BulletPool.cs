using System.Collections.Generic;
using ParagonAI;
using UnityEngine;

/// <summary>
/// Reusable player bullets, cloned from the inactive template that is the first child of their
/// parent. A bullet is free again once it has switched itself off.
/// </summary>
public static class BulletPool
{
    static readonly List<BulletScriptPlayer> pool = new List<BulletScriptPlayer>();

    // The bullet is placed and aimed before it is switched on, so its first cast starts there.
    public static void Fire(Transform parent, Vector3 position, Quaternion rotation, float damage)
    {
        pool.RemoveAll(b => b == null);
        BulletScriptPlayer bullet = pool.Find(b => !b.gameObject.activeInHierarchy);
        if (bullet == null)
        {
            bullet = Object.Instantiate(parent.GetChild(0).gameObject, parent).GetComponent<BulletScriptPlayer>();
            pool.Add(bullet);
        }
        bullet.transform.position = position;
        bullet.transform.rotation = rotation;
        bullet.damage = damage;
        bullet.gameObject.SetActive(true);
    }

    public static void DeletePool()
    {
        foreach (BulletScriptPlayer bullet in pool)
        {
            if (bullet != null)
            {
                Object.Destroy(bullet.gameObject);
            }
        }
        pool.Clear();
    }
}
