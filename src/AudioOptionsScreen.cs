/*
 * Shows the SFX and music volumes as sliders. Stored decibel values are converted to linear slider
 * positions on enable, and each slider change is converted back to decibels. Leaving through the
 * return button or the UI cancel input saves player prefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioOptionsScreen : FrontendMenuScreen
{
    [SerializeField] private Slider sfxSlider;
    [SerializeField] private Slider musicSlider;

    protected override void OnEnable() {
        sfxSlider.value = AudioConversionUtilities.dbtoLinear(GameManager.Instance.sfx.GetSFXVolume());
        musicSlider.value = AudioConversionUtilities.dbtoLinear(GameManager.Instance.sfx.GetMusicVolume());

        // Selecting the slider and then calling OnSelect puts the SFX slider into its highlighted
        // state, so controller input starts there.
        sfxSlider.Select();
        sfxSlider.OnSelect(null);
    }
    
    protected override void Update() {
        if(GameManager.Instance.player.GetButtonDown("UICancel")) {
            OnReturnButton();
        }
    }

    public void OnReturnButton() {
        GameManager.Instance.SavePlayerPrefs();
        GameManager.Instance.sfx.PlayMenuBack();
        ScreenManager.Instance.Pop();
    }

    public void OnSFXSliderChanged(float newVal)
    {
        GameManager.Instance.sfx.PlayMenuLevelNext();
        GameManager.Instance.sfx.UpdateSFXVolume(AudioConversionUtilities.linearToDecibel(newVal));
    }

    public void OnMusicSliderChanged(float newVal)
    {
        // Slider values at or below 0.01 flag music as muted, but the decibel volume is still sent
        // afterwards.
        if(newVal <= .01f)
        {
            //mute
            GameManager.Instance.sfx.musicMuted = true;
        }
        else
        {
            GameManager.Instance.sfx.musicMuted = false;
        }
        GameManager.Instance.sfx.PlayMenuLevelNext();
        GameManager.Instance.sfx.UpdateMusicVolume(AudioConversionUtilities.linearToDecibel(newVal));
    }
}
