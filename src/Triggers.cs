using System.Linq;
using UnityEngine;

/// <summary>
/// Everything the cow walks into, told apart by the other collider's tag.
/// </summary>
public class Triggers
{
    public void OnTriggered(Transform other)
    {
        switch (other.tag)
        {
            case "PenEntrance":
                EnterPen(other);
                break;
            case "Key":
                GameController.Instance.userData.keyCollected = true;
                GameController.Instance.userData.Save();
                other.gameObject.SetActive(false);
                GameController.Instance.missionController.UpdateMission(MissionEnums.MissionTypes.Collect, MissionEnums.PrimaryParam.Key, MissionEnums.SecondaryParam.Any);
                break;
            case "Grass":
                other.GetComponent<GrassPatch>().OnPlayerEnter(Object.FindObjectOfType<PlayerController>());
                break;
            case "BarrelVicinity":
                Object.FindObjectOfType<DialogHandler>().OnEnterBarrelVicinity();
                break;
        }
    }

    public void OnTriggerExited(Transform other)
    {
        if (other.CompareTag("Grass"))
        {
            other.GetComponent<GrassPatch>().OnPlayerExit(Object.FindObjectOfType<PlayerController>());
        }
    }

    // The entrance is a pen under FarmManager.penParent, or inside one; its slot is remembered for
    // the rescue, and the popup previews the next pen of this farm.
    void EnterPen(Transform entrance)
    {
        FarmManager farm = (FarmManager)GameManager.Instance;
        Transform pen = entrance;
        while (pen.parent != farm.penParent)
        {
            pen = pen.parent;
        }
        for (int i = 0; i < farm.penParent.childCount; i++)
        {
            if (farm.penParent.GetChild(i) == pen)
            {
                PlayerPrefs.SetInt("PEN_E", i);
            }
        }
        // GameController.stats holds the farms' stats and then one PenStats per pen, in pen order.
        int next = GameController.Instance.gameData.PenToOpen(farm.currentFarm - 1);
        PenStats stats = GameController.Instance.stats.OfType<PenStats>().ElementAt((farm.currentFarm - 1) * 5 + next);
        UIHandler.instance.Open_Pen_Enter_Screen("Pen " + (next + 1), GameController.Instance.userData.keyCollected, stats.friend, stats.boss, stats.minion);
    }
}
