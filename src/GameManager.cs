using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ParagonAI;
using Spawners;
using static MissionEnums;

/// <summary>
/// Per-scene game logic, the base of FarmManager and PenManager. It wires the scene up in Init
/// (called from Start), spawns enemies at the spawn points and counts kills.
/// </summary>
public abstract class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public GameStats stats;
    public MissionCompletionManager missionPopUp;
    public HUDController _HUDController;
    public PlayerController _Player;
    public CoinController _CoinController;
    public AIController _AIController;
    public GameObject[] keys;
    public Transform keyTargetedObject;
    public Button powerButton;
    public Image powerSlider;
    public float powerPerKill = 0.25f;

    [Header("Enemies")]
    public GameObject[] enemyPrefabs;
    public Transform[] spawnPoints;
    public float spawnDelay = 1f;
    public int enemiesSpawned;
    public int enemiesOnFarm;

    public bool isPen;
    public bool DisableMovement;
    public bool debug;
    public int coinsCollected;

    List<GameObject> liveEnemies = new List<GameObject>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Init();
        FillEnemies();
    }

    // Registers the weapon handlers afresh, hands the HUD to the missions and shows the HUD.
    public virtual void Init()
    {
        GameController.Instance.weaponController.Register(new List<IWeaponHandler> { _HUDController, _Player._Locomotion2, _Player._Shooting }, true);
        GameController.Instance.missionController.missionHandler = _HUDController;
        GameController.Instance.Action = GameController.Actions.NONE;

        UIHandler.instance.Open_Game_Screen();
        UIHandler.instance.joystickCanvas.SetActive(true);
        UIHandler.instance.Game_Loader_State(false);
    }

    /// <summary>
    /// Enemies placed by this manager leave the on-field count; a kill fills the power meter. In
    /// farms it also counts the Kill missions and brings the next enemy while SpawnNext allows;
    /// PenManager does both its own way.
    /// </summary>
    public virtual void EnemyKilled(GameObject deadEnemy, BaseScript.EnemyType enemyType)
    {
        if (liveEnemies.Remove(deadEnemy))
        {
            enemiesOnFarm--;
        }
        _Player._Locomotion2.EnemyKilled();
        powerSlider.fillAmount = Mathf.Clamp01(powerSlider.fillAmount + powerPerKill);
        powerButton.interactable = powerSlider.fillAmount >= 1;
        if (isPen)
        {
            return;
        }
        SecondaryParam gun = (SecondaryParam)GameController.Instance.weaponController.GetEquippedWeapon().weaponDetails.gunNumber;
        GameController.Instance.missionController.UpdateMission(MissionTypes.Kill, (PrimaryParam)enemyType, gun);
        GameController.Instance.missionController.UpdateMission(MissionTypes.Kill, PrimaryParam.Enemy, SecondaryParam.Any);
        FillEnemies();
    }

    public abstract bool SpawnNext { get; }

    // Counts the enemy at once, so SpawnNext sees it, and places it after spawnDelay.
    public IEnumerator SpawnEnemy()
    {
        int n = enemiesSpawned++;
        enemiesOnFarm++;
        yield return new WaitForSeconds(spawnDelay);
        liveEnemies.Add(EnemySpawner.Spawn(enemyPrefabs, spawnPoints, n));
    }

    void FillEnemies()
    {
        while (SpawnNext)
        {
            StartCoroutine(SpawnEnemy());
        }
    }

    // Clears every live enemy (the cow jumped off a boat) and brings fresh ones.
    public void KillEnemies()
    {
        foreach (BaseScript enemy in BaseScript.enemies.ToArray())
        {
            Destroy(enemy.gameObject);
        }
        enemiesOnFarm -= liveEnemies.Count;
        liveEnemies.Clear();
        FillEnemies();
    }

    // All missions but the key are done: the keys appear, and the indicator points at the first.
    public void ActivateKeys()
    {
        UIHandler.instance.Open_Key_Spawned_Screen("Collect Key");
        foreach (GameObject key in keys)
        {
            key.SetActive(true);
        }
        keyTargetedObject = keys[0].transform;
    }

    // With the key collected, the indicator points at the first pen still locked.
    public void SetPenTarget()
    {
        FarmManager farm = (FarmManager)this;
        keyTargetedObject = farm.penParent.GetChild(farm.lockedPenIndices[0]);
    }

    public int GetCoinsCollected()
    {
        return coinsCollected;
    }
}
