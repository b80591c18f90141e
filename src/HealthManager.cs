using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cow's health: shown on its own slider and on the HUD bars; at zero it starts the farm or
/// pen death sequence once.
/// </summary>
public class HealthManager
{
    public float health;
    public float maxHealth;
    public bool isDead;
    public bool isIncreasing;

    Slider slider;

    public HealthManager(Slider _slider)
    {
        slider = _slider;
        // The tutorial has no GameManager: its cow has the slider's full value.
        maxHealth = GameManager.Instance != null ? GameManager.Instance.stats.cowHealth : slider.maxValue;
        health = maxHealth;
        slider.maxValue = maxHealth;
        slider.value = health;
        UIHandler.instance.gameScreenHandler.UpdatePlayerHealth(health, maxHealth, true);
    }

    public void UpdateHealth()
    {
        health = Mathf.Clamp(health, 0, maxHealth);
        slider.value = health;
        UIHandler.instance.gameScreenHandler.UpdatePlayerHealth(health, maxHealth, false);
        if (health > 0 || isDead)
        {
            return;
        }
        isDead = true;
        isIncreasing = false;
        if (!GameManager.Instance.isPen)
        {
            Object.FindObjectOfType<InGameUI>().OnGameOver();
            return;
        }
        GameManager.Instance._AIController.HoldEnemies(true);
        PenStats pen = (PenStats)GameManager.Instance.stats;
        PlayerController cow = GameManager.Instance._Player;
        cow.StartCoroutine(cow.Die(pen.friend, pen.boss, pen.minion));
    }

    // Moves health from one value to another over the given seconds (grass healing, respawn);
    // clearing isIncreasing stops it.
    public IEnumerator UpdateHealth(float from, float to, float seconds)
    {
        float elapsed = 0;
        while (elapsed < seconds)
        {
            yield return null;
            if (!isIncreasing)
            {
                yield break;
            }
            elapsed += Time.deltaTime;
            health = from + (to - from) * Mathf.Clamp(elapsed / seconds, 0, 1);
            UpdateHealth();
        }
        isIncreasing = false;
    }
}
