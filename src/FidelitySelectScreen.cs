/*
 * A frontend menu screen lets the player cycle graphics presets and, under the custom preset,
 * change individual settings. On push it fetches the graphics controller from the game manager and
 * calls RefreshOptions, and every button handler changes one setting on that controller and then
 * calls RefreshOptions again to rewrite the labels and show or hide the advanced rows. Cancel only
 * pops the screen, without the ApplySettings and save calls. Confirm applies the settings, saves
 * player prefs and pops, pushing the mode select screen when not opened from options.
 */
using UnityEngine;
using System;
using TMPro;
using UnityEngine.Events;

public class FidelitySelectScreen : FrontendMenuScreen
{
    /// <summary>
    /// Value texts that RefreshOptions writes as "&lt;   value   &gt;"; every one besides
    /// optFidelity is visible only under the custom preset.
    /// </summary>
    [SerializeField] private TMP_Text optFidelity, optResolution, optTextures, optVertex, optColour, optDither;
    /// <summary>
    /// Label rows paired with the value texts above; HideAdvanced and ShowAdvanced switch each pair
    /// together.
    /// </summary>
    [SerializeField] private GraphicsOption lblResolution, lblTextures, lblVertex, lblColour, lblDither;
    /// <summary>
    /// Set in Initialize on push; RefreshOptions skips work while it is null, but the change
    /// handlers use it without that check, so they rely on OnPush having run first.
    /// </summary>
    private GraphicsController gfx;

    private Vector3 origPos;
    private Quaternion origRot;

    /// <summary>
    /// When true, confirming returns to the previous screen; when false, confirming replaces this
    /// screen with the mode select screen.
    /// </summary>
    public bool fromOptions = true;

    private GraphicsOption selectedOption;
    
    private bool axisInUse = false;
    
    protected override void Update()
    {
        base.Update();

        if (GameManager.Instance.player.GetButtonDown("UICancel"))
        {
            OnCancelSelection();
        }

        if (GameManager.Instance.player.GetButtonDown("UIConfirm"))
        {
            OnConfirmSelection();
        }
    }

    private void OnCancelSelection()
    {
        ScreenManager.Instance.Pop();
    }

    public void OnConfirmSelection()
    {
        // Settings are applied and player prefs saved before any navigation, so the next screen
        // sees the saved state.
        gfx.ApplySettings();
        GameManager.Instance.SavePlayerPrefs();

        if (fromOptions)
        {
            ScreenManager.Instance.Pop();
        }
        else
        {
            // Popping before pushing puts the mode select screen in this screen's place rather
            // than on top of it.
            ScreenManager.Instance.Pop();
            ScreenManager.Instance.Push<ModeSelectScreen>();
        }
    }

