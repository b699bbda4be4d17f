/*
 * Records whether one gap, identified by its gap ID, has been completed.
 */
using System;

[Serializable]
public class GapSaveData
{
    public int gapID;
    public bool completed;

    public GapSaveData(GapData gap, bool complete = false)
    {
        this.gapID = gap.id;
        this.completed = complete;
    }

}
