/*
 * Drives the option pages as a player would, by selecting controls and pressing or tilting inputs.
 * Each test checks the live effect: mixer decibels, shader globals, camera components, LUT values
 * and display mode. Most tests then call Restart and check what is read back from the saved prefs.
 * The Get and On helpers look up a component or the active flag at a slash path under a screen.
 * Click selects a control and then confirms it, and PauseOptionsInARound opens the pause phone's
 * options page in a free round, so those pause tests all start from a running round.
 */
using System.Linq;
using System.Reflection;
using Rewired;
using Rewired.UI.ControlMapper;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The settings pages through the scene's buttons and sliders (Boot/Options.json); each checks what a new
// start reads back from the prefs file.
public class OptionsTests : World
{
    /// <summary>
    /// Transform.Find returns null for a path that is not there, so a wrong path ends in a
    /// NullReferenceException instead of a failed assert.
    /// </summary>
    private static T Get<T>(Component screen, string path) where T : Component
    {
        return screen.transform.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// Uses activeSelf, the object's own flag, so a child counts as on even when a parent is
    /// inactive.
    /// </summary>
    private static bool On(Component screen, string path)
    {
        return screen.transform.Find(path).gameObject.activeSelf;
    }

    // Selects the Selectable at path under the screen and clicks it with UIConfirm.
    private void Click(Component screen, string path)
    {
        // Selecting first makes UIConfirm act on this control rather than on whatever the event
        // system had selected.
        Get<Selectable>(screen, path).Select();
        Press("UIConfirm");
    }

    // A free round, then the pause phone's options page.
    private PauseOptionsScreen PauseOptionsInARound()
    {
        StartRound(GameManager.GameMode.Free);
        Press("Pause");
        // The options button handler is called directly, and one Step runs before the options
        // screen is read.
        Screen<PhonePauseScreen>().OnOptionsButton();
        Step();
        return Screen<PauseOptionsScreen>();
    }

    [Fact]
    public void AudioOptions()
    {
        ScreenManager.Instance.Push<MainOptionsScreen>();
        Click(Screen<MainOptionsScreen>(), "Items/Sound");
        AudioOptionsScreen audio = Screen<AudioOptionsScreen>();
        Slider sfx = Get<Slider>(audio, "Items/SFX");
        Assert.Equal(1f, sfx.value);
        // Left twice on the selected slider: 0.8, i.e. 20·log10(0.8) dB on the mixer.
        Tilt("UIHorizontal", -1);
        // Two left tilts step the slider 1 → 0.9 → 0.8.
        Tilt("UIHorizontal", -1);
        Assert.Equal(0.8f, sfx.value, 3);
        Assert.Equal(-1.94f, gm.sfx.GetSFXVolume(), 2);
        Get<Slider>(audio, "Items/Music").value = 0.5f;
        // 20·log10(0.5) ≈ −6.02 dB.
        Assert.Equal(-6.02f, gm.sfx.GetMusicVolume(), 2);
        Press("UICancel");
        Assert.True(Shown<MainOptionsScreen>());
        NoErrors();

        Restart();
        Assert.Equal(-1.94f, gm.sfx.GetSFXVolume(), 2);
        Assert.Equal(-6.02f, gm.sfx.GetMusicVolume(), 2);
        // The reopened page shows the slider at the 0.5 that was saved, not the default of 1.
        Assert.Equal(0.5f, Get<Slider>(ScreenManager.Instance.Push<AudioOptionsScreen>(), "Items/Music").value, 3);
        NoErrors();
    }

    [Fact]
    public void PauseSoundOptionsMusicAtTheBottomMutesTheTrackLine()
    {
        Click(PauseOptionsInARound(), "Items/Audio");
        GameObject trackLine = Field<GameObject>(Screen<PhonePauseScreen>(), "musicDisplay");
        Slider music = Get<Slider>(Screen<PauseSoundOptionsScreen>(), "Items/Music");
        music.value = 0.01f;
        // A slider value of 0.01 already counts as muted.
        Assert.True(gm.sfx.musicMuted);
        music.value = 0f;
        // 20·log10(0) would be negative infinity, so a value of 0 reads back as −80 dB.
        Assert.Equal(-80f, gm.sfx.GetMusicVolume());
        Click(Screen<PauseSoundOptionsScreen>(), "Items/Return");
        Press("UICancel");
        Assert.True(Shown<PhonePauseScreen>());
        // With music muted, the pause phone's track line is hidden after returning to it.
        Assert.False(trackLine.activeSelf);
        NoErrors();

        Restart();
        Assert.True(gm.sfx.musicMuted);
        NoErrors();
    }

    [Fact]
    public void FidelitySelect()
    {
        ScreenManager.Instance.Push<MainOptionsScreen>();
        Click(Screen<MainOptionsScreen>(), "Items/Fidelity");
        FidelitySelectScreen screen = Screen<FidelitySelectScreen>();
        TMP_Text preset = Get<TMP_Text>(screen, "Rows/Preset/Value");
        // A new start shows the Classic preset with the custom rows hidden.
        Assert.StartsWith("<   classic   >", preset.text);
        Assert.False(On(screen, "Rows/Resolution"));

        // Right on the preset row: Remastered (Emulator, Perspective, Modern, no snapping, no dithering).
        Tilt("UIHorizontal", 1);
        Assert.Contains("<   remastered   >", preset.text);
        Camera cam3D = ScreenManager.Instance.cam3D;
        Assert.Equal("emu-16x9", cam3D.targetTexture.name);
        // The 3D and UI cameras render into the same target texture.
        Assert.Same(cam3D.targetTexture, ScreenManager.Instance.camUI.targetTexture);
        Assert.Equal(0, Shader.GetGlobalInt("_IsAffine"));
        Assert.Equal(0, Shader.GetGlobalInt("_IsVertexSnapping"));
        Assert.False(cam3D.GetComponent<cPrecision>().enabled);
        Assert.False(cam3D.GetComponent<PostProcess>().enabled);

        // Custom shows the rows, which step one option each.
        Tilt("UIHorizontal", 1);
        // A second right tilt moves the preset to Custom, which shows the individual rows.
        Assert.True(On(screen, "Rows/Resolution"));
        Get<Selectable>(screen, "Rows/Resolution").Select();
        Tilt("UIHorizontal", -1);
        Assert.Equal("<   authentic   >", Get<TMP_Text>(screen, "Rows/Resolution/Value").text);
        Get<Selectable>(screen, "Rows/Vertex").Select();
        Tilt("UIHorizontal", 1);
        // One right tilt on the vertex row leaves snapping at 0.
        Assert.Equal(0, Shader.GetGlobalInt("_IsVertexSnapping"));
        Press("UICancel");
        Assert.True(Shown<MainOptionsScreen>());
        NoErrors();

        Restart();
        // The Authentic resolution chosen on the custom row survives a restart, including its
        // authentic-16x9 texture.
        Assert.Equal(GraphicsController.Fidelity.Authentic, gm.graphics.fidelity);
        Assert.Equal("authentic-16x9", ScreenManager.Instance.cam3D.targetTexture.name);
        Assert.Equal(0, Shader.GetGlobalInt("_IsVertexSnapping"));
        NoErrors();
    }

    [Fact]
    public void PauseGraphicsOptions()
    {
        Click(PauseOptionsInARound(), "Items/Graphics");
        PauseGraphicsOptionsScreen screen = Screen<PauseGraphicsOptionsScreen>();
        Camera cam3D = ScreenManager.Instance.cam3D;
        Assert.True(On(screen, "Items/Mode/Console"));
        // Each click toggles one option and swaps which child, such as Console or Emulator, is
        // active under the row.
        Click(screen, "Items/Mode");
        Assert.Equal(GraphicsController.Fidelity.Emulator, gm.graphics.fidelity);
        Assert.True(On(screen, "Items/Mode/Emulator") && !On(screen, "Items/Mode/Console"));
        Click(screen, "Items/Mapping");
        Assert.Equal(0, Shader.GetGlobalInt("_IsAffine"));
        Assert.True(On(screen, "Items/Mapping/Perspective"));
        Click(screen, "Items/Snapping");
        Assert.True(On(screen, "Items/Snapping/Off"));
        Click(screen, "Items/Dither");
        Assert.False(cam3D.GetComponent<PostProcess>().enabled);
        Click(screen, "Items/Colour");
        Assert.False(cam3D.GetComponent<cPrecision>().enabled);

        // -10..10 on the page, the fraction on the LUT; screen size scales the game image.
        DigitalRuby.SimpleLUT.SimpleLUT lut = Field<DigitalRuby.SimpleLUT.SimpleLUT>(gm.graphics, "lut");
        Get<Slider>(screen, "Items/Brightness").value = 5;
        Get<Slider>(screen, "Items/Contrast").value = -2;
        Get<Slider>(screen, "Items/Saturation").value = 4;
        Get<Slider>(screen, "Items/ScreenSize").value = 0.75f;
        // The page's −10..10 values are divided by ten: 5 → 0.5, −2 → −0.2 and 4 → 0.4.
        Assert.Equal(new[] { 0.5f, -0.2f, 0.4f }, new[] { lut.Brightness, lut.Contrast, lut.Saturation });
        Assert.Equal(0.75f, Field<RectTransform>(ScreenManager.Instance, "screenRect").localScale.x);

        // Defaults: the Classic options again; the colour sliders keep their values.
        Click(screen, "Items/Defaults");
        Assert.Equal(1, Shader.GetGlobalInt("_IsAffine"));
        Assert.True(On(screen, "Items/Mode/Console") && On(screen, "Items/Snapping/On"));
        Assert.True(cam3D.GetComponent<PostProcess>().enabled);
        Click(screen, "Items/Mode");
        Press("UICancel");
        Assert.True(Shown<PauseOptionsScreen>());
        NoErrors();

        Restart();
        Assert.Equal(GraphicsController.Fidelity.Emulator, gm.graphics.fidelity);
        Assert.Equal(GraphicsController.TextureMapping.Affine, gm.graphics.mapping);
        // Saturation keeps 0.4 through both Defaults and the restart.
        Assert.Equal(0.4f, Field<DigitalRuby.SimpleLUT.SimpleLUT>(gm.graphics, "lut").Saturation);
        Assert.Equal(0.75f, Field<RectTransform>(ScreenManager.Instance, "screenRect").localScale.x);
        NoErrors();
    }

    [Fact]
    public void DisplayOptions()
    {
        ScreenManager.Instance.Push<MainOptionsScreen>();
        Click(Screen<MainOptionsScreen>(), "Items/Display");
        DisplayOptionsScreen screen = Screen<DisplayOptionsScreen>();
        TMP_Dropdown resolution = Get<TMP_Dropdown>(screen, "Items/Resolution");
        TMP_Dropdown mode = Get<TMP_Dropdown>(screen, "Items/FullScreen");
        // Screen.resolutions, one entry per size (1920 x 1080 at 60 and 144 Hz is one).
        Assert.Equal(new[] { "1280 x 720", "1600 x 900", "1920 x 1080" }, resolution.options.Select(o => o.text));
        Assert.Equal(2, resolution.value);
        Assert.Equal("FullScreenWindow", mode.options[mode.value].text);

        // The dropdowns worked as a player does: confirm opens the list, up and down move in it, confirm takes the
        // option; with the list closed, down moves to the next dropdown.
        Press("UIConfirm");
        Tilt("UIVertical", 1);
        Tilt("UIVertical", 1);
        Press("UIConfirm");
        Tilt("UIVertical", -1);
        Press("UIConfirm");
        Tilt("UIVertical", -1);
        Press("UIConfirm");
        Assert.Equal("1280 x 720", resolution.options[resolution.value].text);
        Assert.Equal(2, mode.value);
        TMP_Dropdown rate = Get<TMP_Dropdown>(screen, "Items/RefreshRate");
        Assert.Equal(new[] { "60Hz", "144Hz" }, rate.options.Select(o => o.text));
        Click(screen, "Items/RefreshRate");
        // One step down in the rate list moves from 60Hz to 144Hz.
        Tilt("UIVertical", -1);
        Press("UIConfirm");
        Assert.Equal("144Hz", rate.options[rate.value].text);

        // Apply with no answer: the popup counts down and reverts after 10 s, refresh rate too.
        Click(screen, "Items/Apply");
        Assert.Equal(1280, UnityEngine.Screen.width);
        Assert.Equal(FullScreenMode.Windowed, UnityEngine.Screen.fullScreenMode);
        Assert.Equal(144, UnityEngine.Screen.currentResolution.refreshRate);
        Text countdown = Screen<ResolutionChangedPopup>().descriptionLabel;
        // The popup starts at 10 and shows 5 after Run(5).
        Assert.Equal("Reverting in 10 seconds", countdown.text);
        Run(5);
        Assert.Equal("Reverting in 5 seconds", countdown.text);
        // At 10.1 s the size, mode and rate are back to 1920, FullScreenWindow and 60, and the
        // resolution dropdown is back at 2.
        Run(5.1f);
        Assert.True(Shown<DisplayOptionsScreen>());
        Assert.Equal(1920, UnityEngine.Screen.width);
        Assert.Equal(FullScreenMode.FullScreenWindow, UnityEngine.Screen.fullScreenMode);
        Assert.Equal(60, UnityEngine.Screen.currentResolution.refreshRate);
        Assert.Equal(2, resolution.value);

        // Apply and "Looks Good": the new size stays.
        Press("UIConfirm");
        Tilt("UIVertical", 1);
        Press("UIConfirm");
        Click(screen, "Items/Apply");
        Run(2);
        Press("UIConfirm");
        Assert.False(Shown<ResolutionChangedPopup>());
        Run(10);
        Assert.Equal(1600, UnityEngine.Screen.width);
        NoErrors();
    }

    [Fact]
    public void HudToggles()
    {
        Click(PauseOptionsInARound(), "Items/Interface");
        PauseUIOptionsScreen screen = Screen<PauseUIOptionsScreen>();
        // Three parallel arrays share the index i: the page row, the public GameManager bool and
        // the GameScreen CanvasGroup. The loops assume eight entries, so all three must keep the
        // same order and length.
        string[] rows = { "Direction", "Score", "ComboScore", "ComboTricks", "HeatMeter", "BailMessage", "GrindBalance", "CoastBalance" };
        string[] flags = { "showDirectionInputs", "showScoreDisplay", "showComboScore", "showComboTricks", "showHeatMeter", "showBailMessage", "showGrindBalance", "showCoastBalance" };
        string[] parts = { "directionBufferDisplay", "mainScoreDisplay", "comboScoreDisplay", "comboTricksDisplay", "heatMeterDisplay", "bailMessageDisplay", "grindBalanceDisplay", "coastBalanceDisplay" };
        // GetField with no binding flags finds only public fields, so each flag name must be a
        // public field on GameManager.
        bool[] before = flags.Select(f => (bool)typeof(GameManager).GetField(f).GetValue(gm)).ToArray();
        for (int i = 0; i < 8; i++)
        {
            Assert.Equal(before[i], On(screen, "Items/" + rows[i] + "/On"));
            Click(screen, "Items/" + rows[i]);
            Assert.Equal(!before[i], (bool)typeof(GameManager).GetField(flags[i]).GetValue(gm));
            Assert.Equal(!before[i], On(screen, "Items/" + rows[i] + "/On"));
            Assert.Equal(before[i], On(screen, "Items/" + rows[i] + "/Off"));
        }
        // Back in the round, the HUD parts follow the flags.
        Press("UICancel");
        Press("UICancel");
        Screen<PhonePauseScreen>().OnResumeButton();
        Step();
        // After the toggles, a part whose flag was on before is hidden (alpha 0), and a part whose
        // flag was off is shown (alpha 1).
        for (int i = 0; i < 8; i++) Assert.Equal(before[i] ? 0 : 1, Field<CanvasGroup>(Screen<GameScreen>(), parts[i]).alpha);
        NoErrors();

        Restart();
        // Every flag reads back inverted after a restart.
        for (int i = 0; i < 8; i++) Assert.Equal(!before[i], (bool)typeof(GameManager).GetField(flags[i]).GetValue(gm));
        NoErrors();
    }

    [Fact]
    public void VibrationAndTipsToggles()
    {
        // The joystick is made the active controller before the pause page opens.
        input.controllers.SetActiveController(ControllerType.Joystick);
        PauseOptionsScreen screen = PauseOptionsInARound();
        Assert.True(gm.vibeOn && On(screen, "Items/Vibration/On"));
        int pulses = input.vibrationCount;
        Click(screen, "Items/Vibration");
        Assert.False(gm.vibeOn);
        Assert.True(On(screen, "Items/Vibration/Off"));
        // Turning vibration off sends no pulse.
        Assert.Equal(pulses, input.vibrationCount);
        // Turned on again: one test pulse of 0.5 s.
        Click(screen, "Items/Vibration");
        Assert.Equal(pulses + 1, input.vibrationCount);
        Assert.Equal(0.5f, input.lastVibrationDuration);
        // A third click leaves vibration off, and Restart reads back that value.
        Click(screen, "Items/Vibration");

        bool tips = gm.showTips;
        Click(screen, "Items/Tips");
        Assert.Equal(!tips, gm.showTips);
        Assert.Equal(!tips, On(screen, "Items/Tips/On"));
        NoErrors();

        Restart();
        Assert.False(gm.vibeOn);
        Assert.Equal(!tips, gm.showTips);
        NoErrors();
    }

    [Fact]
    public void ControlMapping()
    {
        // The mapper is found before any screen is pushed, so the same object is checked from both
        // menus.
        ControlMapper mapper = Object.FindObjectOfType<ControlMapper>();
        ScreenManager.Instance.Push<MainOptionsScreen>();
        Click(Screen<MainOptionsScreen>(), "Items/Controls");
        Click(Screen<ControlOptionsScreen>(), "Items/Remap");
        Assert.True(Shown<ControlMappingScreen>());
        Assert.True(mapper.isOpen);
        // UIStart closes the mapper and returns to the controls screen.
        Press("UIStart");
        Assert.False(mapper.isOpen);
        Assert.True(Shown<ControlOptionsScreen>());

        // From the pause phone; closing the mapper itself pops the screen too.
        Click(PauseOptionsInARound(), "Items/Controls");
        Click(Screen<PauseControlsScreen>(), "Items/Remap");
        Assert.True(mapper.isOpen);
        // Closing the mapper directly, with no input, pops its screen after one step.
        mapper.Close(true);
        Step();
        Assert.True(Shown<PauseControlsScreen>());
        Assert.False(Shown<ControlMappingScreen>());
        NoErrors();
    }
}
