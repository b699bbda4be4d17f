/*
 * Holds one rider's save state: lock and career-complete flags, stats, and a table of career
 * levels keyed by level name. The constructor picks that table from GameManager.Instance.version.
 * The demo opens credits, tutorial and school and locks the other three behind 999 goals; debug
 * opens every level; the full game locks later levels behind rising goal totals. GetNewUnlocks
 * compares those thresholds with the current goal total and clears each lock as it reports it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RiderSaveData
{
    public bool riderLocked;
    public bool careerComplete;

    public string riderName;
    public int oldNumGoalsComplete;
    public StatSaveData stats;

    public Dictionary<string, CareerLevelSaveData> levels;

    /// <summary>
    /// Counts 0 for the airship level when it is missing, as in the demo layout
    /// that has no airship entry.
    /// </summary>
    public int numGoalsComplete
    {
        get
        {
            // Reads water, downtown, heizhaus and school without checking for them, so every
            // layout must include those keys; goals in tutorial and credits are not counted.
            return levels["water"].goalsComplete.Count +
                levels["downtown"].goalsComplete.Count +
                levels["heizhaus"].goalsComplete.Count +
                levels["school"].goalsComplete.Count +
                (levels.ContainsKey("airship") ? levels["airship"].goalsComplete.Count : 0);
        }
    }

    /// <summary>
    /// Returns all new CareerLevelSaveData based on number of goals complete. Also does record keeping on the locked status.
    /// </summary>
    public CareerLevelSaveData[] GetNewUnlocks()
    {
        List<CareerLevelSaveData> output = new List<CareerLevelSaveData>();
        // Clearing the locked flag here means a second call with no new goals returns an empty
        // array; for example, in the full layout with 8 goals done, downtown (4) and heizhaus (8)
        // unlock but school (13) does not.
        foreach (var level in levels)
        {
            if (level.Value.locked == true && level.Value.numGoalsToUnlock <= numGoalsComplete)
            {
                level.Value.locked = false;
                output.Add(level.Value);
            }
        }
        return output.ToArray();
    }

    public RiderSaveData(string name, bool locked = false)
    {
        riderName = name;
        riderLocked = locked;
        careerComplete = false;
        stats = new StatSaveData();

        // The demo check comes first, so a build flagged as both demo and debug gets the demo
        // layout.
        if (GameManager.Instance.version.demo == true)
        {
            levels = new Dictionary<string, CareerLevelSaveData>()
            {
                { "credits", new CareerLevelSaveData("credits") },
                { "tutorial", new CareerLevelSaveData("tutorial") },
                { "school", new CareerLevelSaveData("school") },
                { "water", new CareerLevelSaveData("water", 999, true) },
                { "heizhaus", new CareerLevelSaveData("heizhaus", 999, true) },
                { "downtown", new CareerLevelSaveData("downtown", 999, true) }
            };
        }
        else if (GameManager.Instance.version.debug == true)
        {
            levels = new Dictionary<string, CareerLevelSaveData>()
            {
                { "credits", new CareerLevelSaveData("credits") },
                { "tutorial", new CareerLevelSaveData("tutorial") },
                { "water", new CareerLevelSaveData("water") },
                { "downtown", new CareerLevelSaveData("downtown") },
                { "heizhaus", new CareerLevelSaveData("heizhaus") },
                { "school", new CareerLevelSaveData("school") },
                { "airship", new CareerLevelSaveData("airship") },
            };
        }
        else
        {
            levels = new Dictionary<string, CareerLevelSaveData>()
            {
                { "credits", new CareerLevelSaveData("credits") },
                { "tutorial", new CareerLevelSaveData("tutorial") },
                { "water", new CareerLevelSaveData("water") },
                { "downtown", new CareerLevelSaveData("downtown", 4, true) },
                { "heizhaus", new CareerLevelSaveData("heizhaus", 8, true) },
                { "school", new CareerLevelSaveData("school", 13, true) },
                { "airship", new CareerLevelSaveData("airship", 24, true) },
            };
        }

    }
}

/// <summary>
/// Per-rider stat values; each starts at zero because no constructor sets them.
/// </summary>
[Serializable]
public class StatSaveData
{
    public int speed;
    public int fakie;
    public int jump;
    public int twist;
    public int trick;
    public int grind;
    public int coast;
}
