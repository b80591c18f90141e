/*
 * Holds the UI references for one mission and draws its progress. The int overload turns a count
 * into a fraction of Count and updates the bar and percentage. The float overload shows how many
 * remain, and once none remain it marks the mission completed and enables its button only if it is
 * unclaimed.
 */
using UnityEngine;

public class OMissionView
{
    public TMPro.TextMeshProUGUI description;
    public UnityEngine.UI.Toggle missionStatus;
    public UnityEngine.UI.Slider progressBar;
    public TMPro.TextMeshProUGUI progressText;
    public TMPro.TextMeshProUGUI missionCounter;
    public UnityEngine.UI.Image missionIcon;
    public UnityEngine.UI.Button missionButton;

    private OMission mission;

    public OMissionView(OMission missionParent)
    {
        mission = missionParent;
    }

    // int for enemies killed, or counting things
    public void UpdateProgress(int update)
    {
        // The cast keeps the division from truncating: 3 of a Count of 5 gives 0.6, shown as 60%.
        UpdateView((float)update / mission.missionData.Count);
    }

    public void UpdateProgress(float update)
    {
        // The cast truncates, so a Count of 20 and an update of 7.9 leave 13.
        int missionStatus = mission.missionData.Count - (int)update;

        if (missionStatus <= 0)
        {
            mission.missionData.completed = true;
            mission.missionView.missionCounter.text = "!";
            Debug.Log("Mission claimed " + mission.missionData.claimed);
            // The button is looked up as the parent of the mission icon.
            mission.missionView.missionIcon.transform.parent.GetComponent<UnityEngine.UI.Button>().interactable = !mission.missionData.claimed;
        }
        else
        {
            mission.missionView.missionCounter.text = $"{missionStatus}";
        }
    }

    private void UpdateView(float progress)
    {
        // Any progress of 1 or more is capped to a full bar and shown green.
        if ((progress * 100) >= 100)
        {
            missionStatus.isOn = true;
            progressBar.value = 1;
            progressText.text = "100%";
            var targetImg = progressBar.transform.GetChild(1).GetComponentInChildren<UnityEngine.UI.Image>();
            progressText.color = targetImg.color = Color.green;
            return;
        }
        progressBar.value = progress;
        progressText.text = $"{progress * 100}%";

        // The Image found under the bar's second child is tinted to match the text.
        var targetImg2 = progressBar.transform.GetChild(1).GetComponentInChildren<UnityEngine.UI.Image>();
        progressText.color = targetImg2.color = Color.yellow;
    }
}
