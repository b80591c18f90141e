using ParagonAI;
using UnityEngine;

/// <summary>
/// Picks the target of a tapped shot: the closest live enemy within range.
/// </summary>
public class AutoEnemy : MonoBehaviour
{
    public float range = 15f;

    public Transform SelectClosestEnemy()
    {
        Transform closest = null;
        float best = range;
        foreach (BaseScript enemy in BaseScript.enemies)
        {
            float distance = Vector3.Distance(transform.position, enemy.transform.position);
            if (distance <= best)
            {
                best = distance;
                closest = enemy.transform;
            }
        }
        return closest;
    }
}
