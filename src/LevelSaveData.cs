/*
 * Defines the two kinds of per-level save record. The career entry is kept per rider and holds
 * completed goal names and an unlock threshold. The general entry holds high score, best combo and
 * gap progress.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CareerLevelSaveData
{
    public string levelName;

    /// <summary>
    /// Its count feeds the rider's total of completed goals.
    /// </summary>
    public List<string> goalsComplete;
    public bool locked;
    public int numGoalsToUnlock;

    public CareerLevelSaveData(string name, int goalsToUnlock = 0, bool isLocked = false)
    {
        levelName = name;
        goalsComplete = new List<string>();
        numGoalsToUnlock = goalsToUnlock;
        locked = isLocked;
    }
}

[Serializable]
public class GeneralLevelSaveData
{
    public string levelName;

    public int highScore;
    public int highCombo;
    public int numGapsComplete;

    public Dictionary<int, GapSaveData> gaps;

    public GeneralLevelSaveData(string name)
    {
        levelName = name;
        highScore = 0;
        highCombo = 0;
        numGapsComplete = 0;
        gaps = new Dictionary<int, GapSaveData>();
    }
}
