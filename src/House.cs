using UnityEngine;

/// <summary>
/// A house that takes the "Damage" message of bullets: its DamageStages model follows its health,
/// and at zero the ruin (the last model) stays, it counts a Destroy mission and drops its coins.
/// </summary>
public class House : MonoBehaviour
{
    public float health = 100f;
    public int coins;
    public MissionEnums.PrimaryParam houseType = MissionEnums.PrimaryParam.SmallHouse;

    public void Damage(object[] paramsReceived)
    {
        if (health <= 0)
        {
            return;
        }
        health -= (float)paramsReceived[0];
        DamageStages stages = GetComponent<DamageStages>();
        stages.UpdateStage(health);
        if (health <= 0)
        {
            // DamageStages shows its last model when disabled.
            stages.enabled = false;
            GameController.Instance.missionController.UpdateMission(MissionEnums.MissionTypes.Destroy, houseType, MissionEnums.SecondaryParam.Any);
            GameManager.Instance._CoinController.GiveCoins(transform.position, coins, MissionEnums.SecondaryParam.Any);
        }
    }
}
