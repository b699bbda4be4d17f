/*
 * Plays goal camera shots around a round of play and then hands control to the next screen. OnPush
 * records the shared 3D scene camera's parent, position and rotation and fetches the goal
 * controller, so it must run before PlayPreCams or PlayCompleteCams. PlayPreCams resets the score,
 * loads the selected level's goals and shows only the goals not yet achieved, then swaps this
 * screen for GameScreen. PlayCompleteCams shows every goal completed this round, then swaps to
 * GameEndScreen. In both, the scene camera is put back to the recorded transform before the
 * hand-off, and UIConfirm cuts the current shot short.
 */
using Rewired;
using TMPro;
using UnityEngine;

public class GoalCamScreen : PhoneUIScreen {
    public PulsingText goalTitleDisplay;
    public PulsingText completeDisplay;
    public TextMeshProUGUI levelTitleDisplay;

    [SerializeField]
    private AudioClip preRoundMus = null;
    [SerializeField]
    private AudioClip postRoundMus = null;

    private AudioSource sfx;

    private Transform sceneCam;
    private GoalController gc;

    private Transform origParent;
    private Vector3 origCamPos;
    private Quaternion origCamRot;
    /// <summary>
    /// The AudioSource must sit on the same GameObject as this screen; OnPop stops it.
    /// </summary>
    private void Awake() {
        sfx = GetComponent<AudioSource>();
    }

    protected override void OnEnable() {
        base.OnEnable();
    }
    protected override void OnDisable() {
        base.OnDisable();
    }

    public override void OnPush() {
        base.OnPush();
        // Cached here because both coroutines and PlayCompleteCams read gc.
        gc = GameManager.Instance.gc;
        sceneCam = ScreenManager.Instance.cam3D.transform;

        // The parent is recorded too, so the restore after the shots can reattach the camera to
        // it.
        origParent = sceneCam.parent;
        origCamPos = sceneCam.position;
        origCamRot = sceneCam.rotation;
    }

    public override void OnPop() {
        base.OnPop();
        sfx.Stop();
    }

    private void StartGame() {
        // This screen is popped before GameScreen is pushed, so GameScreen ends up on top and
        // receives StartGame.
        ScreenManager.Instance.Pop<GoalCamScreen>();
        GameScreen gs = ScreenManager.Instance.Push<GameScreen>();
        gs.StartGame();
    }
    private void EndGame() {
        ScreenManager.Instance.Pop<GoalCamScreen>();
        ScreenManager.Instance.Push<GameEndScreen>();
    }

    public void PlayPreCams() {
        // The score is zeroed before the goals load, so the round starts from nothing.
        GameManager.Instance.sc.score = 0;
        gc.LoadGoals(GameManager.Instance.selectedLevel);
        StartCoroutine(PlayGoalCams(gc.activeGoals.ToArray()));
        GameManager.Instance.music.PlayPreRoundMusic();
    }
    public void PlayCompleteCams() {
        GameManager.Instance.music.PlayPostRoundMusic();
        StartCoroutine(PlayCompletedGoalCams(gc.roundCompletedGoals.ToArray()));
    }

    /// <summary>
    /// Steps through the goals one at a time, waiting one frame per loop pass until that goal's
    /// camera stops playing.
    /// </summary>
    private System.Collections.IEnumerator PlayGoalCams(Goal[] goals) {
        foreach (Goal g in goals) {
            // A goal that is already achieved gets no shot and costs no frames.
            if (!g.IsAchieved()) {
                g.cam.Play();
                ShowGoalText(g);
                while (g.cam.isPlaying) {
                    // Stopping the camera makes isPlaying false, so the loop ends at its next
                    // check and the next goal starts.
                    if (GameManager.Instance.player.GetButtonDown("UIConfirm")) {
                        g.cam.Stop();
                    }
                    yield return null;
                }
            }
        }

        // Undoes the per-goal camera moves, returning the camera to the pose recorded in OnPush.
        sceneCam.SetParent(origParent);
        sceneCam.position = origCamPos;
        sceneCam.rotation = origCamRot;
        StartGame();
        yield return null;
    }
    private void ShowGoalText(Goal g) {
        completeDisplay.enabled = true;
        if (g.GetType() == typeof(HighScoreGoal)) {
            goalTitleDisplay.txt.text = g.description;
        }
        goalTitleDisplay.txt.text = g.description;
        goalTitleDisplay.StartPulseEffect();
        levelTitleDisplay.text = GameManager.Instance.selectedLevel.LevelName;

        // The scene camera is moved to the goal camera's pose once, when the shot begins.
        sceneCam.transform.position = g.cam.transform.position;
        sceneCam.transform.rotation = g.cam.transform.rotation;

        GameManager.Instance.gc.sfx.PlayGoalCamStart();
    }

    /// <summary>
    /// Unlike PlayGoalCams, this shows every goal passed in, with no achieved check.
    /// </summary>
    private System.Collections.IEnumerator PlayCompletedGoalCams(Goal[] goals) {
        completeDisplay.enabled = false;
        foreach (Goal g in goals) {
            g.cam.Play();
            ShowCompleteText(g);
            // Waiting one frame before polling means a UIConfirm press on the frame the shot
            // starts is not read as a skip of that shot.
            yield return null;
            while (g.cam.isPlaying) {
                if (GameManager.Instance.player.GetButtonDown("UIConfirm")) {
                    g.cam.Stop();
                }
                yield return null;
            }
        }

        sceneCam.SetParent(origParent);
        sceneCam.position = origCamPos;
        sceneCam.rotation = origCamRot;
        EndGame();
        yield return null;
    }
    /// <summary>
    /// Unlike ShowGoalText, this does not move the scene camera or change the level title.
    /// </summary>
    private void ShowCompleteText(Goal g) {
        if (g.GetType() == typeof(HighScoreGoal)) {
            goalTitleDisplay.txt.text = g.description;
        }
        goalTitleDisplay.txt.text = g.description;
        goalTitleDisplay.StartPulseEffect();
        completeDisplay.StartPulseEffect();

        GameManager.Instance.gc.sfx.PlayGoalCamComplete();
    }
}
