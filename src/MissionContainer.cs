/*
 * Builds mission sets from JSON text assets once, then stores the whole container in PlayerPrefs
 * under one key. While that key holds a value, later constructions load it instead of reading the
 * files. Entries in each file are read in order. An entry whose Type is End closes the current set
 * and opens the next one. Parse errors are swallowed one entry at a time.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionContainer
{
    /// <summary>
    /// The array JsonUtility writes in SaveMissions and reads back in the load branch.
    /// </summary>
    public MissionSet[] missionSet;
    const string kMissionData = "mission_data";
    /// <summary>
    /// Scratch reference to the entry being built inside the constructor loop.
    /// </summary>
    OMission mission;
    public MissionContainer(TextAsset[] missionFile)
    {
        // An empty or missing saved string selects the build-from-files branch. Anything else is
        // parsed as a saved MissionContainer.
        string json = PlayerPrefs.GetString(kMissionData, null);
        if (string.IsNullOrEmpty(json))
        {
            // Room is kept for five sets per file. Sets past that are dropped by the bound checks
            // below.
            missionSet = new MissionSet[5 * missionFile.Length];
            Debug.LogError("Missions set " + 5 * missionFile.Length);
            int count = 0;
            for (int index = 0; index < missionFile.Length; index++)
            {
              
                // count carries over between files, so a file that does not end on End shares its
                // last set with the next file. For example, file A with m1, m2, End, m3 and then
                // file B with m4, End gives set0 {m1, m2}, set1 {m3, m4} and an empty set2.
                if (count >= missionSet.Length)
                {
                    break;
                }
                MissionRoot missionRoot = JsonUtility.FromJson<MissionRoot>(missionFile[index].text);
                // Usually only the first file finds an empty slot here. Later files append to the
                // set that the previous End already opened.
                if (missionSet[count] == null)
                {
                    missionSet[count] = new MissionSet();
                    missionSet[count].missions = new System.Collections.Generic.List<OMission>();
                }
                for(int i = 0; i < missionRoot.Missions.Length; i++)
                {

                    try
                    {
                        // Enum.Parse throws on an unknown or null Type. The catch below then drops
                        // the entry before anything is added.
                        MissionEnums.MissionTypes mType = (MissionEnums.MissionTypes)Enum.Parse(typeof(MissionEnums.MissionTypes), missionRoot.Missions[i].Type);

                        if (mType == MissionEnums.MissionTypes.End)
                        {
                            count++;
                            // This break leaves only the inner loop. The check at the top of the
                            // outer loop then stops further files from being read.
                            if(count >= missionSet.Length)
                            {
                                break;
                            }
                            missionSet[count] = new MissionSet();
                            missionSet[count].missions = new System.Collections.Generic.List<OMission>();
                            continue;
                        }

                        mission = new OMission();
                        mission.missionData.missionType = mType;
                        mission.missionData.Count = missionRoot.Missions[i].Count;
                        mission.missionData.Reward = missionRoot.Missions[i].Reward;
                        mission.missionData.Description = missionRoot.Missions[i].Description;
                        // The mission joins the set before its parameters are parsed. If
                        // Parameter, Parameter2 or Territory fails to parse, the entry stays with
                        // the values set so far and is not passed to EncodeMission.
                        missionSet[count].missions.Add(mission);

                        // These defaults remain on the entry when a later Parse throws.
                        mission.missionData.primaryParam = MissionEnums.PrimaryParam.Any;
                        mission.missionData.secondaryParam = MissionEnums.SecondaryParam.Any;
                        mission.missionData.Icon = missionRoot.Missions[i].Icon;

                        MissionEnums.PrimaryParam pParam = (MissionEnums.PrimaryParam)Enum.Parse(typeof(MissionEnums.PrimaryParam), missionRoot.Missions[i].Parameter);
                        mission.missionData.primaryParam = pParam;

                        MissionEnums.SecondaryParam sParam = (MissionEnums.SecondaryParam)Enum.Parse(typeof(MissionEnums.SecondaryParam), missionRoot.Missions[i].Parameter2);
                        mission.missionData.secondaryParam = sParam;

                        MissionEnums.Territory territory = (MissionEnums.Territory)Enum.Parse(typeof(MissionEnums.Territory), missionRoot.Missions[i].Territory);
                        mission.missionData.territory = territory;

                        MissionEncoder.EncodeMission(mission);
                    }
                    catch(Exception)
                    {
                    }
                }
            }

            // Saving at once makes every later construction take the load branch, so edited text
            // assets are ignored while the key exists.
            SaveMissions();
        }
        else
        {
            // Only missionSet is copied over. The missionFile argument is not used on this branch.
            MissionContainer container = JsonUtility.FromJson<MissionContainer>(json);
            this.missionSet = container.missionSet;
        }
    }

    public void SaveMissions()
    {
        PlayerPrefs.SetString(kMissionData, JsonUtility.ToJson(this));
    }
}
