using System.Collections;
using System.Collections.Generic;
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

    public static void CastEarthquake(Vector3 origin, Transform player)
    {
        if (GameManager.Instance != null && GameManager.Instance.stats.playerPowerEffect != null)
        {
            Vector3 pos = origin + Vector3.up * 0.25f + player.forward * 0.5f;
            GameObject effect = Object.Instantiate(GameManager.Instance.stats.playerPowerEffect, pos, Quaternion.identity);
            Object.Destroy(effect, 2f);
        }
        if (CameraShaker.Instance != null)
        {
            CameraShaker.Instance.ShakeOnce(4f, 4f, 0.1f, 1f);
        }
        object[] hit = { earthquakeDamage, MissionEnums.SecondaryParam.Power };
        foreach (BaseScript enemy in new List<BaseScript>(BaseScript.enemies))
        {
            Vector3 offset = enemy.transform.position - origin;
            offset.y = 0;
            if (Vector3.Magnitude(offset) <= earthquakeRadius)
            {
                enemy.SendMessage("Damage", hit, SendMessageOptions.DontRequireReceiver);
            }
        }
        player.GetComponent<PlayerController>().StartCoroutine(CountPower());
    }

    static IEnumerator CountPower()
    {
        yield return new WaitForSeconds(2f);
        GameController.Instance.missionController.UpdateMission(OMission.GetMission(OMissionData.GetMissionData(MissionEnums.MissionTypes.Use,
            MissionEnums.PrimaryParam.Power, MissionEnums.SecondaryParam.Any, MissionEnums.Territory.Land)), 1f);
    }
}
