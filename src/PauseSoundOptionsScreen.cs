using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sound volume page; the sliders are linear and the sound manager stores decibels.
/// </summary>
public class PauseSoundOptionsScreen : PhoneUIScreen
{
    [SerializeField] Slider sfxSlider;
    [SerializeField] Slider musicSlider;

    //-------------------------------------------------------
    protected override void OnEnable() {
        // Stored volumes are in decibels and converted to the linear slider range; base.OnEnable
        // is not called.
        sfxSlider.value = AudioConversionUtilities.dbtoLinear(Singleton<GameManager>.Instance.sfx.GetSFXVolume());
        musicSlider.value = AudioConversionUtilities.dbtoLinear(Singleton<GameManager>.Instance.sfx.GetMusicVolume());
        sfxSlider.Select();
        sfxSlider.OnSelect(null);
    }

    //-------------------------------------------------------
    protected override void Update() 
    {
        base.Update();
        if (Singleton<GameManager>.Instance.player.GetButtonDown("UICancel"))
        {
            OnReturnButton();
        }
    }

    //-------------------------------------------------------
    public void OnReturnButton()
    {
        Singleton<GameManager>.Instance.SavePlayerPrefs();
        Singleton<ScreenManager>.Instance.Pop();
    }

    //-------------------------------------------------------
    public void OnMusicPlaylistButton()
    {
        Singleton<ScreenManager>.Instance.Push<MusicPlaylistScreen>();
    }

    //-------------------------------------------------------
    public void OnSFXSliderChanged(float newVal)
    {
        // A menu sound plays on each change, so the new effects level can be heard as it is set.
        Singleton<GameManager>.Instance.sfx.PlayMenuLevelNext();
        Singleton<GameManager>.Instance.sfx.UpdateSFXVolume(AudioConversionUtilities.linearToDecibel(newVal));
    }

    //-------------------------------------------------------
    public void OnMusicSliderChanged(float newVal)
    {
        // At or below 0.01 linear the music counts as muted, which also hides the track panel on
        // the pause screen.
        if (newVal <= 0.01f)
        {
            Singleton<GameManager>.Instance.sfx.musicMuted = true;

        }
        else
        {
            Singleton<GameManager>.Instance.sfx.musicMuted = false;
        }
        Singleton<GameManager>.Instance.sfx.PlayMenuLevelNext();
        // The volume is still sent while muted, so raising the slider later resumes from that
        // level.
        Singleton<GameManager>.Instance.sfx.UpdateMusicVolume(AudioConversionUtilities.linearToDecibel(newVal));
    }
}
