/*
 * Shows a level that has just been unlocked and offers to go there now or return to the end
 * screen. Awake indexes playableLevels by LevelID. Initialize shows the first unlocked entry by
 * looking up its levelName in that index. OnChangeLevel then loads that level the same way level
 * select does.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelUnlockedScreen : PhoneUIScreen {
    [SerializeField]
    private Level[] playableLevels;
    private Dictionary<string, Level> _playableLevels;

    private Level lvlUnlocked;
    [SerializeField]
    private TextMeshProUGUI levelNameLabel;
    [SerializeField]
    private Image levelDisplay;

    private void Awake() {
        _playableLevels = new Dictionary<string, Level>();
        foreach (Level lvl in playableLevels) {
            // Dictionary.Add throws if two levels share a LevelID.
            _playableLevels.Add(lvl.LevelID, lvl);
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
    }
    protected override void OnDisable() {
        base.OnDisable();
    }

    public override void OnPush() {
        base.OnPush();
        GameManager.Instance.GetComponent<GoalSFX>().PlayGoalCamComplete();
    }

    public void Initialize(CareerLevelSaveData[] unlocked) {
        foreach(CareerLevelSaveData data in unlocked) {
            // The indexer throws if levelName matches no LevelID. The break means only the first
            // entry is shown, and an empty array leaves lvlUnlocked unset.
            lvlUnlocked = _playableLevels[data.levelName];

            // display level name and icon
            levelNameLabel.text = lvlUnlocked.LevelName;
            levelDisplay.sprite = lvlUnlocked.Icon;
            break;
        }
    }

    public void OnChangeLevel() {
        // The level is stored before loading, so the screens pushed after the load work on it.
        GameManager.Instance.selectedLevel = lvlUnlocked;
        if(GameManager.Instance.gameMode == GameManager.GameMode.Career) {
            ScreenManager.Instance.Push<LoadingScreen>().
                SetBackground(lvlUnlocked.LoadingImage).
                LoadAsync(lvlUnlocked.Scene, LoadingScreen.ScreenToLoad.GoalCamScreen);
        } else {
            ScreenManager.Instance.Push<LoadingScreen>().
                SetBackground(lvlUnlocked.LoadingImage).
                LoadAsync(lvlUnlocked.Scene, LoadingScreen.ScreenToLoad.GameScreen);
        }
        
        GameManager.Instance.sfx.PlayMenuLevelSelect();
    }
    public void OnMaybeLater() {
        ScreenManager.Instance.Pop<LevelUnlockedScreen>();
        ScreenManager.Instance.Push<GameEndScreen>();
    }
}
