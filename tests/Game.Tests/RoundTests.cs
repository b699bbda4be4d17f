using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// A round from its start to the results, pause, restart and the way back to the menus.
public class RoundTests : World
{
    private static void Click<T>(string button) where T : UIScreen
    {
        Screen<T>().transform.Find("Buttons/" + button).GetComponent<Button>().Press();
        Step(2);
    }

    private Animator RiderAnimator { get { return gm.mc.GetComponentInChildren<Animator>(); } }

    // A kickflip in the air: jump, the trick state allows tricks, Flip with the stick left.
    private void JumpAndKickflip()
    {
        input.SetButton("Jump", true);
        Run(0.3f);
        input.SetButton("Jump", false);
        Step(5);
        RiderAnimator.EnterState<SetCanTrick>();
        input.SetAxis("Move Horizontal", -1);
        Step(2);
        input.Press("Flip");
        Step(2);
        input.SetAxis("Move Horizontal", 0);
        SendAnim(RiderAnimator, "TrickDone");
    }

    [Fact]
    public void CareerRoundFromStartToResults()
    {
        StartRound(GameManager.GameMode.Career, LoadingScreen.ScreenToLoad.GoalCamScreen);
        // Pre-cams fly over the six goals not yet done: the first ends on its animation event, the rest on confirm.
        Assert.True(Shown<GoalCamScreen>());
        Assert.Equal("Harbor", Screen<GoalCamScreen>().levelTitleDisplay.text);
        Goal[] goals = gm.gc.activeGoals.ToArray();
        Assert.Equal(6, goals.Length);
        SendAnim(goals[0].cam, "OnAnimOver");
        for (int i = 1; i < goals.Length; i++)
        {
            Assert.True(goals[i].cam.isPlaying);
            Press("UIConfirm");
        }
        Step();
        Assert.False(Shown<GoalCamScreen>());
        Assert.True(Shown<GameScreen>());

        // The rider's model on the Player prefab at the spawn, the timer, the playlist, the Gameplay map.
        Assert.Equal(GameObject.Find("Restart_Start").transform.position, gm.playerGO.transform.position);
        Assert.Same(gm.playerGO.transform, gm.charModel.transform.parent);
        Assert.True(gm.player.controllers.maps.IsMapEnabled("Gameplay"));
        Step(30);
        Assert.Contains(MusicManager.GetPlaybackSource().clip, gm.music.playlist.Select(t => t.audio));
        GameScreen hud = Screen<GameScreen>();
        Assert.Equal("02:00", hud.timer.text);

        // Time runs out in the air with a combo going: overtime, which ends when the combo lands.
        Run(119.2f);
        Assert.Equal("00:01", hud.timer.text);
        Run(0.5f);
        JumpAndKickflip();
        Assert.Equal("Kickflip", hud.comboUI.txt.text);
        gm.sc.score = 9950;
        while (gm.mc.movState == MovementController.MoveStates.Airborne && gm.gameTimer > 0) Step();
        Step(2);
        Assert.True(gm.overtime);
        Assert.True(hud.overtimeDisplay.activeSelf);
        Assert.Equal(GameManager.GameState.Playing, gm.gameState);
        Run(3);
        Assert.False(gm.overtime);
        Assert.Equal(GameManager.GameState.Paused, gm.gameState);

        // The landing passed the high score goal: its complete cam, then the results.
        Assert.True(Shown<GoalCamScreen>());
        Assert.Equal(goals[0].description, Screen<GoalCamScreen>().goalTitleDisplay.txt.text);
        Press("UIConfirm");
        Step();
        Assert.True(Shown<GameEndScreen>());
        GameEndScreen end = Screen<GameEndScreen>();
        string score = gm.sc.score.ToString("#,#");
        Assert.True(gm.sc.score > 10000);
        Assert.Equal(score, hud.scoreDisplay.text);
        Assert.Equal(score, end.transform.Find("Score").GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal(score, end.transform.Find("BestScore").GetComponent<TMPro.TMP_Text>().text);
        Assert.StartsWith("<color=#777777FF><s>" + goals[0].description, end.transform.Find("Goals/Goal1").GetComponent<TMPro.TMP_Text>().text);
        Assert.StartsWith("<color=#000000FF>" + goals[1].description, end.transform.Find("Goals/Goal2").GetComponent<TMPro.TMP_Text>().text);
        NoErrors();

        // The save was written at the round's end: the file read back has the goal.
        gm.saver.Load(gm.saver.CurrentGameData.fileName);
        Assert.True(gm.saver.IsGoalCompleted(gm.selectedLevel.Goals[0], "water"));
    }

    [Fact]
    public void RoundStartsAtASpawnPointOfAnotherName()
    {
        StartRound(GameManager.GameMode.Career, LoadingScreen.ScreenToLoad.GoalCamScreen);
        GameObject spawn = GameObject.Find("Restart_Start");
        spawn.name = "Spawn";
        for (int i = 0; i < 8 && !Shown<GameScreen>(); i++) Press("UIConfirm");
        Assert.NotNull(gm.playerGO);
        Assert.Equal(spawn.transform.position, gm.playerGO.transform.position);
        NoErrors();
    }

    [Fact]
    public void FreeRoundHasNoGoalsAndEndRunEndsIt()
    {
        StartRound(GameManager.GameMode.Free, LoadingScreen.ScreenToLoad.GameScreen);
        Assert.True(Shown<GameScreen>());
        Assert.Empty(gm.gc.activeGoals);
        Assert.False(Screen<GameScreen>().timer.enabled);

        // End Run from the pause phone: straight to the results, no goals.
        Press("Pause");
        Assert.True(Screen<PhonePauseScreen>().transform.Find("Buttons/EndRun").gameObject.activeSelf);
        Click<PhonePauseScreen>("EndRun");
        Assert.False(Shown<PhonePauseScreen>());
        Assert.True(Shown<GameEndScreen>());
        Assert.False(Screen<GameEndScreen>().transform.Find("GoalsLabel").gameObject.activeSelf);
        Assert.False(gm.mc.movementEnabled);
        NoErrors();
    }

    [Fact]
    public void PauseAndResume()
    {
        StartRound(GameManager.GameMode.Career, LoadingScreen.ScreenToLoad.GameScreen);
        Step(30);
        GameScreen hud = Screen<GameScreen>();
        CanvasGroup score = hud.transform.Find("Score").GetComponent<CanvasGroup>();
        Press("Pause");
        Assert.True(Shown<PhonePauseScreen>());
        Assert.True(Shown<GameScreen>());
        Assert.Equal(0, score.alpha);
        Assert.Equal(0, RiderAnimator.speed);
        Assert.False(gm.player.controllers.maps.IsMapEnabled("Gameplay"));
        float timer = gm.gameTimer;
        Run(2);
        Assert.Equal(timer, gm.gameTimer);

        // Resume is the first button: confirm on it puts all back.
        Press("UIConfirm");
        Assert.False(Shown<PhonePauseScreen>());
        Assert.Equal(GameManager.GameState.Playing, gm.gameState);
        Assert.Equal(1, score.alpha);
        Assert.Equal(1, RiderAnimator.speed);
        Assert.True(gm.player.controllers.maps.IsMapEnabled("Gameplay"));
        Run(1);
        Assert.True(gm.gameTimer < timer);
        NoErrors();
    }

    [Fact]
    public void RestartLeavesTheBailCountAlone()
    {
        StartRound(GameManager.GameMode.Career, LoadingScreen.ScreenToLoad.GameScreen);
        int bailed = 0;
        System.Action onBail = () => bailed++;
        ComboController.onComboBailed += onBail;
        try
        {
            // Retry from the pause phone, in the air mid-combo: back at the spawn with a full timer.
            Run(5);
            JumpAndKickflip();
            gm.playerGO.transform.position = new Vector3(4, 1, 9);
            Press("Pause");
            Click<PhonePauseScreen>("Retry");
            Assert.Equal(GameObject.Find("Restart_Start").transform.position, gm.playerGO.transform.position);
            Assert.False(Shown<PhonePauseScreen>());
            Assert.Equal(GameManager.GameState.Playing, gm.gameState);
            Assert.Equal(gm.careerTime, gm.gameTimer, 1);
            Assert.False(gm.combo.comboing);
            Assert.Equal(0, gm.saver.CurrentGameData.numBails);
            Assert.Equal(0, bailed);

            // Retry from the results: the screens above the HUD go, the round starts again.
            gm.EndGame(false);
            Step(2);
            Assert.True(Shown<GameEndScreen>());
            Click<GameEndScreen>("Retry");
            Assert.False(Shown<GameEndScreen>());
            Assert.True(Shown<GameScreen>());
            Assert.Equal(GameManager.GameState.Playing, gm.gameState);
            Assert.Equal(0, gm.saver.CurrentGameData.numBails);
            Assert.Equal(0, bailed);
            NoErrors();
        }
        finally
        {
            ComboController.onComboBailed -= onBail;
        }
    }

    [Fact]
    public void BackToTheMenusRebuildsTheStack()
    {
        // Results → level select: main-menu loaded, the player gone, the menus below it to walk back through.
        StartRound(GameManager.GameMode.Career, LoadingScreen.ScreenToLoad.GameScreen);
        GameObject firstPlayer = gm.playerGO;
        gm.EndGame(false);
        Step(2);
        Click<GameEndScreen>("LevelSelect");
        Run(1);
        Assert.True(firstPlayer == null);
        Assert.Equal("main-menu", SceneManager.GetActiveScene().name);
        Assert.True(Shown<LevelSelectScreen>());
        Press("UICancel");
        Assert.True(Shown<RiderSelectScreen>());
        Press("UICancel");
        Assert.True(Shown<ModeSelectScreen>());
        Press("UICancel");
        Assert.True(Shown<MainMenuScreen>());

        // A new round builds a fresh player; back to the rider select from it.
        ScreenManager.Instance.Push<LoadingScreen>().LoadAsync(gm.selectedLevel.Scene, LoadingScreen.ScreenToLoad.GameScreen);
        Run(1);
        Assert.True(Shown<GameScreen>());
        Assert.True(gm.playerGO != null);
        Assert.NotSame(firstPlayer, gm.playerGO);
        gm.ReturnToRiderSelect();
        Run(1);
        Assert.True(Shown<RiderSelectScreen>());
        Press("UICancel");
        Assert.True(Shown<ModeSelectScreen>());

        // Results → main menu: the main menu alone, with its music.
        ScreenManager.Instance.Push<LoadingScreen>().LoadAsync(gm.selectedLevel.Scene, LoadingScreen.ScreenToLoad.GameScreen);
        Run(1);
        gm.EndGame(false);
        Step(2);
        Click<GameEndScreen>("MainMenu");
        Run(1);
        Assert.True(gm.playerGO == null);
        Assert.True(Shown<MainMenuScreen>());
        Assert.Equal("MenuMusic", MusicManager.GetPlaybackSource().clip.name);
        NoErrors();
    }

    [Fact]
    public void HeatMeterShowsHeatPotentialAndFire()
    {
        StartRound(GameManager.GameMode.Career, LoadingScreen.ScreenToLoad.GameScreen);
        GameScreen hud = Screen<GameScreen>();
        SpecialController special = gm.special;

        // A trick in the air fills the potential over the still empty heat.
        JumpAndKickflip();
        Assert.True(hud.heatPotential.fillAmount > 0 && hud.heatPotential.fillAmount == special.normalizedPotential);
        Assert.Equal(0, hud.heatBar.fillAmount);
        Color cold = hud.heatBar.color;

        // A combo past the max lands: the rider is on fire, the bar full in the fire colour.
        special.AddHeat(3200);
        while (gm.combo.comboing) Step();
        Step();
        Assert.True(special.OnFire);
        Assert.Equal(special.normalizedHeat, hud.heatBar.fillAmount, 2);
        Assert.Equal(special.heatGradient.Evaluate(1), hud.heatBar.color);
        Assert.NotEqual(cold, hud.heatBar.color);
        NoErrors();
    }
}
