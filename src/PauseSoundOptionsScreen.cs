/*
 * Sound options. The sliders work in a linear range while the sound manager stores decibels, so
 * AudioConversionUtilities converts in both directions: decibels to linear on enable, and linear
 * to decibels on change. A music slider value at or below 0.01 sets musicMuted, which PauseScreen
 * reads to hide its track display. Prefs are saved on return or cancel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseSoundOptionsScreen : PhoneUIScreen
{
    [SerializeField] Slider sfxSlider;
    [SerializeField] Slider musicSlider;

    //-------------------------------------------------------
    protected override void OnEnable() {
        sfxSlider.value = AudioConversionUtilities.dbtoLinear(GameManager.Instance.sfx.GetSFXVolume());
        musicSlider.value = AudioConversionUtilities.dbtoLinear(GameManager.Instance.sfx.GetMusicVolume());
        // The SFX slider gets focus, with the same Select and OnSelect(null) pairing used by
        // PauseScreen.
        sfxSlider.Select();
        sfxSlider.OnSelect(null);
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
    public void OnReturnButton()
    {
        GameManager.Instance.SavePlayerPrefs();
        ScreenManager.Instance.Pop();
    }

    //-------------------------------------------------------
    public void OnMusicPlaylistButton()
    {
        ScreenManager.Instance.Push<MusicPlaylistScreen>();
    }

    //-------------------------------------------------------
    public void OnSFXSliderChanged(float newVal)
    {
        GameManager.Instance.sfx.PlayMenuLevelNext();
        GameManager.Instance.sfx.UpdateSFXVolume(AudioConversionUtilities.linearToDecibel(newVal));
    }

    //-------------------------------------------------------
    public void OnMusicSliderChanged(float newVal)
    {
        // At 0.005 music is marked muted, and at 0.02 it is unmuted. The volume is still sent in
        // both cases.
        if (newVal <= 0.01f)
        {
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
