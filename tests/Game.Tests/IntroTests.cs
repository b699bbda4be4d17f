/*
 * Walks the boot screens from the brought-by screen through insert-disc, BIOS, the logo intro and
 * the intro video to the main menu. Each step is driven by sending a screen the animation event
 * name it reacts to, or by simulated input. The first assertion of the first test shows the
 * brought-by screen is already up when a test begins. The tests cover both the full event-driven
 * path and the skips: cancel with start, confirm on the channels, any button on the video, and the
 * logo's own PushMenu event.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class IntroTests : World
{
    [Fact]
    public void BootPushesTheIntroAndCancelWithStartSkipsToTheMainMenu()
    {
        Assert.True(Shown<BroughtByScreen>());
        SendAnim(Screen<BroughtByScreen>(), "OnAnimOver");
        Assert.True(Shown<InsertDiscScreen>());
        // Cancel and start are both held before any frame runs, so this combination skips the
        // disc, BIOS and video screens and reaches the main menu within two steps.
        input.SetButton("UICancel", true);
        input.SetButton("UIStart", true);
        Step(2);
        Assert.True(Shown<MainMenuScreen>());
    }

    [Fact]
    public void IntroRunsByItsAnimationEventsAndConfirmToTheMainMenu()
    {
        BroughtByScreen broughtBy = Screen<BroughtByScreen>();
        AudioSource beep = broughtBy.transform.Find("offAirBeep").GetComponent<AudioSource>();
        // OnStartOffAir starts the offAirBeep source and OnEndOffAir stops it, so isPlaying flips
        // between the two events.
        SendAnim(broughtBy, "OnStartOffAir");
        Assert.True(beep.isPlaying);
        SendAnim(broughtBy, "OnEndOffAir");
        Assert.False(beep.isPlaying);
        SendAnim(broughtBy, "OnAnimOver");

        InsertDiscScreen disc = Screen<InsertDiscScreen>();
        Assert.True(Shown<InsertDiscScreen>() && !Shown<BroughtByScreen>());
        Press("UIConfirm");
        // Confirm only sets the animator's insert flag. The screen change waits for the
        // DiscInserted event, and after that event the flag is false again.
        Assert.True(disc.GetComponent<Animator>().GetBool("insert"));
        SendAnim(disc, "DiscInserted");
        Assert.True(Shown<BiosScreen>() && !Shown<InsertDiscScreen>());
        Assert.False(disc.GetComponent<Animator>().GetBool("insert"));

        // The BIOS animation's events: the sound, the volume bars, then the logo screen.
        Transform bios = Screen<BiosScreen>().transform;
        SendAnim(bios.Find("BiosAnim"), "PlayBiosAudio");
        SendAnim(bios.Find("BiosAnim"), "DoVolumeRoutine");
        TMP_Text bars = bios.Find("Volume/volumeIndicator").GetComponent<TMP_Text>();
        // Five bars show right after DoVolumeRoutine. After 5 s there are eleven, the source's
        // volume is 0.5 and the indicator text is disabled.
        Assert.Equal("[ |||||", bars.text);
        Run(5f);
        Assert.Equal("[ |||||||||||", bars.text);
        Assert.Equal(0.5f, bios.Find("Volume").GetComponent<AudioSource>().volume);
        Assert.False(bars.enabled);
        SendAnim(bios.Find("BiosAnim"), "PushIntroScreen");
        Assert.True(Shown<IntroScreen>());

        IntroScreen intro = Screen<IntroScreen>();
        SendAnim(intro, "ShowLogo");
        ElnozaLogoAnimController logo = Object.FindObjectOfType<ElnozaLogoAnimController>();
        Assert.True(logo.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("elnoza-logo-anim"));
        SendAnim(intro, "LogoDone");
        // Unity's overloaded == reports a destroyed object as null, so this checks the logo was
        // destroyed by LogoDone.
        Assert.True(logo == null);
        Assert.True(Shown<IntroVideoScreen>() && !Shown<BiosScreen>());

        // The video plays to its end (its clip is 1 s), then the main menu comes.
        Run(0.5f);
        Assert.True(Shown<IntroVideoScreen>());
        Run(0.6f);
        Assert.True(Shown<MainMenuScreen>() && !Shown<IntroVideoScreen>());
        NoErrors();
    }

    [Fact]
    public void ConfirmSkipsChannelsAnyButtonEndsTheVideoAndTheLogoCanPushTheMenu()
    {
        // Each confirm jumps the channel animation to the next channel's start.
        Animator channels = Screen<BroughtByScreen>().GetComponent<Animator>();
        Press("UIConfirm");
        // Each confirm lands in a band of normalizedTime. After the fourth confirm the time sits
        // near 1, the end of the animation.
        float t = channels.GetCurrentAnimatorStateInfo(0).normalizedTime;
        Assert.InRange(t, 0.1773f, 0.25f);
        Press("UIConfirm");
        Assert.InRange(channels.GetCurrentAnimatorStateInfo(0).normalizedTime, 0.3563f, 0.42f);
        Press("UIConfirm");
        Press("UIConfirm");
        Assert.InRange(channels.GetCurrentAnimatorStateInfo(0).normalizedTime, 0.994f, 1.06f);

        ScreenManager.Instance.Push<IntroVideoScreen>();
        Step();
        Press("Jump");
        Assert.True(Shown<MainMenuScreen>() && !Shown<IntroVideoScreen>());

        ScreenManager.Instance.Push<IntroScreen>();
        SendAnim(Screen<IntroScreen>(), "ShowLogo");
        // PushMenu goes to the logo controller, not the intro screen, and still replaces the intro
        // with the main menu.
        SendAnim(Object.FindObjectOfType<ElnozaLogoAnimController>(), "PushMenu");
        Assert.True(Shown<MainMenuScreen>() && !Shown<IntroScreen>());
        NoErrors();
    }
}
