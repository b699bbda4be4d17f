using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Rewired;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh world for each test: an empty save folder, the stand-in engine reset and the boot objects built by
// the start (host/Program.cs), then frames run through the stand-in's loop.
public abstract class World : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    protected GameManager gm;
    protected Player input;

    protected World(bool boot = true)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        PlayerLoop.Reset();
        input = ReInput.players.GetPlayer(0);
        if (boot)
        {
            gm = Boot.Build();
            Step();
        }
    }

    public virtual void Dispose()
    {
        PlayerLoop.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    // A new start of the program on the same data folder: the prefs and the save are read again.
    protected void Restart()
    {
        PlayerLoop.Reset();
        gm = Boot.Build();
        Step();
    }

    protected static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++) PlayerLoop.Step();
    }

    protected static void Run(float seconds)
    {
        PlayerLoop.Run(seconds);
    }

    protected void Press(string action)
    {
        input.Press(action);
        Step(2);
    }

    protected static T Screen<T>() where T : UIScreen
    {
        return ScreenManager.Instance.GetScreenInstance<T>();
    }

    protected static bool Shown<T>() where T : UIScreen
    {
        T screen = Screen<T>();
        return screen != null && screen.gameObject.activeInHierarchy;
    }

    // Pushes a stick one way for a moment and lets it back (one menu step).
    protected void Tilt(string axis, float value)
    {
        input.SetAxis(axis, value);
        Step(2);
        input.SetAxis(axis, 0);
        Step();
    }

    // Skips the intro to the main menu as a player does: the disc screen, then UICancel with UIStart held.
    protected void ToMainMenu()
    {
        SendAnim(Screen<BroughtByScreen>(), "OnAnimOver");
        input.SetButton("UICancel", true);
        input.SetButton("UIStart", true);
        Step(2);
        input.SetButton("UICancel", false);
        input.SetButton("UIStart", false);
        Step();
    }

    // From the intro through Let's Ride (the save loaded) and Career to the rider select.
    protected void ToRiderSelect()
    {
        ToMainMenu();
        Press("UIConfirm");
        Tilt("UIHorizontal", 1);
        Press("UIConfirm");
    }

    // Starts a round as the level select does: the save loaded, a rider (Rider A) on Harbor in the given mode.
    protected void StartRound(GameManager.GameMode mode, LoadingScreen.ScreenToLoad next = LoadingScreen.ScreenToLoad.GameScreen, string rider = "Riders/RiderA")
    {
        gm.LoadGame();
        gm.SetGameMode(mode);
        gm.SetCharacter(Resources.Load<CharacterData>(rider));
        gm.selectedLevel = Resources.Load<Level>("Levels/Water");
        ScreenManager.Instance.Push<LoadingScreen>().LoadAsync(gm.selectedLevel.Scene, next, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        Run(2);
    }

    // A private field's value, as the scene file or the inspector would show it.
    protected static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    protected static void SendAnim(Component target, string animEvent)
    {
        target.gameObject.SendMessage(animEvent);
        Step();
    }

    protected static void NoErrors()
    {
        Assert.True(PlayerLoop.exceptions.Count == 0, string.Join("\n\n", PlayerLoop.exceptions.Select(e => e.ToString())));
    }
}
