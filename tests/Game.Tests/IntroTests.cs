using Xunit;

public class IntroTests : World
{
    [Fact]
    public void BootPushesTheIntroAndCancelWithStartSkipsToTheMainMenu()
    {
        Assert.True(Shown<BroughtByScreen>());
        SendAnim(Screen<BroughtByScreen>(), "OnAnimOver");
        Assert.True(Shown<InsertDiscScreen>());
        input.SetButton("UICancel", true);
        input.SetButton("UIStart", true);
        Step(2);
        Assert.True(Shown<MainMenuScreen>());
    }
}
