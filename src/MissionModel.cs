using System;

/// <summary>
/// One entry of a mission file. Type, Parameter, Parameter2 and Territory hold enum names of
/// MissionEnums; a Type of "End" closes a set.
/// </summary>
[Serializable]
public class MissionModel
{
    public string Type;
    public int Count;
    public int Reward;
    public string Description;
    public int Icon;
    public string Parameter;
    public string Parameter2;
    public string Territory;
}
