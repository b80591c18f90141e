/*
 * Ties a mission's data, its view and its packed id together. GetMission swaps in the given data
 * and then encodes, so the id matches that data.
 */
using UnityEngine;

[System.Serializable]
public class OMission
{
    public OMissionData missionData;
    public OMissionView missionView;
    public uint id;

    public OMission()
    {
        missionData = new OMissionData();
        missionView = new OMissionView(this);
    }

    public static OMission GetMission(OMissionData _missionData)
    {
        OMission mission = new OMission();
        mission.missionData = _missionData;
        MissionEncoder.EncodeMission(mission);
        return mission;
    }
}
