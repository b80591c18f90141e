/*
 * Breaks a destructible scene object when it is hit. Damage picks its behaviour from
 * destructibleType: it plays the break sound, spawns the broken model at the same position and
 * rotation, reports mission progress, hands out loot and then destroys this object. The object[]
 * overloads let senders that pass arguments reach the same path, and only Damage(object[]) reads
 * one. Loot goes through the CoinController held by GameManager when that singleton exists, and
 * otherwise through one found in the scene.
 */
using UnityEngine;

public class Destructible : MonoBehaviour
{
    //Code for all destructible stuff goes here
    public DestructibleType destructibleType;

    /// <summary>
    /// Prefab spawned at this object's position and rotation; every case instantiates it before
    /// destroying this object.
    /// </summary>
    public GameObject destroyedVersion;
    
    /// <summary>
    /// Coins dropped through GameManager's CoinController. Zero or less drops none, and the value
    /// is ignored for BARREL or when GameManager is absent.
    /// </summary>
    public int coins;

    /// <summary>
    /// Same rule for ammo; the barrel and the fallbacks without GameManager give a fixed 10 ammo
    /// instead.
    /// </summary>
    public int ammo;

    /// <summary>
    /// Set only by Damage(object[]) from index 1 of its arguments.
    /// </summary>
    private MissionEnums.SecondaryParam damageSource;

    public void Damage()
    {
        // Each case breaks the object and drops its loot; crate, chest and water crate count their
        // mission (Crate/Land, GoldenChest/Land, Water_Crate/Water), the barrel moves the tutorial on.
        switch (destructibleType)
        {
            case DestructibleType.CRATE:
                AudioManager.instance.PlaySound("CrateBreak");
                Instantiate(destroyedVersion, transform.position, transform.rotation);
                // Crate progress counts only outside the tutorial, while chest and water crate
                // report theirs every time.
                if (!GameController.Instance.isTutorial)
                {
                    GameController.Instance.missionController.UpdateMission(
                        OMission.GetMission(OMissionData.GetMissionData(MissionEnums.MissionTypes.Destroy,
                            MissionEnums.PrimaryParam.Crate, MissionEnums.SecondaryParam.Any, MissionEnums.Territory.Land)),
                        1f, false);
                }

                // Unity's bool conversion treats a missing or destroyed GameManager as false,
                // which selects the scene-search fallback.
                if (GameManager.Instance)
                {
                    if (coins > 0)
                        GameManager.Instance._CoinController.GiveCoins(transform.position, coins,
                            MissionEnums.SecondaryParam.Any);

                    if (ammo > 0)
                        GameManager.Instance._CoinController.GiveAmmo(transform.position, ammo,
                            MissionEnums.SecondaryParam.Any);
                }
                else
                {
                    // Without GameManager the coins and ammo fields are ignored. For example, a
                    // crate with coins 5 and ammo 3 yields only 10 ammo tagged Enemy.
                    FindObjectOfType<CoinController>().GiveAmmo(transform.position, 10, MissionEnums.SecondaryParam.Enemy);
                }
                Destroy(gameObject);
                break;
            
            case DestructibleType.BARREL:
                // The barrel stands in the tutorial: it counts no mission and moves the dialog on.
                AudioManager.instance.PlaySound("CrateBreak");
                Instantiate(destroyedVersion, transform.position, transform.rotation);
                // Needs a DialogHandler and a CoinController in the scene; FindObjectOfType
                // returns null otherwise, and the call throws before the barrel is destroyed.
                FindObjectOfType<DialogHandler>().OnBarrelExploded();
                FindObjectOfType<CoinController>().GiveAmmo(transform.position, 10, MissionEnums.SecondaryParam.Enemy);
                Destroy(gameObject);
                break;

            case DestructibleType.CHEST:
                AudioManager.instance.PlaySound("CrateBreak");
                Instantiate(destroyedVersion, transform.position, transform.rotation);
                GameController.Instance.missionController.UpdateMission(
                    OMission.GetMission(OMissionData.GetMissionData(MissionEnums.MissionTypes.Destroy,
                        MissionEnums.PrimaryParam.GoldenChest, MissionEnums.SecondaryParam.Any, MissionEnums.Territory.Land)),
                    1f, false);
                if (GameManager.Instance)
                {
                    if (coins > 0)
                        GameManager.Instance._CoinController.GiveCoins(transform.position, coins,
                            MissionEnums.SecondaryParam.Any);

                    if (ammo > 0)
                        GameManager.Instance._CoinController.GiveAmmo(transform.position, ammo,
                            MissionEnums.SecondaryParam.Any);
                }
                else
                {
                    FindObjectOfType<CoinController>().GiveAmmo(transform.position, 10, MissionEnums.SecondaryParam.Enemy);
                }
                Destroy(gameObject);
                break;
            
            case DestructibleType.WATER_CRATE:
                AudioManager.instance.PlaySound("CrateBreak");
                Instantiate(destroyedVersion, transform.position, transform.rotation);
                GameController.Instance.missionController.UpdateMission(
                    OMission.GetMission(OMissionData.GetMissionData(MissionEnums.MissionTypes.Destroy,
                        MissionEnums.PrimaryParam.Water_Crate, MissionEnums.SecondaryParam.Any, MissionEnums.Territory.Water)),
                    1f, false);
                if (GameManager.Instance)
                {
                    if (coins > 0)
                        GameManager.Instance._CoinController.GiveCoins(transform.position, coins,
                            MissionEnums.SecondaryParam.Any);

                    if (ammo > 0)
                        GameManager.Instance._CoinController.GiveAmmo(transform.position, ammo,
                            MissionEnums.SecondaryParam.Any);
                }
                else
                {
                    FindObjectOfType<CoinController>().GiveAmmo(transform.position, 10, MissionEnums.SecondaryParam.Enemy);
                }
                Destroy(gameObject);
                break;
        }
    }

    public void Damage(object[] paramsReceived)
    {
        // A shorter array throws IndexOutOfRangeException, and a value that can't unbox to the
        // enum throws InvalidCastException, both before Damage runs.
        damageSource = (MissionEnums.SecondaryParam) paramsReceived[1];
        
        Damage();
    }
    
    public void SingleHitBoxDamage()
    {
        Damage();
    }
    
    /// <summary>
    /// Arguments are ignored, unlike Damage(object[]), so damageSource keeps its earlier value.
    /// </summary>
    public void SingleHitBoxDamage(object[] paramsReceived)
    {
        Damage();
    }
    
    public enum DestructibleType
    {
        CRATE,
        BARREL,
        CHEST,
        WATER_CRATE
    }
}
