/*
 * Keeps per-pen mission sets read through MissionContainer, builds the on-screen rows for one set,
 * records progress toward missions and handles their completion and reward claims. BuildMissions
 * creates the container and passes DisplayMissions a global set index, the farm index times five
 * plus the pen to open, which DisplayMissions stores in penIndex. UpdateMission and
 * AllMissionsCompleted then work on that same set, so the display must run first unless the index
 * is recomputed outside a farm. SetMission binds each OMission's view to its instantiated row.
 * Progress changes and reward claims are written back through missionContainer.SaveMissions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Const;
using Spawners;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Plain class, not a component; its public fields are assigned from outside, and the popup is
/// null-checked only in SetMission.
/// </summary>
public class MissionController
{
    public MissionCompletionManager missionCompletedPopUp;
    /// <summary>
    /// Last mission matched by UpdateMission; null when the latest lookup found nothing.
    /// </summary>
    private OMission currentMission;
    public IMissionHandler missionHandler;
    private MissionContainer missionContainer;

    private const string kMissionData = "";
    /// <summary>
    /// Global set index, farm index times five plus pen; the farm at index 1 with pen 3 gives 8.
    /// </summary>
    private int penIndex;

    /// <summary>
    /// Holds the last claim action built by a mission button and is replaced on every qualifying
    /// tap.
    /// </summary>
    public UnityAction<bool> missionReward;

    private Vector3 currentMissionInitialSize;

    /// <summary>
    /// Replaces any container with one built from the given files, then shows the set for the pen
    /// the current farm has to open. The counter it returns is not changed, so callers get 0.
    /// </summary>
    public int BuildMissions(TextAsset[] missionsFile, GameObject missionObject, GameObject missionKeyObject, GameObject rescueDuckObject, GameObject rescueTextObject, Transform missionParent, UnityAction<GameObject> callback)
    {
        missionContainer = new MissionContainer(missionsFile);
        int missionsUnlocked= 0;
        // GetCurrentFarm is treated as one-based here: farm 1 gives index 0, which covers sets 0
        // to 4.
        int currentFarmIndex = GameController.Instance.gameData.GetCurrentFarm() - 1;

        DisplayMissions(missionObject, missionKeyObject, rescueDuckObject, rescueTextObject, missionParent, GameController.Instance.gameData.PenToOpen(currentFarmIndex) + (currentFarmIndex * 5), callback);

        return missionsUnlocked;
    }

    public void ResetMissions()
    {
        // Only set 0 is reset and saved, and the key flag is cleared and saved along with it.
        LoadSets();
        foreach (OMission mission in missionContainer.missionSet[0].missions)
        {
            mission.missionData.completed = false;
            GameController.Instance.userData.keyCollected = false;
            GameController.Instance.userData.Save();
            mission.missionData.currentValue = 0;
        }
        missionContainer.SaveMissions();
    }

  


    // Outside a farm (the menu) the farm is the saved current one, and the sets are read on first
    // use.
    int CurrentFarm { get { FarmManager farm = GameManager.Instance as FarmManager; return farm != null ? farm.currentFarm : GameController.Instance.gameData.GetCurrentFarm(); } }

    void LoadSets()
    {
        if (missionContainer == null) missionContainer = new MissionContainer(GameController.Instance.missionFile);
    }

    public void DisplayMissions(GameObject missionObject, GameObject missionKeyObject, GameObject rescueDuckObject, GameObject rescueTextObject, Transform missionParent, int penIndex, UnityAction<GameObject> callback)
    {
        // Sets are read if needed before the bound check below; with CurrentFarm 2, any index
        // above 9 returns before old rows are removed or penIndex changes.
        LoadSets();
        //if pen range is more than total number of pen for that farm then return
        if(penIndex > CurrentFarm * 5 - 1)            
            return;

        // Every object tagged MissionPrefab is destroyed, so rows left from any earlier call go
        // before new ones are made.
        var g = GameObject.FindGameObjectsWithTag("MissionPrefab");

        for (int i = 0; i < g.Length; i++)
        {
            GameObject.Destroy( g[i]);
        }


        this.penIndex = penIndex;


        for (int i = 0; i < missionContainer.missionSet[this.penIndex].missions.Count; i++)
        {
           // The last mission in the set gets the key prefab; a set of 4 missions uses it for
           // index 3.
           GameObject missionObj = GameObject.Instantiate(i >= missionContainer.missionSet[this.penIndex].missions.Count - 1 ? missionKeyObject : missionObject);

           


           missionObj.transform.SetParent(missionParent);
            // SetParent keeps the world transform by default, which can alter local scale, so
            // scale is reset to one.
            missionObj.transform.localScale = Vector3.one;

            // The tag lets the next DisplayMissions call find and destroy this row.
            missionObj.transform.tag = "MissionPrefab";

            missionObj.SetActive(true);
            SetMission(missionContainer.missionSet[this.penIndex].missions[i], missionObj);
            // SetMission must run first, since it assigns the view widgets that UpdateProgress
            // uses.
            missionContainer.missionSet[this.penIndex].missions[i].missionView.UpdateProgress(missionContainer.missionSet[this.penIndex].missions[i].missionData.currentValue);
        }
    }

    private void SetMission(OMission data, GameObject missionObj)
    {

           
        // The new-missions popup plays once per device: the PlayerPrefs flag is set after the
        // first showing and is not cleared in this class.
        if (missionCompletedPopUp != null && PlayerPrefs.GetInt("ShowNewMissions",0) == 0)
        {
            missionCompletedPopUp.gameObject.SetActive(true);
            missionCompletedPopUp.PlayAnimation();
            
            PlayerPrefs.SetInt("ShowNewMissions",1);
        }

        // Relies on a fixed prefab layout: the icon image is the first child, and the counter text
        // sits three levels down that first-child chain.
        data.missionView.missionIcon = missionObj.transform.GetChild(0).GetComponent<Image>();
        data.missionView.missionCounter = missionObj.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();

        data.missionView.missionIcon.overrideSprite = GameController.Instance.missionIcons[data.missionData.Icon];
        // The counter starts at the full target; UpdateMission later shows what remains.
        data.missionView.missionCounter.text = data.missionData.Count.ToString();


        data.missionView.missionButton = missionObj.transform.GetComponent<Button>();

        // Each row is a new object, so its button gets one listener; the closure keeps this
        // mission's data.
        data.missionView.missionButton.onClick.AddListener(() =>
        {
            // The key mission, and one not completed or already claimed, opens no reward screen.
            if(KeyMission(data) || !data.missionData.completed || data.missionData.claimed) return;

            UIHandler.instance.Open_Rewarded_Ads_Screen("Double your reward.", data.missionData.Reward, false);

            // The tap claims the mission and pays its reward once, right away; the reward screen's ad
            // pays it again. The bool argument is not read.
            missionReward = arg0 =>
            {
                Debug.Log("data is " + data.missionData.Description);
                data.missionView.missionButton.interactable = false;
                data.missionData.claimed = true;
                GameController.Instance.userData.UpdateCoins(data.missionData.Reward);
                UIHandler.instance.gameScreenHandler.UpdateGameCoinsAndAmmoData(GameController.Instance.userData.totalCoins, GameController.Instance.userData.totalAmmo);
                missionContainer.SaveMissions();
            };
            missionReward(true);
        });
    }

    /// <summary>
    /// Checks the set at penIndex, skipping key missions, so an empty set or one holding only the
    /// key mission counts as complete.
    /// </summary>
    public bool AllMissionsCompleted()
    {
        foreach (OMission mission in missionContainer.missionSet[penIndex].missions)
        {
        if (mission.missionData.missionType == MissionEnums.MissionTypes.Collect && mission.missionData.primaryParam == MissionEnums.PrimaryParam.Key)
        {
            continue;
        }

        if (!mission.missionData.completed)
        {
            return false;
        }
        }

        return true;
    }

    /// <summary>
    /// value adds to progress, unless overide is true, in which case it replaces the progress.
    /// </summary>
    public void UpdateMission(OMission missionToUpdate, float value = 1, bool overide = false)
    {

        if(GameController.Instance.isTutorial
            ||(GameManager.Instance != null && GameManager.Instance.isPen))
            return;
        LoadSets();
        // Outside a farm the progress goes to the current farm's next set.
        if (GameManager.Instance as FarmManager == null)
            penIndex = GameController.Instance.gameData.PenToOpen(CurrentFarm - 1) + (CurrentFarm - 1) * 5;
        if (penIndex > CurrentFarm * 5 - 1)
            return;
           



        // Matches by id within the current set only; a mission from another set yields null and
        // nothing changes.
        currentMission = missionContainer.missionSet[penIndex].missions.FirstOrDefault(mission => mission.id.Equals(missionToUpdate.id));

        if (currentMission != null)    
        {
            // A completed mission, or one already at its target, is left unchanged and is not
            // saved again.
            if (!currentMission.missionData.completed && currentMission.missionData.currentValue < currentMission.missionData.Count)
            {
                // A set not on screen (the menu) has no icons; only a farm has the popup and the HUD.
                bool shown = currentMission.missionView.missionIcon != null;
                bool inFarm = GameManager.Instance != null;
                if (shown)
                {
                    // Stopping running tweens first keeps rapid updates from stacking punches. The
                    // completion handler restores unit scale. The icon is kept in a local, since a
                    // later update that matches nothing sets currentMission to null.
                    Transform icon = currentMission.missionView.missionIcon.transform.parent;
                    icon.DOKill();
                    icon.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.1f, 10, 0.2f).SetLoops(3, LoopType.Yoyo).SetUpdate(true).OnComplete(() =>
                    {
                        icon.localScale = Vector3.one;
                    });
                }

                if (overide)
                {
                    currentMission.missionData.currentValue = value;
                }
                else
                {
                    currentMission.missionData.currentValue += value;
                }


                // Shows what remains: a target of 10 with progress 7 shows 3.
                if (shown) currentMission.missionView.missionCounter.text = (currentMission.missionData.Count - currentMission.missionData.currentValue).ToString();

                // On completion the row's button is enabled, so the tap handler in SetMission can
                // open the reward screen.
                if (currentMission.missionData.currentValue >= currentMission.missionData.Count)
                {
                    currentMission.missionData.completed = true;
                    if (shown)
                    {
                        currentMission.missionView.missionCounter.text = "!";
                        currentMission.missionView.missionIcon.transform.parent.GetComponent<Button>().interactable = true;
                    }

                    if (inFarm) missionCompletedPopUp.gameObject.SetActive(true);
                    // Passes the number of completed non-key missions in the set; with 3 of 4
                    // ordinary ones done, it passes 3.
                    if (inFarm) missionHandler.OnMissionComplete(missionContainer.missionSet[penIndex].missions.Count(m => m.missionData.completed && !KeyMission(m)));

                    GameController.Instance._rewardedMissionTitle = currentMission.missionData.Description;
                    GameController.Instance._rewardedMissionReward = currentMission.missionData.Reward;

                    // Finishing the last ordinary mission unlocks keys and plays the popup's
                    // all-done variant. Finishing the key mission, or any other ordinary one,
                    // plays the ordinary variant.
                    if (!KeyMission(currentMission) && AllMissionsCompleted())
                    {
                        if (inFarm) GameManager.Instance.ActivateKeys();
                        if (inFarm) missionHandler.OnAllMissionsCompleted();
                        if (inFarm) missionCompletedPopUp.PlayAnimation(GameController.Instance.missionIcons[currentMission.missionData.Icon], currentMission.missionData.Reward, true);
                    }
                    else if (inFarm)
                        missionCompletedPopUp.PlayAnimation(GameController.Instance.missionIcons[currentMission.missionData.Icon], currentMission.missionData.Reward, false);
                    
                }

                // Saves after every accepted change, whether or not the mission completed.
                missionContainer.SaveMissions();
                
            }
        }

    }

    public void UpdateMission(MissionEnums.MissionTypes missionType, MissionEnums.PrimaryParam primary, MissionEnums.SecondaryParam secondary)
    {
        UpdateMission(missionType, primary, secondary, 1, false);
    }

    public void UpdateMission(MissionEnums.MissionTypes missionType, MissionEnums.PrimaryParam primary, MissionEnums.SecondaryParam secondary, float value, bool overide = false)
    {
        if (GameController.Instance.isTutorial ||
         (GameManager.Instance != null && GameManager.Instance.isPen))
         return;
            
        // Builds a lookup mission from the three parameters with Land territory; only its id is
        // used to match within the set.
        UpdateMission(OMission.GetMission(OMissionData.GetMissionData(missionType, primary, secondary, MissionEnums.Territory.Land)), value, overide);
    }

    /// <summary>
    /// Maps a child index in a combined list back to its mission, walking sets 0 through
    /// PenToOpen(0) of the first farm.
    /// </summary>
    public OMission GetMission(int siblingIndex)
    {
        // Sets are walked in order, and each one takes its mission count plus two siblings; those
        // two hold no mission.
        for (int i=0;i<= GameController.Instance.gameData.PenToOpen(0);i++)
        {
            // With sets of 4 and 3 missions, index 7 passes set 0's 6 slots, leaves 1 and returns
            // set 1's mission 1. Index 5 lands in set 0's two extra slots and returns null.
            if (siblingIndex < missionContainer.missionSet[i].missions.Count + 2)
            {
                return siblingIndex < missionContainer.missionSet[i].missions.Count ? missionContainer.missionSet[i].missions[siblingIndex] : null;
            }
            else
            {
                siblingIndex -= missionContainer.missionSet[i].missions.Count + 2;
                //current child index (siblingIndex) is greater than mission count, continue
            }
        }
        return null;
    }

    /// <summary>
    /// Marks the mission claimed and switches its row to the claimed look; it does not save.
    /// </summary>
    public void MissionClaimed(OMission mission)
    {
        mission.missionData.claimed = true;

        // The row root is the parent of the description widget. Its fourth child holds three state
        // objects, and only the first is left visible.
        GameObject rootMission = mission.missionView.description.transform.parent.gameObject;
        
        rootMission.transform.GetChild(3).GetChild(0).gameObject.SetActive(true);
        rootMission.transform.GetChild(3).GetChild(1).gameObject.SetActive(false);
        rootMission.transform.GetChild(3).GetChild(2).gameObject.SetActive(false);
    }


    /// <summary>
    /// A key mission is one of type Collect with primary parameter Key, the same test
    /// AllMissionsCompleted uses.
    /// </summary>
    private bool KeyMission(OMission mission)
    {
        return  mission.missionData.missionType == MissionEnums.MissionTypes.Collect && mission.missionData.primaryParam == MissionEnums.PrimaryParam.Key;
    }

}

/// <summary>
/// One set's missions in display order; DisplayMissions gives the last one the key prefab.
/// </summary>
[Serializable]
public class MissionSet
{
    public List<OMission> missions;
}

[Serializable]
public class MissionRoot
{
    public MissionModel[] Missions;
}

/// <summary>
/// Start and Update are empty, so an instance adds no behavior.
/// </summary>
public class OMissionController : MonoBehaviour
{
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}

public class StoneController
{

    private static StoneController _instance;
    /// <summary>
    /// Created on first access and not cleared in this class. The bridge, the stone flag and the
    /// touched stone are shared through it and set by other code.
    /// </summary>
    public static StoneController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StoneController();
            }
            return _instance;
        }
    }

    public Transform bridge;
    public bool isOnStone;
    public StoneJumpTrigger currentStoneInContact;
}
