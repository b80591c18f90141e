/*
 * Packs a mission's four enum fields into one uint, one byte each, and stores the result as the
 * mission id. The constructor builds a sample mission and logs its encoded id.
 */
using UnityEngine;

/// <summary>
/// Encode a mission with its params
/// 
/// byte 1 = Mission Type
/// byte 2 = Primary Trigger Param
/// byte 3 = Secondary Param
/// byte 4 = Location
/// </summary>
public class MissionEncoder
{
    public MissionEncoder()
    {
        OMission missionGenerated_001 = OMission.GetMission(OMissionData.GetMissionData(MissionEnums.MissionTypes.Collect,
                                                                                        MissionEnums.PrimaryParam.Brown_Bear,
                                                                                        MissionEnums.SecondaryParam.GrenadeLauncher,
                                                                                        MissionEnums.Territory.Land));
        // GetMission has already set the id. Encoding again here and in the log gives the same
        // value.
        uint missionGenerated_001_EncodedLater = MissionEncoder.EncodeMission(missionGenerated_001);
        Debug.Log($"{MissionEncoder.EncodeMission(missionGenerated_001)} Mission encoded {missionGenerated_001_EncodedLater.ToString("X")}");
    }

    public static uint EncodeMission(OMission mission)
    {
        uint missionType = (uint)mission.missionData.missionType;
        uint primaryParam = (uint)mission.missionData.primaryParam;
        uint secondaryParam = (uint)mission.missionData.secondaryParam;
        uint territory = (uint)mission.missionData.territory;

        // Example: Collect (1), Brown_Bear (12), GrenadeLauncher (6) and Land (0) give 0x010C0600.
        // Each field must stay below 256, or it carries into the byte above.
        uint _final = (missionType << 24) + 
                      (primaryParam << 16) +
                      (secondaryParam << 8) +
                      territory;

        mission.id = _final;
        return mission.id;
    }
}
