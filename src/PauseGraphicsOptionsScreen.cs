/*
 * Edits the GraphicsController's settings from the pause menu. On enable, saved prefs are
 * reloaded, the sliders are set from the controller and the on/off labels are refreshed. Each
 * toggle button flips or cycles one controller setting, redraws the labels from the controller and
 * then calls ApplySettings. Slider changes go straight to the controller, scaled by each slider's
 * maxValue except screen size. SavePlayerPrefs is called on leaving through return or cancel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseGraphicsOptionsScreen : PhoneUIScreen
{
    private enum Resolution
    {
        Console,
        Emulator,
        Authentic
    }

    private enum TextureMapping
    {
        Perspective,
        Affine
    }

    private enum ColourPrecision
    {
        Classic,
        Modern
    }

    /// <summary>
    /// Cached in Awake, which Unity runs before this object's first OnEnable, so OnEnable can rely
    /// on it.
    /// </summary>
    GraphicsController gfx;

    /// <summary>
    /// Each option is shown by activating one Text of its group and hiding the others.
    /// </summary>
    [SerializeField] Text emuText;
    [SerializeField] Text consoleText;
    [SerializeField] Text authenticText;
    [SerializeField] Text affineText;
    [SerializeField] Text perspectiveText;
    [SerializeField] Text snapOnText;
    [SerializeField] Text snapOffText;
    [SerializeField] Text ditherOnText;
    [SerializeField] Text ditherOffText;
    [SerializeField] Text colourClassicText;
    [SerializeField] Text colourModernText;

    [SerializeField] Slider brightSlider;
    [SerializeField] Slider contrastSlider;
    [SerializeField] Slider saturationSlider;
    [SerializeField] Slider screenSizeSlider;

    private Resolution resolution;
    private TextureMapping mapping;
    private ColourPrecision colour;
    private int vertexSnapping;
    private int dithering;

    //-------------------------------------------------------
    private void Awake()
    {
        gfx = GameManager.Instance.graphics;
    }

    //-------------------------------------------------------
    protected override void OnEnable()
    {
        base.OnEnable();
        // Prefs are loaded before anything is read, so the sliders and labels show stored values.
        gfx.LoadGFXPrefs();
        // The controller value is multiplied by maxValue here and divided by it in
        // OnBrightSliderChanged, so the two conversions round-trip. For example, 0.5 with a
        // maxValue of 10 shows as 5 and sends 0.5 back. Assigning Slider.value raises
        // onValueChanged when the value changes, so any bound listener runs here.
        brightSlider.value = GameManager.Instance.graphics.GetBrightness() * brightSlider.maxValue;
        contrastSlider.value = GameManager.Instance.graphics.GetContrast() * contrastSlider.maxValue;
        saturationSlider.value = GameManager.Instance.graphics.GetSaturation() * saturationSlider.maxValue;
        // Screen size is passed through without scaling, matching OnScreenSizeSliderChanged.
        screenSizeSlider.value = GameManager.Instance.graphics.GetScreenSize();
        UpdateUiFields();
    }

    //-------------------------------------------------------
    public override void OnPush()
    {
        base.OnPush();
        UpdateUiFields();
    }

    //-------------------------------------------------------
    protected override void Update() 
    {
        base.Update();
        if (GameManager.Instance.player.GetButtonDown("UICancel"))
        {
            OnReturnButton();
        }
    }

    //-------------------------------------------------------
    private void UpdateUiFields()
    {
        // Labels are driven from the controller's fields, not from this class's own fields. A
        // value that matches no case leaves that group's labels as they were.
        switch (gfx.mapping)
        {
            case GraphicsController.TextureMapping.Perspective:
                affineText.gameObject.SetActive(false);
                perspectiveText.gameObject.SetActive(true);
                break;
            case GraphicsController.TextureMapping.Affine:
                affineText.gameObject.SetActive(true);
                perspectiveText.gameObject.SetActive(false);
                break;
        }

        // Snapping is stored as an int, and only 0 and 1 change the labels.
        switch (gfx.vertexSnapping)
        {
            case 0:
                snapOffText.gameObject.SetActive(true);
                snapOnText.gameObject.SetActive(false);
                break;
            case 1:
                snapOffText.gameObject.SetActive(false);
                snapOnText.gameObject.SetActive(true);
                break;
        }
       

        switch(gfx.fidelity)
        {
            case GraphicsController.Fidelity.Console:
                consoleText.gameObject.SetActive(true);
                emuText.gameObject.SetActive(false);
                authenticText.gameObject.SetActive(false);
            break;
            case GraphicsController.Fidelity.Emulator:
                consoleText.gameObject.SetActive(false);
                emuText.gameObject.SetActive(true);
                authenticText.gameObject.SetActive(false);
                break;
            case GraphicsController.Fidelity.Authentic:
                consoleText.gameObject.SetActive(false);
                emuText.gameObject.SetActive(false);
                authenticText.gameObject.SetActive(true);
                break;
        }
        
        switch(gfx.dithering)
        {
            case 0:
                ditherOnText.gameObject.SetActive(false);
                ditherOffText.gameObject.SetActive(true);
                break;
            case 1:
                ditherOffText.gameObject.SetActive(false);
                ditherOnText.gameObject.SetActive(true);
                break;
        }
        
        switch(gfx.colour)
        {
            case GraphicsController.ColourPrecision.Classic:
                colourClassicText.gameObject.SetActive(true);
                colourModernText.gameObject.SetActive(false);
                break;
            case GraphicsController.ColourPrecision.Modern:
                colourClassicText.gameObject.SetActive(false);
                colourModernText.gameObject.SetActive(true);
                break;
        }
    }

    //-------------------------------------------------------
    public void OnGraphicsModeButton()
    {
        // Cycles Console to Emulator to Authentic and back to Console. A value outside these three
        // changes nothing, but ApplySettings still runs.
        if (gfx.fidelity == GraphicsController.Fidelity.Console)
        {
            gfx.SetFidelity(GraphicsController.Fidelity.Emulator);
        }
        else if (gfx.fidelity == GraphicsController.Fidelity.Emulator)
        {
            gfx.SetFidelity(GraphicsController.Fidelity.Authentic);
        }
        else if (gfx.fidelity == GraphicsController.Fidelity.Authentic)
        {
            gfx.SetFidelity(GraphicsController.Fidelity.Console);
        }
        // Labels are redrawn and settings applied after the setter, so both see the new value.
        UpdateUiFields();
        gfx.ApplySettings();
    }

    //-------------------------------------------------------
    public void OnAffineToggleButton()
    {
        if (gfx.mapping == GraphicsController.TextureMapping.Affine)
        {
            gfx.SetMapping(GraphicsController.TextureMapping.Perspective);
        }
        else
        {
            gfx.SetMapping(GraphicsController.TextureMapping.Affine);
        }
        UpdateUiFields();
        gfx.ApplySettings();
    }

    //-------------------------------------------------------
    public void OnVertexSnappingToggleButton()
    {
        // Any value other than 0 turns snapping off. For example, 2 becomes 0 and 0 becomes 1.
        if (gfx.vertexSnapping == 0)
        {
            gfx.SetVertexSnapping(1);
        }
        else
        {
            gfx.SetVertexSnapping(0);
        }
        UpdateUiFields();
        gfx.ApplySettings();
    }

    //-------------------------------------------------------
    public void OnDitherToggleButton()
    {
        // Same flip rule as snapping: 0 becomes 1, and anything else becomes 0.
        if (gfx.dithering == 0)
        {
            gfx.SetDithering(1);
        }
        else
        {
            gfx.SetDithering(0);
        }
        UpdateUiFields();
        gfx.ApplySettings();
    }


    //-------------------------------------------------------
    public void OnColourPrecisionToggleButton()
    {
        if (gfx.colour == GraphicsController.ColourPrecision.Classic)
        {
            gfx.SetColourPrecision(GraphicsController.ColourPrecision.Modern);
        }
        else
        {
            gfx.SetColourPrecision(GraphicsController.ColourPrecision.Classic);
        }
        UpdateUiFields();
        gfx.ApplySettings();
    }


    //-------------------------------------------------------
    public void OnDefaultsButton()
    {
        // Only the labels are redrawn here. Slider positions are left as they are, and neither
        // ApplySettings nor SavePlayerPrefs is called.
        gfx.ResetToDefaults();
        UpdateUiFields();
    }

    //-------------------------------------------------------
    public void OnReturnButton()
    {
        // Settings are saved before the screen is removed.
        GameManager.Instance.SavePlayerPrefs();
        ScreenManager.Instance.Pop();
    }

    //-------------------------------------------------------
    public void OnBrightSliderChanged(float newVal)
    {
        // Turns the slider position back into a fraction of maxValue. A value of 7 on a slider
        // with maxValue 10 sends 0.7.
        GameManager.Instance.graphics.UpdateBrightnessSetting(newVal / brightSlider.maxValue);
    }

    //-------------------------------------------------------
    public void OnContrastSliderChanged(float newVal)
    {
        GameManager.Instance.graphics.UpdateContrastSetting(newVal / contrastSlider.maxValue);
    }

    //-------------------------------------------------------
    public void OnSaturationSliderChanged(float newVal)
    {
        GameManager.Instance.graphics.UpdateSaturationSetting(newVal / saturationSlider.maxValue);
    }

    //-------------------------------------------------------
    public void OnScreenSizeSliderChanged(float newVal)
    {
        // Sent raw, the inverse of the unscaled assignment in OnEnable.
        GameManager.Instance.graphics.UpdateScreenSize(newVal);
    }
}
