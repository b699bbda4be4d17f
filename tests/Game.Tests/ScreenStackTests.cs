using System.IO;
using TMPro;
using Xunit;

// The screen stack (ScreenManager, UIScreen, StartScreen, the popups) through the real screens.
public class ScreenStackTests : World
{
    [Fact]
    public void PushChainAndBackWithUICancelOneScreenAtATime()
    {
        ToMainMenu();
        Press("UIConfirm");
        // StartScreen loaded the save (created here) and left the stack for mode select.
        Assert.True(File.Exists(Path.Combine(dataPath, "savedgames", "main.save")));
        Assert.True(Shown<ModeSelectScreen>());
        Assert.False(Shown<StartScreen>());
        Assert.False(Shown<MainMenuScreen>());
        Tilt("UIHorizontal", 1);
        Press("UIConfirm");
        Assert.True(Shown<RiderSelectScreen>());
        Assert.False(Shown<ModeSelectScreen>());

        TMP_Text progress = Screen<ModeSelectScreen>().transform.Find("Progress").GetComponent<TMP_Text>();
        progress.text = "";
        Press("UICancel");
        Assert.True(Shown<ModeSelectScreen>());
        Assert.False(Shown<RiderSelectScreen>());
        // OnReturn reached mode select: it refreshed its progress label.
        Assert.Equal("0% complete", progress.text);
        Press("UICancel");
        Assert.True(Shown<MainMenuScreen>());
        Assert.False(Shown<ModeSelectScreen>());
        NoErrors();
    }
}
