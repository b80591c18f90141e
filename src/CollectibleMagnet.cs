/*
 * Moves the pickup toward the cow every frame once within range, and on contact with the Player
 * tag pays its value into either the tutorial counters or the saved user data. In play it also
 * refreshes the HUD and reports collection to the missions. The object then deactivates itself.
 */
using UnityEngine;

/// <summary>
/// A pooled coin or ammo pickup (trigger collider): drawn to the cow when near, credited when
/// touched, then switched off to return to its pool.
/// </summary>
public class CollectibleMagnet : MonoBehaviour
{
    public int collectibleValue;
    public MissionEnums.SecondaryParam secondary;
    public bool isAmmo;
    public float magnetRange = 3f;
    public float magnetSpeed = 6f;

    void Update()
    {
        // Without a GameManager the cow is searched for again every frame.
        PlayerController cow = GameManager.Instance != null ? GameManager.Instance._Player : FindObjectOfType<PlayerController>();
        Vector3 toCow = cow.transform.position - transform.position;
        if (Vector3.Magnitude(toCow) <= magnetRange)
        {
            // The step is capped at magnetSpeed times the frame time, so it never overshoots: at 6
            // and 60 fps it moves at most 0.1 per frame.
            transform.position += Vector3.ClampMagnitude(toCow, magnetSpeed * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }
        // Tutorial pickups go only to TutorialUI; nothing is saved and no mission advances.
        if (GameController.Instance.isTutorial)
        {
            TutorialUI tutorial = FindObjectOfType<TutorialUI>();
            if (isAmmo)
            {
                tutorial.UpdateAmmo(collectibleValue);
            }
            else
            {
                tutorial.UpdateCoins(collectibleValue);
            }
        }
        else
        {
            HUDController hud = GameManager.Instance._HUDController;
            if (isAmmo)
            {
                GameController.Instance.userData.UpdateAmmo(collectibleValue);
                hud.UpdateAmmo();
                hud.UpdateBullets(GameController.Instance.weaponController.GetEquippedWeapon());
            }
            else
            {
                GameController.Instance.userData.UpdateCoins(collectibleValue);
                // Coins also add to the run's tally kept by GameManager.
                GameManager.Instance.coinsCollected += collectibleValue;
                hud.UpdateCoins();
            }
            GameController.Instance.missionController.UpdateMission(MissionEnums.MissionTypes.Collect,
                isAmmo ? MissionEnums.PrimaryParam.Bullet : MissionEnums.PrimaryParam.Coin, secondary, collectibleValue);
        }
        // Runs on both paths, so tutorial pickups are freed too.
        gameObject.SetActive(false);
    }
}
