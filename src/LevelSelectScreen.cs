/*
 * Lets the player browse levels with the horizontal axis, shows whether each level is locked, and
 * starts loading the chosen one. Demo builds swap in demoLevels during Awake. DisplayLevel stores
 * each level it shows in GameManager.Instance.selectedLevel. It decides the lock from the rider
 * and career save data, fills the name, description, icon, goal checklist and sticky note, and
 * silently skips locked secret levels. Confirming loads the level through LoadingScreen: Career
 * mode goes to the goal cameras first, and other modes go straight to GameScreen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectScreen : FrontendMenuScreen {
    [SerializeField]
    private Level[] playableLevels;
    [SerializeField]
    private Level[] demoLevels;

    /// <summary>
    /// Index into playableLevels of the level on show; it keeps its value between pushes.
    /// </summary>
    private int selectionID;
    /// <summary>
    /// Result of the last DisplayLevel; OnSelectLevel refuses to load while it is true.
    /// </summary>
    private bool levelLocked;

    [SerializeField]
    private TextMeshProUGUI levelName;
    [SerializeField]
    private TextMeshProUGUI levelDescription;
    [SerializeField]
    private TextMeshProUGUI goalsList;

    [SerializeField]
    private Transform freeStickyNote;
    [SerializeField]
    private Transform careerGoalsNote;
    [SerializeField]
    private TextMeshProUGUI freeNoteText;

    [SerializeField]
    private Image levelImage;
    [SerializeField]
    private Image lockedOverlay;

    [SerializeField]
    private Animator anim;

    /// <summary>
    /// The "#" is replaced with the remaining goal count in DisplayLevel.
    /// </summary>
    private string reqString = "complete # more goals to unlock";
    private string demoString = "not available in demo";
    [SerializeField]
    private TextMeshProUGUI unlockReqsText;

    /// <summary>
    /// Direction of the last step: +1 or -1, or 0 before any step. DisplayLevel uses it to keep
    /// skipping locked secret levels in the same direction.
    /// </summary>
    int selectionDelta;
    /// <summary>
    /// True while the stick is held past the dead zone, so a held stick moves only one level.
    /// </summary>
    bool axisInUse = false;

    private void Awake() {
        // The demo list replaces the full list only when it is assigned.
        if(GameManager.Instance.version.demo && demoLevels != null) {
            playableLevels = demoLevels;
        }
        anim = GetComponent<Animator>();
    }

    protected override void OnEnable() {

    }

    public override void OnPush() {
        base.OnPush();
        // If the stored level is not in playableLevels, selectionID keeps its previous value.
        if (GameManager.Instance.selectedLevel != null) {
            for(int i = 0; i < playableLevels.Length; i++) {
                if (playableLevels[i] == GameManager.Instance.selectedLevel) {
                    selectionID = i;
                    break;
                }
            }
        }

        DisplayLevel(selectionID);
    }

    protected override void Update() {
        float axis = GameManager.Instance.player.GetAxis("UIHorizontal");

        // The dead zone is 0.1. The stick must come back inside it to rearm axisInUse before
        // another step is taken.
        if(Mathf.Abs(axis) > 0.1f) {
            if (!axisInUse) {
                axisInUse = true;

                if (axis > 0) {
                    SelectNextLevel();
                } else if (axis < 0) {
                    SelectPrevLevel();
                }
            }

        } else {
            axisInUse = false;

        }
        
        if (GameManager.Instance.player.GetButtonDown("UIConfirm")) {
            OnSelectLevel();
        }
        if (GameManager.Instance.player.GetButtonDown("UICancel")) {
            OnGoBack();
        }
    }

    private void OnGoBack() {
        GameManager.Instance.sfx.PlayMenuBack();
        ScreenManager.Instance.Pop();
    }
    public void OnSelectLevel() {
        // A locked level only plays the locked animation and sound; nothing loads.
        if (levelLocked) {
            anim.SetTrigger("locked");
            GameManager.Instance.sfx.PlayMenuLocked();
            return;
        }

        if(GameManager.Instance.gameMode == GameManager.GameMode.Career) {
            ScreenManager.Instance.Push<LoadingScreen>().
                SetBackground(playableLevels[selectionID].LoadingImage).
                LoadAsync(playableLevels[selectionID].Scene, LoadingScreen.ScreenToLoad.GoalCamScreen);
        } else {
            ScreenManager.Instance.Push<LoadingScreen>().
                SetBackground(playableLevels[selectionID].LoadingImage).
                LoadAsync(playableLevels[selectionID].Scene, LoadingScreen.ScreenToLoad.GameScreen);
        }
        GameManager.Instance.sfx.PlayMenuLevelSelect();
    }

    private void SelectPrevLevel(bool silent = false) {
        if (!silent) {
            GameManager.Instance.sfx.PlayMenuLevelNext();
        }
        ClearSelectedLevel();
        // Wraps around: with 5 levels, stepping back from 0 gives 4.
        selectionID--;
        selectionDelta = -1;
        if (selectionID < 0) {
            selectionID = playableLevels.Length - 1;
        }
        DisplayLevel(selectionID);
    }
    private void SelectNextLevel(bool silent = false) {
        if (!silent) {
            GameManager.Instance.sfx.PlayMenuLevelNext();
        }
        ClearSelectedLevel();
        // Wraps around: with 5 levels, stepping forward from 4 gives 0.
        selectionID++;
        selectionDelta = 1;
        if (selectionID >= playableLevels.Length) {
            selectionID = 0;
        }
        DisplayLevel(selectionID);
    }

    private void ClearSelectedLevel() {
        levelName.text = "";
        levelDescription.text = "";
        levelImage.sprite = null;
    }

    private void DisplayLevel(int levelID) {
        GameManager.Instance.selectedLevel = playableLevels[selectionID];

        RiderSaveData rd = GameManager.Instance.saver.CurrentRiderData;
        CareerLevelSaveData cld = GameManager.Instance.saver.CurrentCareerLevelData;


        if(cld != null && rd != null) { 
            // A level opens when the current rider's completed goals reach the requirement.
            // Clearing cld.locked makes that unlock stick in the save data.
            if (rd.numGoalsComplete >= cld.numGoalsToUnlock) {
                if (cld.locked) {
                    cld.locked = false;
                }
                levelLocked = false;
            } else {
                levelLocked = true;
            }

            // In Free mode, a level still flagged locked opens if any rider has enough completed
            // goals.
            if(GameManager.Instance.gameMode == GameManager.GameMode.Free) {
                foreach (var cd in GameManager.Instance.saver.CurrentGameData.riders) {
                    var data = cd.Value;
                    if (data.numGoalsComplete >= cld.numGoalsToUnlock && cld.locked) {
                        levelLocked = false;
                        break;
                    }
                }
            } else if (cld.locked) {
                levelLocked = true;
            } else {
                levelLocked = false;
            }
        } else {
            // With data missing, levelLocked keeps the value from the previously shown level.
            Debug.LogError("Character or Level data not found!! Did you forget to add them to the GameSaveData?");
        }

        // fast forward or rewind levels, if levels are secret and locked
        if (levelLocked && playableLevels[levelID].Secret) {
            // The step recurses silently in the same direction and returns, so the skipped level's
            // UI is never filled. With selectionDelta 0, as on push, the level is shown as it is.
            if (selectionDelta > 0) {
                SelectNextLevel(true);
                return;
            } else if (selectionDelta < 0) {
                SelectPrevLevel(true);
                return;
            }
        }

        // check if the level is locked in the demo
        if (GameManager.Instance.version.demo && playableLevels[levelID].LockedInDemo && !playableLevels[levelID].Secret) {
            // The demo lock is written into the save data as well. Secret levels are left to the
            // skip above.
            cld.locked = true;
            levelLocked = true;
            unlockReqsText.text = demoString;
        } else {
            // dynamically-generated text to include the number of goals necessary to unlock the level
            string tmpReqString;

            // only show unlock for career mode levels
            if (GameManager.Instance.gameMode == GameManager.GameMode.Career) {
                // Example: 10 required and 7 complete gives "complete 3 more goals to unlock".
                // With 1 left, "goals" becomes "goal".
                int tmpReqNum = cld.numGoalsToUnlock - rd.numGoalsComplete;
                tmpReqString = reqString.Replace("#", (tmpReqNum).ToString());
                if (tmpReqNum == 1) {
                    tmpReqString = tmpReqString.Replace("goals", "goal");
                }
            } else if(GameManager.Instance.gameMode == GameManager.GameMode.Free) {
                tmpReqString = "unlock this level in career mode";
            } else {
                tmpReqString = "whoops... i'm not supposed to say this";
            }
            unlockReqsText.text = tmpReqString;
        }


        RefreshStickyString();

        // toggle on/off objects based on mode and locked status
        freeStickyNote.gameObject.SetActive(GameManager.Instance.gameMode == GameManager.GameMode.Free);
        // The overlay and requirement text only show while the level is locked, so the number in
        // the text is only seen when it is positive.
        lockedOverlay.gameObject.SetActive(levelLocked);
        unlockReqsText.gameObject.SetActive(levelLocked);

        // populate UI text
        levelName.text = playableLevels[levelID].LevelName;
        levelDescription.text = playableLevels[levelID].Description;
        levelImage.sprite = playableLevels[levelID].Icon;

        // Each goal becomes a new line that starts with a TextMeshPro sprite tag: checked if the
        // saver reports the goal completed for this level's ID, unchecked otherwise.
        string genGoals = "To Do:";
        if (playableLevels[levelID].Goals != null) {
            foreach (Goal g in playableLevels[levelID].Goals) {
                genGoals += "\n";
                if (GameManager.Instance.saver.IsGoalCompleted(g, playableLevels[levelID].LevelID)) {
                    genGoals += "<sprite name=checkbox-checked>";
                } else {
                    genGoals += "<sprite name=checkbox-unchecked>";
                }
                genGoals += g.description;
                GameManager.Instance.saver.IsGoalCompleted(g, playableLevels[levelID].LevelID);
            }
        }
        goalsList.text = genGoals;
    }

    /// <summary>
    /// Builds the Free-mode sticky note from the saver's general level data. A combo of 0 shows "no
    /// score set"; otherwise the "#,#" format groups digits, so 12345 becomes "12,345". With no
    /// gaps found the total stays hidden as "0/?"; otherwise it reads like "3/12" against the
    /// selected level's gap count.
    /// </summary>
    private void RefreshStickyString() {
        string stickyString = "Best Combo:\n";
        if(GameManager.Instance.saver.CurrentGeneralLevelData.highCombo == 0) {
            stickyString += "no score set";
        } else {
            stickyString += GameManager.Instance.saver.CurrentGeneralLevelData.highCombo.ToString("#,#");
        }

        stickyString += "\n\nGaps Found:\n";
        if(GameManager.Instance.saver.CurrentGeneralLevelData.gaps.Count < 1) {
            stickyString += "0/?";
        } else {
            stickyString += GameManager.Instance.saver.CurrentGeneralLevelData.gaps.Count + "/" + GameManager.Instance.selectedLevel.Gaps.Length;
        }
        freeNoteText.text = stickyString;
    }
}
