/*
 * Records one cheat's ID and its unlocked flag, which defaults to locked.
 */
using System;

[Serializable]
public class CheatSaveData
{
    public int cheatID;
    public bool unlocked;

    public CheatSaveData(CheatData cheat, bool cheatUnlocked = false)
    {
        cheatID = cheat.Id;
        unlocked = cheatUnlocked;
    }
}
