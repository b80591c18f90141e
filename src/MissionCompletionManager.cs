using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission popup: announces new missions, or shows a completed mission's icon and reward
/// (and that the key has appeared when all are done), then hides itself after showTime.
/// </summary>
public class MissionCompletionManager : MonoBehaviour
{
    public Image missionIcon;
    public TextMeshProUGUI rewardText;
    public TextMeshProUGUI messageText;
    public float showTime = 2f;

    public int currentReward;

    public void PlayAnimation()
    {
        Show("New missions!");
    }

    public void PlayAnimation(Sprite icon, int reward, bool allMissionsCompleted)
    {
        currentReward = reward;
        missionIcon.sprite = icon;
        rewardText.text = reward.ToString("N0");
        Show(allMissionsCompleted ? "All missions completed: the key has appeared!" : "Mission completed!");
    }

    void Show(string message)
    {
        messageText.text = message;
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.3f).SetUpdate(true);
        CancelInvoke();
        Invoke("Hide", showTime);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
