/*
 * Builds the farm scene's pen state from saved progress. Init resets the five locked slots and
 * either shows the first-visit screen for "Farm 2" or goes straight to CallBackFunction.
 * CallBackFunction builds the mission list, shows or hides the keys, and starts check. The check
 * coroutine swaps each opened pen for a rescued pen, half a second apart, and fills it with three
 * friends. When all five pens are open, the farm entry stop is removed.
 */
using MeshBaker;
using MeshBaker.Behaviours;
using PathCreation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ParagonAI;
using static BattleCowExt;

public class FarmManager : GameManager
{
    public GameObject rescuedPen;
    public Transform penParent;
    public GameObject[] waterEnemy;
    public Transform[] spawnPositions;
    public int currentFarm;
    public GameObject farmEntryStop;

    public List<int> lockedPenIndices;
    GameObject cleanPen;

    public override void Init()
    {
        base.Init();

        isPen = false;
        // These are pen child slots under penParent; check removes each slot it replaces.
        lockedPenIndices = new List<int>() { 0, 1, 2, 3, 4 };

        Debug.Log("Pen to open " + GameController.Instance.gameData.PenToOpen(currentFarm - 1));

        // The "FarmEnter" flag is set once and never cleared here, so the screen shows only on the
        // first load of "Farm 2". In that branch Init does not call CallBackFunction itself.
        if (SceneManager.GetActiveScene().name == "Farm 2" && PlayerPrefs.GetInt("FarmEnter") == 0)
        {
            UIHandler.instance.Open_Farm_Enter_Screen("waterworld");
            PlayerPrefs.SetInt("FarmEnter", 1);
        }
        else
        {
            CallBackFunction();
        }


    }
    public void CallBackFunction()
    {
        GameController.Instance.missionController.missionCompletedPopUp = missionPopUp;
        GameController.Instance.missionController.BuildMissions(GameController.Instance.missionFile, _HUDController.missionObject, _HUDController.missionKeyObject, _HUDController.rescueDuckObject, _HUDController.rescueTextObject, _HUDController.missionParent, null);

        // Keys appear only while all missions are done and the key is still uncollected; in every
        // other case they are hidden.
        if (GameController.Instance.missionController.AllMissionsCompleted() && GameController.Instance.userData.keyCollected == false)
        {

            UIHandler.instance.Open_Key_Spawned_Screen("Collect Key");
            foreach (var t in keys)
            {
                t.SetActive(true);
            }
        }
        else
        {
            foreach (var t in keys)
            {
                t.SetActive(false);
            }
        }
        StartCoroutine(check());
    }

    void FillDummy()
    {
        // Marks farm index 1 completed, unlocks its pens 3 and 4 with three stars pointing at
        // slots 2 and 0, and saves.
        GameController.Instance.gameData.farmData[1].completed = true;

        GameController.Instance.gameData.farmData[1].penData[3].locked = false;
        GameController.Instance.gameData.farmData[1].penData[3].stars = 3;
        GameController.Instance.gameData.farmData[1].penData[3].index = 2;

        GameController.Instance.gameData.farmData[1].penData[4].locked = false;
        GameController.Instance.gameData.farmData[1].penData[4].stars = 3;
        GameController.Instance.gameData.farmData[1].penData[4].index = 0;

        GameController.Instance.gameData.Save();
    }

    IEnumerator check()
    {
        // currentFarm counts from 1, while farmData and PenToOpen count from 0.
        if (GameController.Instance.gameData.PenToOpen(currentFarm - 1) > 0)
        {
            for (int i = 0; i < GameController.Instance.gameData.PenToOpen(currentFarm - 1); i++)
            {
                var sIndex = GameController.Instance.gameData.farmData[currentFarm - 1].penData[i].index;

                lockedPenIndices.Remove(sIndex);
                cleanPen = GameObject.Instantiate(rescuedPen);

                // The transform is copied before Destroy because the old child is gone after the
                // wait. After the yield the new pen is appended last, so SetSiblingIndex puts it
                // back in its slot. For example, with five children and sIndex 2, it lands at 2,
                // which keeps later GetChild lookups correct.
                var pos = penParent.GetChild(sIndex).CopyTransform();
                Destroy(penParent.GetChild(sIndex).gameObject);

                yield return new WaitForSeconds(.5f);

                cleanPen.transform.SetParent(penParent);
                cleanPen.transform.PasteTransform(pos);
                cleanPen.transform.SetSiblingIndex(sIndex);

                InstantiateFriends(cleanPen.transform, i);
            }

            // A value of 5 means every pen listed in lockedPenIndices has been opened.
            if (GameController.Instance.gameData.PenToOpen(currentFarm - 1) == 5)
            {
                farmEntryStop.SetActive(false);
                UIHandler.instance.Open_Farm_Unlocked_Screen("Farm Completed");
                keyTargetedObject = farmEntryStop.transform;
            }
        }



        if (GameController.Instance.userData.keyCollected)
        {
            SetPenTarget();
        }
    }

    void InstantiateFriends(Transform _pos, int pen)
    {
        // The animal is the friend rescued from this pen: the loop's index, in rescue order.
        var animal = ((FarmStats)GameManager.Instance.stats).farmFriends[pen];
        // Each copy is parented under the object returned by AssignCurves and then reset to a
        // local zero position, so _pos only sets where it spawns before parenting.
        for (int i = 0; i < 3; i++)
        {
            var obj = GameObject.Instantiate(animal, _pos.position, Quaternion.identity);
            obj.transform.SetParent(cleanPen.GetComponent<GetPathLists>().AssignCurves().transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = new Vector3(15, 15, 15);
        }
    }

    public override void EnemyKilled(GameObject deadEnemy, BaseScript.EnemyType enemyType)
    {
        base.EnemyKilled(deadEnemy, enemyType);
    }

    /// <summary>
    /// Another enemy may spawn only while fewer than stats.enemyAtOnce are on the farm.
    /// </summary>
    public override bool SpawnNext { get { return enemiesOnFarm < stats.enemyAtOnce; } }

    public void UnlockPen()
    {
        var unlockedPens = GameController.Instance.gameData.totalPensUnlocked;
    }
    public void Home()
    {
        // Loads the scene at build index 0.
        SceneManager.LoadScene(0);
    }
}
