using System.Collections;
using EZCameraShake;
using ParagonAI;
using UnityEngine;

/// <summary>
/// The cow's power: an earthquake that shakes the camera and hurts every enemy around it.
/// </summary>
public class PowerUp
{
    public const float earthquakeRadius = 8f;
    public const float earthquakeDamage = 100f;

    // origin is the chest; the effect rises 0.25 above it, 0.5 ahead.
    public static void CastEarthquake(Vector3 origin, Transform player)
    {
        Vector3 pos = origin + Vector3.up * 0.25f + player.forward * 0.5f;
        Object.Instantiate(GameManager.Instance.stats.playerPowerEffect, pos, Quaternion.identity);
        CameraShaker.Instance.ShakeOnce(4f, 4f, 0.1f, 1f);
        object[] hit = { earthquakeDamage };
        foreach (BaseScript enemy in BaseScript.enemies.ToArray())
        {
            Vector3 offset = enemy.transform.position - origin;
            offset.y = 0;
            if (Vector3.Magnitude(offset) <= earthquakeRadius)
            {
                enemy.Damage(hit);
            }
        }
        GameManager.Instance.StartCoroutine(CountPower());
    }

    static IEnumerator CountPower()
    {
        yield return new WaitForSeconds(2f);
        GameController.Instance.missionController.UpdateMission(OMission.GetMission(OMissionData.GetMissionData(MissionEnums.MissionTypes.Use,
            MissionEnums.PrimaryParam.Power, MissionEnums.SecondaryParam.Any, MissionEnums.Territory.Land)), 1f);
    }
}
