/*
 * Holds the current GameSaveData in memory and writes it with BinaryFormatter to files named
 * fileName plus ".save" in a savedgames folder under Application.persistentDataPath.
 * InitializeSaveData loads or replaces the most recently written save, and Save and Load work on a
 * named file. While enabled, it records completed goals and gaps in the current data, and its
 * query methods answer unlock and progress questions from that data. savePath is set in Awake, so
 * Awake must have run before any file call.
 */
using System;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class SaveDataController : MonoBehaviour
{
    private string savePath;
    private GameSaveData currentGameData;
    private GameSaveData nullSaveData;

    public bool dataInitialized = false;

    public GameSaveData CurrentGameData
    {
        get => currentGameData;
        set => currentGameData = value;
    }

    private RiderSaveData currentRiderData;
    public RiderSaveData CurrentRiderData
    {
        get
        {
            // Looks up the selected character's rider entry. The out field is overwritten on each
            // read, and null is returned when no entry exists.
            if (GameManager.Instance.saver.CurrentGameData.riders.TryGetValue(GameManager.Instance.selectedCharacter.riderID, out currentRiderData))
            {
                return currentRiderData;
            }
            return null;
        }
    }

    private CareerLevelSaveData currentCareerLevelData;
    public CareerLevelSaveData CurrentCareerLevelData
    {
        get
        {
            // Null when there is no rider entry or that rider has no record for the selected
            // level.
            if (CurrentRiderData != null && CurrentRiderData.levels.TryGetValue(GameManager.Instance.selectedLevel.LevelID, out currentCareerLevelData))
            {
                return currentCareerLevelData;
            }
            return null;
        }
        set
        {

        }
    }

    private GeneralLevelSaveData currentGeneralLevelData;
    public GeneralLevelSaveData CurrentGeneralLevelData
    {
        get
        {
            // Level data kept on the game save itself rather than per rider; null when the
            // selected level has no entry.
            if (CurrentGameData.levels.TryGetValue(GameManager.Instance.selectedLevel.LevelID, out currentGeneralLevelData)) 
            {
                return currentGeneralLevelData;
            }
            return null;
        }
        set
        {

        }
    }


    void Awake()
    {
        savePath = Application.persistentDataPath + "/savedgames/";
    }

    private void OnEnable()
    {
        Goal.onComplete += SetGoalCompleted;
        GapController.onGapCompleted += SetGapCompleted;
    }

    private void OnDisable()
    {
        Goal.onComplete -= SetGoalCompleted;
        GapController.onGapCompleted -= SetGapCompleted;
    }


    void Start()
    {

    }

    public void Save(string saveName)
    {
        // When no file exists under saveName, the in-memory data is replaced by a fresh
        // GameSaveData of that name before writing. Otherwise, the current data is written under
        // its own fileName.
        if (!SavedGameDataExists(saveName))
        {
            currentGameData = CreateSavedGameData(saveName);
        }

        SaveGameData();
    }

    public void Load(string saveName)
    {
        if (SavedGameDataExists(saveName))
        {
            currentGameData = LoadSavedGameData(saveName + ".save");
        }
        else
        {
            currentGameData = CreateSavedGameData(saveName);
        }
    }

    public void ClearData()
    {
        DirectoryInfo savesDir = new DirectoryInfo(savePath);

        // Every file in the folder is deleted, not only .save files. InitializeSaveData then finds
        // none and creates and writes a new "main" save.
        if (savesDir.Exists && savesDir.GetFiles().Length > 0)
        {
            foreach (FileInfo info in savesDir.GetFiles())
            {
                info.Delete();
            }
        }

        InitializeSaveData();
    }

    public bool InitializeSaveData()
    {
        DirectoryInfo savesDir = new DirectoryInfo(savePath);


        //create save dir if needed
        if (!savesDir.Exists)
        {
            Debug.Log("Save directory doesnt exist, creating");
            savesDir.Create();

        }


        //find the most recent save we have
        FileInfo[] info = savesDir.GetFiles("*.save");
        // Starting at DateTime.MinValue and comparing with strict greater-than picks the newest
        // LastWriteTime, keeping the first file on ties.
        DateTime lastModifiedDate = DateTime.MinValue;
        FileInfo mostRecentFile = null;

        foreach (FileInfo f in info)
        {
            if (f.LastWriteTime > lastModifiedDate)
            {
                lastModifiedDate = f.LastWriteTime;
                mostRecentFile = f;
            }
        }

        //Load most recent save if we have one, otherwise create new save
        if (mostRecentFile != null)
        {
            // Files created before a fixed cutoff are deleted, and a new save is made only when
            // the popup calls OnCreateSaveGameData.
            bool needNewSave = DateTime.Compare(mostRecentFile.CreationTime, new DateTime(2022, 4, 24)) < 0;

            if (needNewSave)
            {
                mostRecentFile.Delete();
                ScreenManager.Instance.Push<GenericPopupOne>().Init("Save Data", "Your save data is out of date, so I'm creating a new one for you", "okay", OnCreateSaveGameData);
            }
            else
            {
                currentGameData = LoadSavedGameData(mostRecentFile.Name);
                dataInitialized = true;
                return true;
            }
        }
        else
        {
            OnCreateSaveGameData();
        }

        // Returns true only after loading an existing file; creating or replacing a save returns
        // false, though dataInitialized is set either way.
        dataInitialized = true;
        return false;
    }

    private bool SavedGameDataExists(string fileName)
    {
        return File.Exists(savePath + fileName + ".save");
    }

    private GameSaveData CreateSavedGameData(string name = "main")
    {
        return new GameSaveData(name);
    }

    private void OnCreateSaveGameData()
    {
        CurrentGameData = CreateSavedGameData("main");
        SaveGameData();
    }

    private void SaveGameData()
    {
        // The save indicator is shown even when there is no data to write.
        ScreenManager.Instance.Show<SaveIndicatorScreen>();
        if (currentGameData != null)
        {
            BinaryFormatter bf = new BinaryFormatter();
            // savePath ends in a slash, so Directory here is the savedgames folder itself, created
            // if missing.
            FileInfo dir = new FileInfo(savePath);
            dir.Directory.Create();

            // File.Create overwrites any earlier save with the same name.
            FileStream file = File.Create(savePath + CurrentGameData.fileName + ".save");

            bf.Serialize(file, currentGameData);
            file.Close();
        }
    }

    private string[] GetSavedFilepaths()
    {
        return Directory.GetFiles(savePath, "*.save");
    }

    /// <summary>
    /// saveName must include the .save extension, since it is appended to savePath as given.
    /// </summary>
    private GameSaveData LoadSavedGameData(string saveName)
    {
        if (File.Exists(savePath + saveName))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(savePath + saveName, FileMode.Open);
            try
            {
                GameSaveData saveData = (GameSaveData)bf.Deserialize(file);
                file.Close();
                return saveData;
            }
            catch
            {

                // On a failed read, the popup's callback is ClearData, which wipes the folder and
                // builds a new save.
                file.Close();

                // we've got bad info/outdated info
                // clear all save data, and refresh save data
                ScreenManager.Instance.Push<GenericPopupOne>().Init("Save Data", "Save data is out of date or corrupted, I'm going to fix it for you...", "okay", ClearData);
                Debug.LogError("Save data seems like it's corrupted so i went ahead and fixed it");
                return nullSaveData;
            }
        }
        else
        {
            ScreenManager.Instance.Push<GenericPopupOne>().Init("Save Data", "Save data not found, I'll create it for you", "okay", OnCreateSaveGameData);
            // When the file is missing, null is returned at once and creation waits for the popup
            // callback.
            return null;
        }

    }

    private void SetGoalCompleted(Goal g)
    {
        // someone finished a goal, we will update our save

        RiderSaveData r = null;
        // Goals are recorded only when both the rider entry and its entry for the selected level
        // exist; otherwise the event is ignored.
        currentGameData.riders.TryGetValue(GameManager.Instance.selectedCharacter.riderID, out r);

        if (r == null)
        {
            return;
        }

        CareerLevelSaveData l = null;
        r.levels.TryGetValue(GameManager.Instance.selectedLevel.LevelID, out l);

        if (l == null)
        {
            return;
        }

        if (l.goalsComplete.Contains(g.goalID))
            return;

        l.goalsComplete.Add(g.goalID);
    }

    public bool IsCharacterUnlocked(CharacterData character)
    {
        if (character == null)
            return false;

        RiderSaveData r;
        GameManager.Instance.saver.CurrentGameData.riders.TryGetValue(character.riderID, out r);
        if (r == null || r.riderLocked)
            return false;
        return true;
    }

    public bool IsGoalCompleted(Goal g, string lvlID)
    {
        if (g == null)
            return false;

        RiderSaveData r = null;
        if (GameManager.Instance.selectedCharacter != null)
            currentGameData.riders.TryGetValue(GameManager.Instance.selectedCharacter.riderID, out r);

        if (r == null)
        {
            Debug.LogWarning("Goal completion check failed, rider data is null");
            return false;
        }

        CareerLevelSaveData l = null;

        // Checks the given level ID rather than the selected level, but still uses the selected
        // character's rider.
        r.levels.TryGetValue(lvlID, out l);

        if (l == null)
        {
            Debug.LogWarning("Goal completion check failed, level data is null");
            return false;
        }

        if (l.goalsComplete.Contains(g.goalID))
            return true;

        return false;
    }

    // for now we can assume all gaps are just general level gaps

    public bool IsGapCompleted(GapData g)
    {
        GapSaveData gap;
        // Reads the selected level's general data, not the game-wide gap record.
        if(CurrentGeneralLevelData.gaps.TryGetValue(g.id, out gap))
        {
            return gap.completed;
        }

        return false;
    }

    private void SetGapCompleted(GapData g)
    {
        // someone finished a gap, we will update our save

        GapSaveData gap;
        // Two records are updated: the game-wide gaps dictionary and the selected level's own
        // gaps. numGapsComplete rises only on a gap's first completion, so completing gap A twice
        // takes it from 0 to 1.
        if(currentGameData.gaps.TryGetValue(g.id, out gap))
        {
            if (!gap.completed)
            {
                gap.completed = true;
                currentGameData.numGapsComplete += 1;

            }
        } else
        {
            currentGameData.gaps.Add(g.id, new GapSaveData(g, true));
            currentGameData.numGapsComplete += 1;
        }

        GapSaveData levelGap;
        if(CurrentGeneralLevelData.gaps.TryGetValue(g.id, out levelGap))
        {
            if (!levelGap.completed)
            {
                levelGap.completed = true;
            }
        } else
        {
            CurrentGeneralLevelData.gaps.Add(g.id, new GapSaveData(g, true));
        }
    }

    public bool IsCheatUnlocked(CheatData c)
    {
        CheatSaveData cheat;
        if (currentGameData.cheats.TryGetValue(c.Id, out cheat))
        {
            return cheat.unlocked;
        }

        return false;
    }

    public void SetCheatUnlocked(CheatData c)
    {
        CheatSaveData cheat;
        if (currentGameData.cheats.TryGetValue(c.Id, out cheat))
        {
            cheat.unlocked = true;
        }
        else
        {
            // A missing entry is added already unlocked.
            currentGameData.cheats.Add(c.Id, new CheatSaveData(c, true));
        }
    }

    public void SetRiderUnlocked(CharacterData rider)
    {

        RiderSaveData r;
        // Only riders that already have an entry can be unlocked; others are left unchanged.
        if (currentGameData.riders.TryGetValue(rider.riderID, out r))
        {
            r.riderLocked = false;
        }
    }
    
    public float GetRiderCompletion(CharacterData rider)
    {
        // Percentage of this rider's completed goals out of totalRiderGoals; e.g. 5 of 20 gives
        // 25. The indexer throws when the rider has no entry, and a zero total yields Infinity or
        // NaN from float division.
        return (float)GameManager.Instance.saver.CurrentGameData.riders[rider.riderID].numGoalsComplete / (float)GameManager.Instance.gc.totalRiderGoals * 100;
    }    
    
    public float GetCareerCompletion()
    {
        return (float)GameManager.Instance.saver.CurrentGameData.numGoalsComplete / (float)GameManager.Instance.gc.totalCareerGoals * 100;
    }


}
