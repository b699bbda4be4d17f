/*
 * Keeps the player's retro graphics options, stores them in PlayerPrefs and pushes them to the
 * cameras, shaders and post effects. Start finds the dither and colour-precision effects on
 * ScreenManager's 3D camera, loads the stored values into the fields, then runs ApplySettings.
 * Each Set method writes one field and its PlayerPrefs key and then calls ApplySettings, which
 * reads every field, so the fields are shared state and must be current before it runs. The Update
 * methods for brightness, contrast, saturation and screen size skip ApplySettings and push only
 * their one value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GraphicsController : MonoBehaviour
{
    /// <summary>
    /// Order matters here: ApplySettings uses (int)aspect as the index into each render-texture
    /// array, so each array needs one entry per value, in this order.
    /// </summary>
    public enum Aspect
    {
        SixteenNine,
        SixteenTen,
        ThreeTwo,
        FourThree,
        Unsupported
    };

    public enum Fidelity
    {
        Console,
        Emulator,
        Authentic
    };

    /// <summary>
    /// ApplySettings sends (int)mapping as _IsAffine, so Perspective gives 0 and Affine gives 1.
    /// </summary>
    public enum TextureMapping
    {
        Perspective, Affine
    }

    public enum ColourPrecision
    {
        Classic,
        Modern
    }
    public enum Preset
    {
        Classic,
        Remastered,
        Custom,
    }

    [HideInInspector] public Preset preset;

    [HideInInspector] public Fidelity fidelity;
    /// <summary>
    /// This is not loaded from or saved to PlayerPrefs, and it stays at SixteenNine (0) until
    /// SetAspectRatio runs.
    /// </summary>
    [HideInInspector] public Aspect aspect;
    [HideInInspector] public TextureMapping mapping;
    [HideInInspector] public ColourPrecision colour;

    // Bools aren't supported by the shaders, so we'll use integers instead where 1 is enabled and 0 is disabled
    [HideInInspector] public int vertexSnapping;
    [HideInInspector] public int dithering;

    [SerializeField] private RawImage gameImage;

    [SerializeField] private RenderTexture[] emuTextures; // List of emulator render textures
    [SerializeField] private RenderTexture[] consoleTextures; // List of console render textures
    [SerializeField] private RenderTexture[] authenticTextures; // List of authentic render textures

    [SerializeField] private PostProcess ditherEffect;
    [SerializeField] private cPrecision colourEffect;
    [SerializeField] private DigitalRuby.SimpleLUT.SimpleLUT lut;

    /// <summary>
    /// Only GetBrightness falls back to this value; LoadGFXPrefs uses 0 when no brightness is
    /// stored.
    /// </summary>
    private float defaultBrightness = 0.1f;
    private float brightness;
    private float contrast;
    private float saturation;
    private float screenSize;

    private float defaultContrast = 0;
    private float defaultSaturation = 0;
    private float defaultScreenSize = 1;

    void Start()
    {
        Initialize();
    }

    void Initialize()
    {
        // Both effects are taken from the 3D camera at runtime and replace any values set in the
        // Inspector, so ScreenManager.Instance must exist before Start.
        ditherEffect = ScreenManager.Instance.cam3D.GetComponent<PostProcess>();
        colourEffect = ScreenManager.Instance.cam3D.GetComponent<cPrecision>();

        LoadGFXPrefs();

        ApplySettings();
    }

    /// <summary>
    /// Reads stored values into the fields and applies nothing. The second argument of each Get is
    /// used when the key was never saved, so the first run has Affine (1) mapping with snapping and
    /// dithering on.
    /// </summary>
    public void LoadGFXPrefs()
    {
        fidelity = ((Fidelity)PlayerPrefs.GetInt("FidelityMode", 0));
        mapping = (TextureMapping)PlayerPrefs.GetInt("TextureMapping", 1);
        colour = (ColourPrecision)PlayerPrefs.GetInt("ColourPrecision", 0);
        vertexSnapping = PlayerPrefs.GetInt("VertexSnapping", 1);
        dithering = PlayerPrefs.GetInt("Dithering", 1);
        brightness = PlayerPrefs.GetFloat("Brightness", 0);
        contrast = PlayerPrefs.GetFloat("Contrast", defaultContrast);
        saturation = PlayerPrefs.GetFloat("Saturation", defaultSaturation);
        screenSize = PlayerPrefs.GetFloat("ScreenSize", defaultScreenSize);
    }

    public void ResetToDefaults()
    {
        // Resets only the five toggles; brightness, contrast, saturation and screen size keep
        // their current values.
        SetGFXPrefs(Fidelity.Console, TextureMapping.Affine, ColourPrecision.Classic, 1, 1);
        ApplySettings();
    }

    /// <summary>
    /// Stores the values and keys without applying them or calling PlayerPrefs.Save; callers run
    /// ApplySettings afterwards, which also saves.
    /// </summary>
    void SetGFXPrefs(Fidelity res, TextureMapping map, ColourPrecision col, int snap, int dith)
    {
        fidelity = res;
        PlayerPrefs.SetInt("FidelityMode", (int)fidelity);

        mapping = map;
        PlayerPrefs.SetInt("TextureMapping", (int)mapping);

        colour = col;
        PlayerPrefs.SetInt("ColourPrecision", (int)colour);

        vertexSnapping = snap;
        PlayerPrefs.SetInt("VertexSnapping", vertexSnapping);

        dithering = dith;
        PlayerPrefs.SetInt("Dithering", dithering);
    }

    /// <summary>
    /// Like SetGFXPrefs, it does not push anything to the LUT; the new values reach it on the next
    /// ApplySettings.
    /// </summary>
    void SetColourPrefs(float bright, float cont, float sat)
    {
        brightness = bright;
        PlayerPrefs.SetFloat("Brightness", brightness);

        contrast = cont;
        PlayerPrefs.SetFloat("Contrast", contrast);

        saturation = sat;
        PlayerPrefs.SetFloat("Saturation", saturation);
    }

    /// <summary>
    /// Cycles Console to Emulator to Authentic and back to Console, and PrevFidelity walks the same
    /// ring in reverse. Any other value is left unchanged.
    /// </summary>
    public void NextFidelity()
    {
        switch (fidelity)
        {
            case Fidelity.Authentic:
                SetFidelity(Fidelity.Console);
                break;

            case Fidelity.Console:
                SetFidelity(Fidelity.Emulator);
                break;

            case Fidelity.Emulator:
                SetFidelity(Fidelity.Authentic);
                break;

            default:
                break;
        }
    }

    public void PrevFidelity()
    {
        switch (fidelity)
        {
            case Fidelity.Authentic:
                SetFidelity(Fidelity.Emulator);
                break;

            case Fidelity.Console:
                SetFidelity(Fidelity.Authentic);
                break;

            case Fidelity.Emulator:
                fidelity = Fidelity.Console;
                SetFidelity(fidelity);
                break;

            default:
                break;
        }

    }

    public void SetFidelity(Fidelity fid)
    {
        fidelity = fid;
        PlayerPrefs.SetInt("FidelityMode", (int)fidelity);
        ApplySettings();
    }

    /// <summary>
    /// Picks a supported aspect by lower bounds, checked from widest down. For example, 1920/1080 ≈
    /// 1.78 gives SixteenNine, 1920/1200 = 1.6 gives SixteenTen, 1.5 gives ThreeTwo, and anything
    /// below 1.5, such as 4/3 ≈ 1.33, falls to FourThree. Unsupported is never chosen here.
    /// </summary>
    public void SetAspectRatio(float ratio)
    {
        if (ratio >= 1.7)
        {
            aspect = Aspect.SixteenNine;
        }
        else if (ratio >= 1.6)
        {
            aspect = Aspect.SixteenTen;
        }
        else if (ratio >= 1.5)
        {
            aspect = Aspect.ThreeTwo;
        }
        else
        {
            aspect = Aspect.FourThree;
        }

        ApplySettings();
    }

    public void ToggleMapping()
    {
        if (mapping == TextureMapping.Affine)
        {
            SetMapping(TextureMapping.Perspective);
        }
        else
        {
            SetMapping(TextureMapping.Affine);
        }
    }

    public void SetMapping(TextureMapping map)
    {
        mapping = map;
        PlayerPrefs.SetInt("TextureMapping", (int)mapping);
        ApplySettings();
    }

    public void ToggleColourPrecision()
    {
        if (colour == ColourPrecision.Classic)
        {
            SetColourPrecision(ColourPrecision.Modern);
        }
        else
        {
            SetColourPrecision(ColourPrecision.Classic);
        }
    }

    public void SetColourPrecision(ColourPrecision col)
    {
        colour = col;
        PlayerPrefs.SetInt("ColourPrecision", (int)colour);
        ApplySettings();
    }

    /// <summary>
    /// Any non-zero value counts as on, so it switches to 0; only 0 switches to 1. ToggleDither
    /// works the same way.
    /// </summary>
    public void ToggleVertexSnapping()
    {
        if (vertexSnapping == 0)
        {
            SetVertexSnapping(1);
        }
        else
        {
            SetVertexSnapping(0);
        }
    }

    public void SetVertexSnapping(int snap)
    {
        vertexSnapping = snap;
        PlayerPrefs.SetInt("VertexSnapping", vertexSnapping);
        ApplySettings();
    }

    public void ToggleDither()
    {
        if (dithering == 0)
        {
            SetDithering(1);
        }
        else
        {
            SetDithering(0);
        }
    }

    public void SetDithering(int dith)
    {
        dithering = dith;
        PlayerPrefs.SetInt("Dithering", dithering);
        ApplySettings();
    }

    /// <summary>
    /// Overwrites all five toggles, so any earlier individual choices are lost. Colour adjustments
    /// and screen size are not touched.
    /// </summary>
    public void SelectPreset(Preset newPreset)
    {
        switch (newPreset)
        {
            case Preset.Classic:
                SetGFXPrefs(Fidelity.Console, TextureMapping.Affine, ColourPrecision.Classic, 1, 1);
                break;
            case Preset.Remastered:
                SetGFXPrefs(Fidelity.Emulator, TextureMapping.Perspective, ColourPrecision.Modern, 0, 0);
                break;
            // Custom lands here and gets the Classic values, but preset is still recorded as
            // Custom.
            default:
                SetGFXPrefs(Fidelity.Console, TextureMapping.Affine, ColourPrecision.Classic, 1, 1);
                break;
        }
        // Set Preset
        preset = newPreset;
        // Apply
        ApplySettings();
    }

    /// <summary>
    /// Chooses the render texture from fidelity and aspect; for example, Emulator with FourThree
    /// uses emuTextures[3]. It points both cameras and the on-screen RawImage at that texture so
    /// all three share one target. It then sends mapping and snapping to the shaders as global
    /// ints, enables colour precision only for Classic and dithering for any non-zero value, and
    /// copies the colour values and screen size before saving PlayerPrefs.
    /// </summary>
    public void ApplySettings()
    {
        RenderTexture selectedResTarget;

        switch (fidelity)
        {
            case Fidelity.Authentic:
                selectedResTarget = authenticTextures[(int)aspect];
                break;

            case Fidelity.Console:
                selectedResTarget = consoleTextures[(int)aspect];
                break;

            case Fidelity.Emulator:
                selectedResTarget = emuTextures[(int)aspect];
                break;

            default:
                selectedResTarget = consoleTextures[(int)aspect];
                break;
        }

        ScreenManager.Instance.cam3D.targetTexture = selectedResTarget;
        ScreenManager.Instance.camUI.targetTexture = selectedResTarget;
        gameImage.texture = selectedResTarget;

        // Affine / Perspective Mapping
        Shader.SetGlobalInt("_IsAffine", (int)mapping);

        // Colour Stuff
        colourEffect.enabled = (colour == ColourPrecision.Classic) ? true : false;

        // Vertex Stuff
        Shader.SetGlobalInt("_IsVertexSnapping", vertexSnapping);

        // Dithering
        ditherEffect.enabled = (dithering == 0) ? false : true;

        // Color adjustment
        lut.Brightness = brightness;
        lut.Contrast = contrast;
        lut.Saturation = saturation;

        // Screen Size
        ScreenManager.Instance.SetScreenSize(screenSize);

        // Save...
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Pushes the value straight to the LUT and saves at once; ApplySettings is not run, so render
    /// targets and effects stay as they are. The contrast and saturation methods below work the
    /// same way.
    /// </summary>
    public void UpdateBrightnessSetting(float newBrightness)
    {
        brightness = newBrightness;
        lut.Brightness = brightness;

        PlayerPrefs.SetFloat("Brightness", brightness);
        PlayerPrefs.Save();
    }

    public void UpdateContrastSetting(float newContrast)
    {
        contrast = newContrast;
        lut.Contrast = newContrast;

        PlayerPrefs.SetFloat("Contrast", newContrast);
        PlayerPrefs.Save();
    }

    public void UpdateSaturationSetting(float newSaturation)
    {
        saturation = newSaturation;
        lut.Saturation = newSaturation;

        PlayerPrefs.SetFloat("Saturation", newSaturation);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Passes the size only to ScreenManager, which is the same call ApplySettings makes.
    /// </summary>
    public void UpdateScreenSize(float newSize)
    {
        screenSize = newSize;

        ScreenManager.Instance.SetScreenSize(screenSize);

        PlayerPrefs.SetFloat("ScreenSize", screenSize);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Rereads the stored value and overwrites the field before returning it, falling back to
    /// defaultBrightness when nothing is stored. The other Get methods below follow the same
    /// pattern.
    /// </summary>
    public float GetBrightness()
    {
        brightness = PlayerPrefs.GetFloat("Brightness", defaultBrightness);
        return brightness;
    }

    public float GetContrast()
    {
        contrast = PlayerPrefs.GetFloat("Contrast", defaultContrast);
        return contrast;
    }

    public float GetSaturation()
    {
        saturation = PlayerPrefs.GetFloat("Saturation", defaultSaturation);
        return saturation;
    }

    public float GetScreenSize()
    {
        screenSize = PlayerPrefs.GetFloat("ScreenSize", defaultScreenSize);
        return screenSize;
    }
}
