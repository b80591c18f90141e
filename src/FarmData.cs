/*
 * Saved progress of one farm: completion flag and its pens.
 */
using System;

[Serializable]
public class FarmData
{
    public bool completed;
    public PenData[] penData;
}
