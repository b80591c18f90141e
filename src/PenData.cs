using System;

/// <summary>
/// One pen slot of a farm. index is the sibling index under FarmManager.penParent of the pen
/// that was cleared.
/// </summary>
[Serializable]
public class PenData
{
    public bool locked = true;
    public int stars;
    public int index;
}
