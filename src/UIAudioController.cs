using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Plays various UI sounds and handles sound volumes.
/// </summary>
public class UIAudioController : MonoBehaviour
{
    /// <summary> Reference to main audio mixer where we can expose and control volume levels. </summary>
    [SerializeField]
    private AudioMixer mixer;

    /// <summary> Reference to sfx mixer group that we play UI sounds from. </summary>
    [SerializeField]
    private AudioMixerGroup sfxGroup;

    /// <summary> AudioClip for confirming menu selections (usually main menu and text entry).</summary>
    [SerializeField]
    private AudioClip uiConfirm;

    /// <summary> AudioClip for going back in menus (small back sound for character select).</summary>
    [SerializeField]
    private AudioClip uiBack;

    /// <summary> AudioClip for menu selections.</summary>
    [SerializeField]
    private AudioClip uiSelect;

    /// <summary> AudioClip for menu selections.</summary>
    [SerializeField]
    private AudioClip uiCharNext;

    /// <summary> AudioClip for advancing through levels.</summary>
    [SerializeField]
    private AudioClip uiLevelNext;
    
    /// <summary> AudioClip for menu selections.</summary>
    [SerializeField]
    private AudioClip uiSelectLevel;

    /// <summary> AudioClip played when pressing attempt on a locked stage</summary>
    [SerializeField]
    private AudioClip uiLocked;

    /// <summary> AudioClip for changing kill messages.</summary>
    [SerializeField]
    private AudioClip uiKillMessage;

    /// <summary> AudioClip for the garage timer.</summary>
    [SerializeField]
    private AudioClip uiTimerBeep;

    /// <summary> AudioClip for time overage.</summary>
    [SerializeField]
    private AudioClip uiOvertime;

    /// <summary> AudioClips for phone button presses, one picked at random. </summary>
    [SerializeField]
    private AudioClip[] uiPhoneButton;

    /// <summary>
    /// Cached copies of the exposed mixer parameters, in whatever units the mixer uses. The getters
    /// below refresh them from the mixer.
    /// </summary>
    private float musicVol;
    private float sfxVol;
    public bool musicMuted;

    void Awake()
    {
        // The controller and the volumes set on its mixer survive scene loads.
        DontDestroyOnLoad(this.gameObject);
        // store default values of levels
        mixer.GetFloat("musicVol", out musicVol);
        mixer.GetFloat("sfxVol", out sfxVol);
    }

    void Start()
    {
        // Demo builds register this persistent object with DemoResetter, because a plain scene
        // reload would not reach it.
        if(GameManager.Instance.version.demo){
            GameManager.Instance.GetComponent<DemoResetter>().RegisterDDOL(gameObject);
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// The value goes straight to the exposed parameter with no clamping, so callers must pass
    /// values in the mixer's range.
    /// </summary>
    public void UpdateSFXVolume(float newVolume)
    {
        // update audio levels
        sfxVol = newVolume;
        mixer.SetFloat("sfxVol", sfxVol);
    }

    public void UpdateMusicVolume(float newVolume)
    {
        // update audio levels
        musicVol = newVolume;
        mixer.SetFloat("musicVol", musicVol);
    }

    /// <summary>
    /// Reads back from the mixer instead of the cached field, so a change made elsewhere, such as
    /// by a snapshot, is reported.
    /// </summary>
    public float GetSFXVolume()
    {
        mixer.GetFloat("sfxVol", out sfxVol);
        return sfxVol;
    }

    public float GetMusicVolume()
    {
        mixer.GetFloat("musicVol", out musicVol);
        return musicVol;
    }

    /// <summary>
    /// UI sounds are one-shots at 0 dB on the shared SFX source, so they overlap rather than
    /// replace a clip that is playing.
    /// </summary>
    public void PlayMenuConfirm()
    {
        SFXManager.PlaySFXClip(uiConfirm, 0f, false, true, sfxGroup);
    }

    public void PlayMenuBack()
    {
        SFXManager.PlaySFXClip(uiBack, 0f, false, true, sfxGroup);
    }

    public void PlayMenuSelect()
    {
        SFXManager.PlaySFXClip(uiSelect, 0f, false, true, sfxGroup);
    }

    public void PlayMenuCharNext()
    {
        SFXManager.PlaySFXClip(uiCharNext, 0f, false, true, sfxGroup);
    }

    public void PlayMenuLevelNext()
    {
        SFXManager.PlaySFXClip(uiLevelNext, 0f, false, true, sfxGroup);
    }

    public void PlayMenuLevelSelect()
    {
        SFXManager.PlaySFXClip(uiSelectLevel, 0f, false, true, sfxGroup);
    }

    public void PlayKillMessage()
    {
        SFXManager.PlaySFXClip(uiKillMessage, 0f, false, true, sfxGroup);
    }

    public void PlayTimerBeep()
    {
        SFXManager.PlaySFXClip(uiTimerBeep, 0f, false, true, sfxGroup);
    }

    public void PlayMenuLocked()
    {
        SFXManager.PlaySFXClip(uiLocked, 0f, false, true, sfxGroup);
    }

    public void PlayPhoneButton()
    {
        // The array must hold at least one clip. With none, Random.Range(0, 0) returns 0 and the
        // index throws.
        SFXManager.PlaySFXClip(uiPhoneButton[Random.Range(0, uiPhoneButton.Length)], 0f, false, true, sfxGroup);
    }

    public void PlayOvertime()
    {
        // This is the only looping, non-one-shot UI clip, so it takes the shared source's clip
        // slot until StopOvertime.
        SFXManager.PlaySFXClip(uiOvertime, 0f, true, false, sfxGroup);
    }

    public void StopOvertime(){
        // Stops the whole shared source, not only the overtime clip.
        SFXManager.StopSFX();
    }

}
