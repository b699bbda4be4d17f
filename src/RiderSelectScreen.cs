/*
 * Front-end rider picker. On enable it builds the list of playable riders from the save's unlocked
 * riders, matched by riderID against the serialized characters array, and spawns a headshot for
 * each in the bar. It displays one rider at a time: name, bio, goal progress, stat bars and a
 * spawned 3D model that is also handed to GameManager. Update steps through riders with the
 * horizontal axis and feeds the look axes to the model's animator, while confirm pushes level
 * select and cancel pops back. selectionID, playableCharacters, headShots and charModel are shared
 * across these steps, and ClearSelectedCharacter runs before selectionID changes so the old
 * headshot gets deselected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using Personas;
using TMPro;

public class RiderSelectScreen : FrontendMenuScreen {

    /// <summary>
    /// Raised at the end of every DisplayCharacter call.
    /// </summary>
    public static event Action onDisplayCharacter;

    [SerializeField]
    CharSelectHeadshot headshotTemplate;

    /// <summary>
    /// Parallel to headShots: both get an entry in the same PopulateRiders step, so index i refers
    /// to the same rider in each.
    /// </summary>
    List<CharacterData> playableCharacters;

    List<CharSelectHeadshot> headShots = new List<CharSelectHeadshot>();

    [SerializeField]
    CharacterData[] characters;

    [SerializeField]
    CheatCodeController codeController;

    [SerializeField]
    RectTransform charactersBar;

    int selectionID = 0;

    [SerializeField]
    TextMeshProUGUI headshotName;

    [SerializeField]
    TextMeshProUGUI charName, charBio, progress;

    [SerializeField]
    Image charPic;

    [SerializeField]
    Image statPointImage; //Prefab for each "point" in the ui stat bar

    [SerializeField]
    Transform statJump, statSpeed, statFakie, statTrick, statTwist;

    /// <summary>
    /// One color per stat point position, ten entries shading from red to green; point i of a bar
    /// takes colors[i].
    /// </summary>
    Color[] colors = new Color[] {
        new Color(1.000f, 0.000f,0.000f),
        new Color(1.000f, 0.433f, 0.000f),
        new Color(1.000f, 0.683f, 0.000f),
        new Color(1.000f, 0.848f, 0.000f),
        new Color(0.995f, 1.000f, 0.000f),
        new Color(0.894f, 1.000f, 0.000f),
        new Color(0.803f, 1.000f, 0.000f),
        new Color(0.780f, 1.000f, 0.000f),
        new Color(0.624f, 1.000f, 0.000f),
        new Color(0.396f, 1.000f, 0.000f),
    };

    [SerializeField]
    Transform statCoast, statGrind;

    [SerializeField]
    GameObject charModel;

    Animator charAnims;

    [SerializeField]
    Transform riderSpawn;

    [SerializeField]
    GameObject progressPanel;

    /// <summary>
    /// Latch for the horizontal axis: set on the first frame past the deadzone and cleared once the
    /// axis falls back, so holding the stick moves one rider, not one per frame.
    /// </summary>
    bool axisInUse = false;

    protected override void OnEnable() {
        base.OnEnable();
        // Free hides and Career shows the progress panel; other modes leave it as it is.
        if (GameManager.Instance.gameMode == GameManager.GameMode.Free) {
            progressPanel.SetActive(false);
        } else if (GameManager.Instance.gameMode == GameManager.GameMode.Career) {
            progressPanel.SetActive(true);
        }
        PopulateRiders();
        if (selectionID > playableCharacters.Count) {
            selectionID = 0;
        }
        DisplayCharacter(selectionID);
        // While enabled, enabling a cheat redraws the current rider; OnDisable unsubscribes.
        CheatController.onCheatEnabled += RefreshCharacter;
    }

    /// <summary>
    /// Clears the rider list and destroys the headshots so the next OnEnable rebuilds them from the
    /// save data at that time.
    /// </summary>
    protected override void OnDisable() {
        base.OnDisable();
        playableCharacters.Clear();
        ClearHeadshots();
        CheatController.onCheatEnabled -= RefreshCharacter;
    }

    protected override void Update() {
        float horAxis = GameManager.Instance.player.GetAxis("UIHorizontal");

        float vertAxis = GameManager.Instance.player.GetAxis("UIVertical");

        float lookX = GameManager.Instance.player.GetAxis("UILookHorizontal");
        float lookY = GameManager.Instance.player.GetAxis("UILookVertical");

        // The look axes go to the model's animator each frame, once a model has been shown.
        if (charAnims != null) {
            charAnims.SetFloat("look-x", lookX);
            charAnims.SetFloat("look-y", lookY);
        }

        // 0.1 acts as a deadzone. With the axis at 0.5 and no latch, selection steps to the next
        // rider; at -0.5 it steps back; at 0.05 the latch resets.
        if (Mathf.Abs(horAxis) > 0.1f) {
            if (!axisInUse) {
                axisInUse = true;
                if (horAxis > 0) {
                    //Next Character
                    SelectNextCharacter();
                } else if (horAxis < 0) {
                    //Prev Character
                    SelectPrevCharacter();
                }
            }
        } else {
            axisInUse = false;
        }

        if (GameManager.Instance.player.GetButtonDown("UIConfirm")) {
            OnSelectPlayer();
        }
        if (GameManager.Instance.player.GetButtonDown("UICancel")) {
            OnGoBack();
        }
    }

    /// <summary>
    /// Clears the cheat-code direction buffer before leaving, so directions entered here don't
    /// carry over.
    /// </summary>
    void OnGoBack() {
        codeController.ClearDirectionBuffer();
        GameManager.Instance.sfx.PlayMenuBack();
        ScreenManager.Instance.Pop();
    }

    /// <summary>
    /// Walks the save's riders in their enumeration order, skipping locked riders and any ID not
    /// found in characters; each kept rider gets a headshot in charactersBar.
    /// </summary>
    void PopulateRiders() {
        playableCharacters = new List<CharacterData>();
        headShots = new List<CharSelectHeadshot>();
        foreach (KeyValuePair<string, RiderSaveData> rider in GameManager.Instance.saver.CurrentGameData.riders) {
            if (!rider.Value.riderLocked) {
                CharacterData data = GetRiderData(rider.Key);
                if (data != null) {
                    CharSelectHeadshot newHeadshot = Instantiate(headshotTemplate, charactersBar);
                    newHeadshot.face.sprite = data.headshot;
                    headShots.Add(newHeadshot);
                    playableCharacters.Add(data);
                }
            }
        }
    }

    void ClearHeadshots() {
        for (int i = 0; i < headShots.Count; i++) {
            Destroy(headShots[i].gameObject);
        }
        headShots.Clear();
    }
    /// <summary>
    /// Linear search of the serialized characters by riderID; returns null when none match.
    /// </summary>
    CharacterData GetRiderData(string riderID) {
        for (int i = 0; i < characters.Length; i++) {
            if (characters[i].riderID == riderID) {
                return characters[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Rebuilds the bar from current save data and resets the selection to the first rider.
    /// </summary>
    public void InitCharacterSelection() {
        ClearHeadshots();
        PopulateRiders();
        selectionID = 0;
        if (selectionID > playableCharacters.Count) {
            selectionID = 0;
        }
        DisplayCharacter(selectionID);
    }

    /// <summary>
    /// Clears the shown rider before pushing LevelSelectScreen; the character DisplayCharacter
    /// already set on GameManager stays set.
    /// </summary>
    public void OnSelectPlayer() {
        //Move to level select
        GameManager.Instance.sfx.PlayMenuConfirm();
        ClearSelectedCharacter();
        codeController.ClearDirectionBuffer();
        ScreenManager.Instance.Push<LevelSelectScreen>();
    }

    /// <summary>
    /// Wraps around: with three riders, ID 2 steps to 3 and resets to 0.
    /// </summary>
    void SelectNextCharacter() {
        GameManager.Instance.sfx.PlayMenuCharNext();
        ClearSelectedCharacter();
        selectionID++;
        if (selectionID >= playableCharacters.Count) {
            selectionID = 0;
        }
        DisplayCharacter(selectionID);
    }

    /// <summary>
    /// Wraps the other way: with three riders, ID 0 steps to -1 and becomes 2.
    /// </summary>
    void SelectPrevCharacter() {
        GameManager.Instance.sfx.PlayMenuCharNext();
        ClearSelectedCharacter();
        selectionID--;
        if (selectionID < 0) {
            selectionID = playableCharacters.Count - 1;
        }
        DisplayCharacter(selectionID);
    }

    void SelectUpCharacter() {
        GameManager.Instance.sfx.PlayMenuCharNext();
        ClearSelectedCharacter();
        selectionID = (selectionID - 6) % playableCharacters.Count;
        if (selectionID >= playableCharacters.Count) {
            selectionID = 0;
        }
        DisplayCharacter(selectionID);
    }

    /// <summary>
    /// Jumps six places modulo the rider count: with ten riders, ID 7 becomes 13 % 10 = 3.
    /// </summary>
    void SelectDownCharacter() {
        GameManager.Instance.sfx.PlayMenuCharNext();
        ClearSelectedCharacter();
        selectionID = (selectionID + 6) % playableCharacters.Count;
        if (selectionID >= playableCharacters.Count) {
            selectionID = 0;
        }
        DisplayCharacter(selectionID);
    }

    /// <summary>
    /// Wipes the text and picture and deselects the headshot at the current selectionID if one
    /// exists. It also destroys the model and clears GameManager's reference to it.
    /// </summary>
    void ClearSelectedCharacter() {
        charName.text = "";
        charBio.text = "";
        charPic.sprite = null;
        GameManager.Instance.charModel = null;
        if (selectionID < headShots.Count) {
            headShots[selectionID].Deselect();
        }

        Destroy(charModel);
    }

    /// <summary>
    /// An out-of-range ID falls back to 0. Sets the rider on GameManager first, then clears the
    /// previous display before filling it again.
    /// </summary>
    void DisplayCharacter(int charId) {
        if (charId >= playableCharacters.Count) {
            charId = 0;
        }
        GameManager.Instance.SetCharacter(playableCharacters[charId]);
        ClearSelectedCharacter();
        charName.text = playableCharacters[charId].riderName;
        charBio.text = playableCharacters[charId].bio;
        headshotName.text = playableCharacters[charId].riderName;
        float pctRiderComplete = GameManager.Instance.saver.GetRiderCompletion(playableCharacters[charId]);
        // Completion is rounded by the "0" format, so 42.6 shows as "43%" under a smaller "Goal
        // Progress:" line.
        string progressAsString = string.Format("{0}{1}{2}", "<size=14>Goal Progress:</size>\n", pctRiderComplete.ToString("0"), "%");
        progress.text = progressAsString;
        GenerateStatPoints(statJump, playableCharacters[charId].stats.jump);
        GenerateStatPoints(statSpeed, playableCharacters[charId].stats.speed);
        GenerateStatPoints(statFakie, playableCharacters[charId].stats.fakie);
        GenerateStatPoints(statTrick, playableCharacters[charId].stats.trick);
        GenerateStatPoints(statTwist, playableCharacters[charId].stats.twist);
        GenerateStatPoints(statCoast, playableCharacters[charId].stats.coast);
        GenerateStatPoints(statGrind, playableCharacters[charId].stats.grind);
        charPic.sprite = playableCharacters[charId].headshot;
        // The new model is spawned under riderSpawn and stored on GameManager; its Animator is
        // cached for the look axes in Update.
        charModel = Instantiate(playableCharacters[charId].prefab, riderSpawn);
        GameManager.Instance.charModel = charModel;
        charAnims = charModel.GetComponent<Animator>();
        if (selectionID < headShots.Count) {
            headShots[selectionID].Select();
        }
        // standing is set by a coroutine after the end of the frame, not in the same call as the
        // spawn.
        StartCoroutine(StandCharacter());

        onDisplayCharacter.Invoke();
    }

    void RefreshCharacter() {
        ClearSelectedCharacter();
        DisplayCharacter(selectionID);
    }

    IEnumerator StandCharacter() {
        yield return new WaitForEndOfFrame();
        charModel.GetComponent<AnimController>().standing = true;
    }

    /// <summary>
    /// Destroys the bar's old points, then spawns statValue new ones: 0 leaves the bar empty, and 3
    /// gives three points colored colors[0] to colors[2].
    /// </summary>
    void GenerateStatPoints(Transform statParent, int statValue) {
        foreach (Transform oldPoint in statParent) {
            Destroy(oldPoint.gameObject);
        }

        for (int i = 0; i < statValue; i++) {
            Image point = Instantiate(statPointImage, statParent);
            point.color = colors[i];
        }
    }
}