    public override void OnPush()
    {
        base.OnPush();
        // Runs after base.OnPush, which shows the menu background if it is hidden.
        Initialize();
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    void Initialize()
    {
        gfx = GameManager.Instance.graphics;
        RefreshOptions();
    }

    void RefreshOptions()
    {
        if (gfx == null) return;
        
        // The preset decides whether the advanced rows are visible and which name the arrows
        // surround; the three names keep their order. A value outside the three cases leaves both
        // visibility and the preset text unchanged.
        switch (gfx.preset)
        {
            case GraphicsController.Preset.Custom:
                ShowAdvanced();
                optFidelity.text = "        classic       remastered   <   custom   >";
                break;
            case GraphicsController.Preset.Remastered:
                HideAdvanced();
                optFidelity.text = "    classic   <   remastered   >   custom     ";
                break;
            case GraphicsController.Preset.Classic:
                HideAdvanced();
                optFidelity.text = "<   classic   >   remastered       custom     ";
                break;
            default:
                break;
        }
        
        // Advanced values are rewritten for every preset, even while hidden, so they are already
        // current when Custom shows them; each shows the enum member name in lower case.
        optResolution.text = "<   " + gfx.fidelity.ToString().ToLower() + "   >";
        optTextures.text = "<   " + gfx.mapping.ToString().ToLower() + "   >";

        // The setting is an int: only 1 reads "on", and any other value reads "off".
        string vertexSnappingText = gfx.vertexSnapping == 1 ? "on" : "off";
        optVertex.text = "<   " + vertexSnappingText + "   >";
        
        optColour.text = "<   " + gfx.colour.ToString().ToLower() + "   >";
        
        string ditheringText = gfx.dithering == 1 ? "on" : "off";
        optDither.text = "<   " + ditheringText + "   >";
    }

    /// <summary>
    /// Steps backward with wrap-around: Classic to Custom, Custom to Remastered, Remastered to
    /// Classic. The labels are refreshed even when no case matches.
    /// </summary>
    public void PrevFidelitySelection()
    {
        switch (gfx.preset)
        {
            case GraphicsController.Preset.Classic:
                gfx.SelectPreset(GraphicsController.Preset.Custom);
                break;
            case GraphicsController.Preset.Remastered:
                gfx.SelectPreset(GraphicsController.Preset.Classic);
                break;
            case GraphicsController.Preset.Custom:
                gfx.SelectPreset(GraphicsController.Preset.Remastered);
                break;
        }

        RefreshOptions();
    }

    /// <summary>
    /// Steps forward with wrap-around: Classic to Remastered, Remastered to Custom, Custom to
    /// Classic.
    /// </summary>
    public void NextFidelitySelection()
    {
        switch (gfx.preset)
        {
            case GraphicsController.Preset.Classic:
                gfx.SelectPreset(GraphicsController.Preset.Remastered);
                break;
            case GraphicsController.Preset.Remastered:
                gfx.SelectPreset(GraphicsController.Preset.Custom);
                break;
            case GraphicsController.Preset.Custom:
                gfx.SelectPreset(GraphicsController.Preset.Classic);
                break;
        }

        RefreshOptions();
    }

    /// <summary>
    /// The resolution buttons step the controller's fidelity setting.
    /// </summary>
    public void NextResolution()
    {
        gfx.NextFidelity();
        RefreshOptions();
    }

    public void PrevResolution()
    {
        gfx.PrevFidelity();
        RefreshOptions();
    }

    public void ToggleTextureMapping()
    {
        gfx.ToggleMapping();
        RefreshOptions();
    }

    public void ToggleVertexSnapping()
    {
        gfx.ToggleVertexSnapping();
        RefreshOptions();
    }

    public void ToggleDithering()
    {
        gfx.ToggleDither();
        RefreshOptions();
    }

    public void ToggleColourPrecision()
    {
        gfx.ToggleColourPrecision();
        RefreshOptions();
    }
    
    /// <summary>
    /// Value and label objects are switched together so no label is left without its value.
    /// </summary>
    void HideAdvanced()
    {
        optResolution.gameObject.SetActive(false);
        optTextures.gameObject.SetActive(false);
        optVertex.gameObject.SetActive(false);
        optColour.gameObject.SetActive(false);
        optDither.gameObject.SetActive(false);
        
        lblResolution.gameObject.SetActive(false);
        lblTextures.gameObject.SetActive(false);
        lblVertex.gameObject.SetActive(false);
        lblColour.gameObject.SetActive(false);
        lblDither.gameObject.SetActive(false);
    }

    void ShowAdvanced()
    {
        optResolution.gameObject.SetActive(true);
        optTextures.gameObject.SetActive(true);
        optVertex.gameObject.SetActive(true);
        optColour.gameObject.SetActive(true);
        optDither.gameObject.SetActive(true);
        
        lblResolution.gameObject.SetActive(true);
        lblTextures.gameObject.SetActive(true);
        lblVertex.gameObject.SetActive(true);
        lblColour.gameObject.SetActive(true);
        lblDither.gameObject.SetActive(true);
    }
}
