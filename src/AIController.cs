using UnityEngine;

/// <summary>
/// Holds or frees every enemy at once (game over, pen won, popups) and plays the pooled death effect.
/// </summary>
public class AIController : MonoBehaviour
{
    public GameObject deathEffect;
    public int effectPoolSize = 5;
    public float effectTime = 1f;

    EnemyEffects effects;
    bool hold;

    // Read by every enemy each frame, so enemies spawned while held wait too.
    public static bool EnemiesHeld { get { return GameManager.Instance != null && GameManager.Instance._AIController.hold; } }

    public void HoldEnemies(bool _hold)
    {
        hold = _hold;
    }

    void Start()
    {
        effects = new EnemyEffects(effectPoolSize, deathEffect);
    }

    public void EnemyDied(Vector3 position)
    {
        effects.PlayEffect(position, effectTime);
    }
}
