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

    [Fact]
    public void PopFromUnderTheTopAndPopAllAbove()
    {
        ToRiderSelect();
        Press("UIConfirm");
        Assert.True(Shown<LevelSelectScreen>());
        ScreenManager.Instance.Pop<ModeSelectScreen>();
        ScreenManager.Instance.Pop<StartScreen>();
        Assert.True(Shown<LevelSelectScreen>());
        ScreenManager.Instance.PopAllAbove<RiderSelectScreen>(false);
        Assert.True(Shown<RiderSelectScreen>());
        Assert.False(Shown<LevelSelectScreen>());
        ScreenManager.Instance.PopAllAbove<RiderSelectScreen>(false);
        Assert.True(Shown<RiderSelectScreen>());
        // Mode select went from under the others: cancel goes straight to the main menu.
        Press("UICancel");
        Assert.True(Shown<MainMenuScreen>());
        Assert.False(Shown<ModeSelectScreen>());
        NoErrors();
    }

    [Fact]
    public void PopupButtonRunsItsCallbackAfterThePopupLeaves()
    {
        ToMainMenu();
        PhoneUI phone = ScreenManager.Instance.GetComponentInChildren<PhoneUI>(true);
        bool shownInCallback = true;
        ScreenManager.Instance.Push<GenericPopupOne>().Init("Save Data", "Save data not found", "okay", () => shownInCallback = Shown<GenericPopupOne>());
        Step();
        Assert.True(phone.phoneOpen);
        Press("UIConfirm");
        Assert.False(shownInCallback);
        Assert.False(phone.phoneOpen);

        string ran = null;
        ScreenManager.Instance.Push<GenericPopupTwo>().Init("Update", "Download it now?", "yes", "no", () => ran = "yes", () => ran = "no");
        Step();
        Tilt("UIVertical", -1);
        Press("UIConfirm");
        Assert.Equal("no", ran);
        Assert.False(Shown<GenericPopupTwo>());
        // The main menu under the popup has its buttons again: Let's Ride works.
        Press("UIConfirm");
        Assert.True(Shown<ModeSelectScreen>());
        NoErrors();
    }
}
