using UnityEngine;

/// <summary>
/// A healing patch (tag "Grass", trigger collider): while the cow stands in it, health refills.
/// In the tutorial, entering it finishes the grass step (11).
/// </summary>
public class GrassPatch : MonoBehaviour
{
    public bool isPlayerInGrass;
    public float healPerSecond = 20f;

    public void OnPlayerEnter(PlayerController player)
    {
        GameController.Instance.currentGrassMono = this;
        isPlayerInGrass = true;
        HealthManager health = player.healthManager;
        if (health.health < health.maxHealth)
        {
            player.UpdateHealth(health.maxHealth, (health.maxHealth - health.health) / healPerSecond);
        }
        if (GameController.Instance.isTutorial)
        {
            DialogHandler tutorial = FindObjectOfType<DialogHandler>();
            if (tutorial.currentScene == 11)
            {
                tutorial.ScreenClick();
            }
        }
    }

    public void OnPlayerExit(PlayerController player)
    {
        isPlayerInGrass = false;
        player.StopHealthUpdate();
    }
}
