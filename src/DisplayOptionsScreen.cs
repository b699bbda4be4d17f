/*
 * Lets the player pick a resolution, a fullscreen mode and a refresh rate from three dropdowns.
 * These are filled when the screen is pushed, from Screen.resolutions, a fixed list of modes and
 * the rates of the selected resolution. Update copies each dropdown's value into the matching
 * selected index every frame, and the apply button passes the values at those indexes to
 * Screen.SetResolution. The current settings are stored first, so a confirmation popup can call
 * RevertResolution to restore them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DisplayOptionsScreen : FrontendMenuScreen
{
    /// <summary>
    /// When false, the cancel input does not pop this screen.
    /// </summary>
    public bool fromOptions = true;

    [SerializeField] private TMP_Dropdown resolutionDropdown;
    /// <summary>
    /// resOptions, fullscreenOptions and refreshRateOptions run parallel to their dropdowns' option
    /// lists, so a dropdown index picks the matching entry.
    /// </summary>
    private List<ResolutionOption> resOptions;
    [SerializeField] private TMP_Dropdown fullscreenDropdown;
    private List<FullScreenMode> fullscreenOptions;
    [SerializeField] private TMP_Dropdown refreshRateDropdown;
    private List<int> refreshRateOptions;

    /// <summary>
    /// -1 means nothing is selected yet.
    /// </summary>
    private int selectedResIndex = -1;
    private int selectedFullscreenIndex = -1;
    private int selectedRefreshRateIndex = -1;

    private GraphicsController gfx;

    private bool axisInUse = false;

    /// <summary>
    /// Settings captured just before a resolution change, used by RevertResolution.
    /// </summary>
    private int lastWidth;
    private int lastHeight;
    private int lastRefreshRate;
    private FullScreenMode lastMode;

    /// <summary>
    /// The lists are created here because the populate methods clear and fill them each time the
    /// screen is pushed.
    /// </summary>
    private void Awake()
    {
        resOptions = new List<ResolutionOption>();
        fullscreenOptions = new List<FullScreenMode>();
        refreshRateOptions = new List<int>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void Update()
    {
        base.Update();

        UpdateSelectionIndexes();

        if(fromOptions && GameManager.Instance.player.GetButtonDown("UICancel"))
        {
            OnCancelSelection();
        }
        
    }

    private void Initialize()
    {
        gfx = GameManager.Instance.graphics;


        PopulateResolutions();
        PopulateFullScreenOptions();

        // The resolution index must be current before the refresh rates are built for it. It has
        // to point at an entry, which holds only when the current screen size matched one in
        // PopulateResolutions.
        UpdateSelectionIndexes();

        PopulateRefreshRateOptions(resOptions[selectedResIndex]);
        // Synced again so the refresh-rate index picks up the dropdown value just set.
        UpdateSelectionIndexes();
    }
    
    private void UpdateSelectionIndexes()
    {
        if(selectedResIndex != resolutionDropdown.value)
        {
            selectedResIndex = resolutionDropdown.value;
        }
        if(selectedFullscreenIndex != fullscreenDropdown.value)
        {
            selectedFullscreenIndex = fullscreenDropdown.value;
        }
        if(selectedRefreshRateIndex != refreshRateDropdown.value)
        {
            selectedRefreshRateIndex = refreshRateDropdown.value;
        }
    }

    private void OnCancelSelection() {
        ScreenManager.Instance.Pop();
    }

    public void OnConfirmSelection() {
        GameManager.Instance.SavePlayerPrefs();
    }

    public void OnApplyButton() {
        SetScreenResolution();
    }

    public void OnReturnButton()
    {
        ScreenManager.Instance.Pop();
    }

    public override void OnPush() {
        base.OnPush();
        Initialize();
    }

    private void PopulateResolutions()
    {
        resolutionDropdown.ClearOptions();
        resOptions.Clear();

        int selectedIndex = -1;

        foreach(Resolution res in Screen.resolutions)
        {
            // A resolution with the same width and height as the previous entry is folded into it
            // as an extra refresh rate. For example, 1920x1080 at 60 and at 144 become one option
            // offering both. Only neighbouring entries merge.
            if (resOptions.Count > 0 && resOptions[resOptions.Count - 1].screenRes.width == res.width && resOptions[resOptions.Count - 1].screenRes.height == res.height)
            {
                resOptions[resOptions.Count - 1].AddRefreshRate(res.refreshRate);
                continue;
            }
            else
            {
                ResolutionOption resOption = new ResolutionOption(res);
                resOptions.Add(resOption);

                TMP_Dropdown.OptionData newOption = new TMP_Dropdown.OptionData(resOption.label);
                resolutionDropdown.options.Add(newOption);

                // The current window size selects the default; if no size matches, the dropdown is
                // set to -1.
                if(Screen.width == res.width && Screen.height == res.height)
                {
                    selectedIndex = resOptions.Count - 1;
                }
            }
        }

        //set the saved option in the drop down
        resolutionDropdown.value = selectedIndex;
        selectedResIndex = selectedIndex;
    }

    public void OnSelectResolution() {
    }

    private void PopulateFullScreenOptions()
    {
        fullscreenDropdown.ClearOptions();
        fullscreenOptions.Clear();

        fullscreenOptions.Add(FullScreenMode.ExclusiveFullScreen);
        fullscreenOptions.Add(FullScreenMode.FullScreenWindow);
        fullscreenOptions.Add(FullScreenMode.Windowed);

        int selectedOption = -1;

        for(int i = 0; i < fullscreenOptions.Count; ++i)
        {
            if(fullscreenOptions[i] == Screen.fullScreenMode)
            {
                selectedOption = i;
            }

            // Labels are the enum names, such as "Windowed".
            TMP_Dropdown.OptionData newOption = new TMP_Dropdown.OptionData(fullscreenOptions[i].ToString());
            fullscreenDropdown.options.Add(newOption);
            
        }

        fullscreenDropdown.value = selectedOption;
    }

    private void PopulateRefreshRateOptions(ResolutionOption selectedResOption)
    {
        refreshRateDropdown.ClearOptions();
        refreshRateOptions.Clear();

        int selectedOption = -1;

        for(int i = 0; i < selectedResOption.refreshRates.Count; ++i)
        {
            // try to set our default option
            if (selectedResOption.refreshRates[i] == Screen.currentResolution.refreshRate)
            {
                selectedOption = i;
            }

            // Each label is the rate followed by "Hz", e.g. "60Hz".
            TMP_Dropdown.OptionData newOption = new TMP_Dropdown.OptionData(selectedResOption.refreshRates[i].ToString() + "Hz");
            refreshRateDropdown.options.Add(newOption);
            refreshRateOptions.Add(selectedResOption.refreshRates[i]);
        }

        refreshRateDropdown.value = selectedOption;
    }

    private void SetScreenResolution()
    {
        // Stored before SetResolution changes them, so RevertResolution can restore the previous
        // size, mode and rate.
        lastWidth = Screen.width;
        lastHeight = Screen.height;
        lastRefreshRate = Screen.currentResolution.refreshRate;
        lastMode = Screen.fullScreenMode;

        Screen.SetResolution(resOptions[selectedResIndex].screenRes.width, resOptions[selectedResIndex].screenRes.height, fullscreenOptions[selectedFullscreenIndex], refreshRateOptions[selectedRefreshRateIndex]);


        // RevertResolution is handed to the popup as its last callback.
        ScreenManager.Instance.Push<ResolutionChangedPopup>().Init("Resolution Changed", "", "Looks Good", "Looks bad", null, RevertResolution);
    }

    private void RevertResolution()
    {
        Screen.SetResolution(lastWidth, lastHeight, lastMode, lastRefreshRate);
        int revertResIndex = -1;

        // reapply res drop down
        for(int i = 0; i < resOptions.Count; ++i)
        {
            // Scans every option: if several match, the last one wins, and -1 stays when none
            // does.
            if(lastWidth == resOptions[i].width && lastHeight == resOptions[i].height)
            {
                revertResIndex = i;
            }
        }

        resolutionDropdown.value = revertResIndex;
        selectedResIndex = revertResIndex;


        // reapply fullscreen mode
        string lastMatchModeText = lastMode.ToString();
        int revertModeIndex = -1;
        for (int i = 0; i < fullscreenOptions.Count; ++i)
        {
            // Modes are compared by their enum names.
            if(lastMatchModeText == fullscreenOptions[i].ToString())
            {
                revertModeIndex = i;
            }
        }

        fullscreenDropdown.value = revertModeIndex;
        selectedFullscreenIndex = revertModeIndex;

                
    }
}
