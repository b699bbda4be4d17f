/*
 * Holds one save file's progress: per-rider career data, per-level records, gap, cheat and
 * text-message entries keyed by ID, and running counters. The constructor builds a fresh file and
 * picks rider lock states from GameManager.Instance.version. Each RiderSaveData it creates reads
 * that same version object to choose its own level layout, so the version must be set before a
 * save is made. The totals for goals, finished careers and unlocked cheats are not stored; each is
 * recounted from the dictionaries every time it is read.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameSaveData
{
    public bool newGame;
    public bool tutorialComplete;

    public string fileName;
    public float playTime;

    /// <summary>
    /// Keyed by rider name; the read-only totals below iterate this, so it must not be null when
    /// they are read.
    /// </summary>
    public Dictionary<string, RiderSaveData> riders;
    public Dictionary<string, GeneralLevelSaveData> levels;
    /// <summary>
    /// The gap, cheat and message dictionaries start empty and are keyed by the integer IDs taken
    /// from the matching data objects.
    /// </summary>
    public Dictionary<int, GapSaveData> gaps;
    public Dictionary<int, CheatSaveData> cheats;
    public Dictionary<int, SMSSaveData> smsInbox;

    /// <summary>
    /// Plain stored counters that the constructor sets to zero; numGapsComplete is kept apart from
    /// the gaps dictionary and is not derived from it.
    /// </summary>
    public int numGapsComplete;
    public int numTrickGoalsComplete;
    public int numBails;


    /// <summary>
    /// Adds up each rider's own goal count, so riders with 3 and 5 goals give 8.
    /// </summary>
    public int numGoalsComplete
    {
        get
        {
            int sum = 0;
            foreach (RiderSaveData rider in riders.Values)
            {
                sum += rider.numGoalsComplete;
            }
            return sum;
        }
    }


    /// <summary>
    /// Counts the riders whose career is marked complete, so one save file can report more than one
    /// completion.
    /// </summary>
    public int timesCompleted
    {
        get
        {
            int sum = 0;
            foreach (KeyValuePair<string, RiderSaveData> riderData in riders)
            {
                if (riderData.Value.careerComplete == true)
                {
                    sum++;
                }
            }
            return sum;
        }
    }

    /// <summary>
    /// Counts only entries flagged unlocked; a cheat with no entry in the dictionary is not
    /// counted.
    /// </summary>
    public int cheatsUnlocked
    {
        get
        {
            int sum = 0;
            foreach(KeyValuePair<int, CheatSaveData> cheat in cheats)
            {
                if (cheat.Value.unlocked == true)
                {
                    sum++;
                }
            }
            return sum;
        }
    }

    public GameSaveData(string name)
    {
        newGame = true;
        tutorialComplete = false;

        fileName = name;
        playTime = 0;

        numGapsComplete = 0;
        numTrickGoalsComplete = 0;
        numBails = 0;

        // Debug builds start every rider unlocked; otherwise the first six riders are open and the
        // last six start locked.
        if (GameManager.Instance.version.debug == true)
        {
            riders = new Dictionary<string, RiderSaveData>()
            {
                { "mimo", new RiderSaveData("mimo", false) },
                { "noli", new RiderSaveData("noli", false) },
                { "eli", new RiderSaveData("eli", false) },
                { "kyle", new RiderSaveData("kyle", false) },
                { "jack", new RiderSaveData("jack", false) },
                { "roos", new RiderSaveData("roos", false) },
                { "elnoza", new RiderSaveData("elnoza", false) },
                { "danny", new RiderSaveData("danny", false) },
                { "datboi", new RiderSaveData("datboi", false) },
                { "r23x", new RiderSaveData("r23x", false) },
                { "equip", new RiderSaveData("equip", false) },
                { "wire", new RiderSaveData("wire", false) }
            };
        }
        else
        {
            riders = new Dictionary<string, RiderSaveData>()
            {
                { "mimo", new RiderSaveData("mimo", false) },
                { "noli", new RiderSaveData("noli", false) },
                { "eli", new RiderSaveData("eli", false) },
                { "kyle", new RiderSaveData("kyle", false) },
                { "jack", new RiderSaveData("jack", false) },
                { "roos", new RiderSaveData("roos", false) },
                { "elnoza", new RiderSaveData("elnoza", true) },
                { "danny", new RiderSaveData("danny", true) },
                { "datboi", new RiderSaveData("datboi", true) },
                { "r23x", new RiderSaveData("r23x", true) },
                { "equip", new RiderSaveData("equip", true) },
                { "wire", new RiderSaveData("wire", true) }
            };

        }


        // Per-level records shared by all riders, kept apart from each rider's own career level
        // entries.
        levels = new Dictionary<string, GeneralLevelSaveData>()
        {
            { "water", new GeneralLevelSaveData("water") },
            { "downtown", new GeneralLevelSaveData("downtown") },
            { "heizhaus", new GeneralLevelSaveData("heizhaus") },
            { "school", new GeneralLevelSaveData("school") },
            { "airship", new GeneralLevelSaveData("airship") },
            { "mall", new GeneralLevelSaveData("mall") },
            { "gap", new GeneralLevelSaveData("gap") },
            { "slope", new GeneralLevelSaveData("slopes") },
            {"glass", new GeneralLevelSaveData("glass") }
        };

        gaps = new Dictionary<int, GapSaveData>();
        cheats = new Dictionary<int, CheatSaveData>();
        smsInbox = new Dictionary<int, SMSSaveData>();
    }

}
