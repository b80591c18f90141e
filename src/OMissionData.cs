using UnityEngine;

[System.Serializable]
public class OMissionData 
{
    public MissionEnums.MissionTypes missionType;
    public MissionEnums.PrimaryParam primaryParam;
    public MissionEnums.SecondaryParam secondaryParam;
    public MissionEnums.Territory territory;

    /// <summary>
    /// ammount we need "kill 5 pigs" or "travel 20 miles"
    /// </summary>
    public int Count;

    public int Reward;
    public int Icon;
    public string Description;

    public float currentValue;
    /// <summary>
    /// to define if the mission is completed, changed on the UpdateProgress() method
    /// </summary>
	public bool completed;
    /// <summary>
    /// to define if the mission has been claimed by press the button
    /// </summary>
	public bool claimed;


    public OMissionData() { }

    /// <summary>
    /// Only the four id fields are set; Count, Reward, Icon, Description and progress keep their
    /// defaults.
    /// </summary>
    public static OMissionData GetMissionData(  MissionEnums.MissionTypes _missionType,
                                                MissionEnums.PrimaryParam _primaryParam,
                                                MissionEnums.SecondaryParam _secondaryParam,
                                                MissionEnums.Territory _territory)
    {
        OMissionData data = new OMissionData()
        {
            missionType = _missionType,
            primaryParam = _primaryParam,
            secondaryParam = _secondaryParam,
            territory = _territory,
        };

        return data;
    }
}
