/*
 * Runs the pen game mode on top of GameManager. It reads the total enemy count from PenStats,
 * spawns another enemy after each kill until that total is reached, and caps how many are alive at
 * once through SpawnNext. Killing a boss-tagged enemy marks the pen complete. Every kill also
 * reports a Kill mission keyed by enemy type and equipped gun.
 */
using static ParagonAI.BaseScript;
using UnityEngine;
using static MissionEnums;



public class PenManager : GameManager
{
    int numberOfEnemies;

    bool bossSpawned;

    public GameObject bossToSpawn;

    public bool bossKilled;

    public override void Init()
    {
        // Popups are disabled before base initialization runs.
        UIHandler.instance.DisableGamePopups();
        base.Init();

        isPen = true;
        // stats must be a PenStats here, or the cast throws InvalidCastException.
        numberOfEnemies = ((PenStats)stats).enemyCount;
    }

    public override void EnemyKilled(GameObject deadEnemy, EnemyType enemyType)
    {
        // Base handling runs first, so its enemy counters are updated before the spawn check
        // below.
        base.EnemyKilled(deadEnemy, enemyType);

        if (deadEnemy.CompareTag("Boss"))
        {
            bossKilled = true;
            UnityEngine.Object.FindObjectOfType<InGameUI>().OnPenCompleted();
        }

        // Both casts map by numeric value: the enemy type and the equipped gun number must line up
        // with the PrimaryParam and SecondaryParam members.
        PrimaryParam primaryParam = (PrimaryParam)enemyType;

        SecondaryParam weaponParam = (SecondaryParam)GameController.Instance.weaponController.GetEquippedWeapon().weaponDetails.gunNumber;

        GameController.Instance.missionController.UpdateMission(MissionTypes.Kill, primaryParam, weaponParam);
        // For example, with enemyCount 10 and 10 already spawned, a kill starts no new spawn.
        if (enemiesSpawned < numberOfEnemies)
        {
            StartCoroutine(SpawnEnemy());
        }
    }

    public override bool SpawnNext
    {
        get
        {
            // The live cap is checked first. With enemyAtOnce 3 and 3 on the farm this is false,
            // even when more enemies remain. With 2 on the farm and 7 of 10 spawned it is true.
            if (enemiesOnFarm >= stats.enemyAtOnce)
            {
                return false;
            }
            if (enemiesSpawned < numberOfEnemies)
            {
                return true;
            }
            return false;
        }
    }
}
