/*
 * Chooses and sequences music through the static MusicManager, tracking state in isPlaying,
 * isPaused, isPlayingNext and fadingOut. Fixed clips cover the menu, tutorial, credits and round
 * phases. The playlist cycles by index, starting from a random track. DoFadeOutMusic lowers the
 * shared source to silence, stops it, then restores its volume. Play coroutines wait on fadingOut
 * because that fade's stop would otherwise cut off a clip started during the fade. Update clears
 * isPlaying when the source stops by itself, which is how a non-looping playlist track is seen to
 * end.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
public class MusicController : MonoBehaviour
{
    /// <summary>
    /// Index into playlist for the current track, used by GetCurrentTrack, PlayNext and DoPlay.
    /// </summary>
    int playingID;

    [SerializeField] private AudioClip menuMusic;
    [SerializeField] private AudioClip tutorialMusic;
    [SerializeField] private AudioClip creditsMusic;
    [SerializeField] private AudioClip preRoundMusic;
    [SerializeField] private AudioClip postRoundCareerMusic;
    [SerializeField] private AudioClip postRoundFreeMusic;
    [SerializeField] public MusicData[] playlist;
    [SerializeField] AudioMixerGroup musGroup;
    public bool isPlaying;
    public bool isPaused;
    public bool isPlayingNext;
    /// <summary>
    /// True from the start of a fade until the volume is restored after the stop; play coroutines
    /// poll it every frame.
    /// </summary>
    bool fadingOut;

    /// <summary>
    /// Raised by PlayNext with the track it has just advanced to.
    /// </summary>
    public static event Action<MusicData> onPlayNext;

    void Start()
    {
        // Seeds Unity's generator with the current millisecond (0 to 999) so the starting track
        // differs between launches.
        UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);

        playingID = UnityEngine.Random.Range(0,playlist.Length);
    }

    void Update()
    {
        // Checking isPaused keeps a paused source, which is not playing, from being taken as a
        // finished track.
        if (isPlaying && !isPaused && !MusicManager.GetPlaybackSource().isPlaying)
        {
            isPlaying = false;
        }
    }

    public MusicData GetCurrentTrack()
    {
        return playlist[playingID];
    }

    public void PlayMenuMusic()
    {
        StartCoroutine(DoPlayMenuMusic());
    }

    public IEnumerator DoPlayMenuMusic()
    {
        // Waits for a running fade to finish, as its stop would silence the new clip.
        while (fadingOut)
        {
            yield return null;
        }

        MusicManager.PlayMusicClip(menuMusic, 0, true, musGroup);
        isPlaying = true;
    }

    public void PlayTutorialMusic()
    {
        StartCoroutine(DoPlayTutorialMusic());
    }

    public void PlayPreRoundMusic()
    {
        MusicManager.PlayMusicClip(preRoundMusic, 0f, true, musGroup);
        isPlaying = true;
    }

    public void PlayPostRoundMusic()
    {
        StartCoroutine(DoPlayPostRoundMusic());
    }

    public IEnumerator DoPlayPostRoundMusic()
    {
        // Waits for a running fade, such as the one at the end of the timer, as its stop would
        // silence the new clip.
        while (fadingOut)
        {
            yield return null;
        }

        // Career mode with at least one goal completed this round gets the career outro; every
        // other case gets the free-play outro.
        if (GameManager.Instance.gameMode == GameManager.GameMode.Career && GameManager.Instance.gc.roundCompletedGoals.Count > 0)
            MusicManager.PlayMusicClip(postRoundCareerMusic, 0f, true, musGroup);
        else
            MusicManager.PlayMusicClip(postRoundFreeMusic, 0f, true, musGroup);

        isPlaying = true;
    }

    public IEnumerator DoPlayTutorialMusic()
    {
        // If music is sounding and no fade is running, the coroutine stops it and waits one frame
        // before starting the new clip. Otherwise it waits for any fade to finish.
        if(MusicManager.GetPlaybackSource().isPlaying && !fadingOut)
        {
            MusicManager.StopMusic();
            yield return null;
        }
        else
        {
            while (fadingOut)
            {
                yield return null;
            }
        }

        MusicManager.PlayMusicClip(tutorialMusic, 0, true, musGroup);
        isPlaying = true;
    }

    public void DoPlayCreditsMusic()
    {
        // This is the only play call here that passes 1f as its second argument.
        MusicManager.PlayMusicClip(creditsMusic, 1f, true, musGroup);
        isPlaying = true;
    }

    public void PlayNext()
    {
        // The index wraps: with 3 tracks, index 2 goes to 0.
        playingID = (playingID+1)%playlist.Length;
        isPlayingNext = true;
        // StartCoroutine runs DoPlay up to its first yield, so the clip may start now or a frame
        // later. The event below fires either way.
        PlayMusic();

        if(onPlayNext!=null)
            onPlayNext(playlist[playingID]);
    }

    public void Pause()
    {
        isPaused = true;
        MusicManager.PauseMusic();
    }

    public void Resume()
    {
        isPaused = false;
        MusicManager.ResumeMusic();
    }

    public void PlayMusic()
    {
        StartCoroutine(DoPlay());
    }

    public IEnumerator DoPlay()
    {
        if(MusicManager.GetPlaybackSource().isPlaying && !fadingOut)
        {
            MusicManager.StopMusic();
            yield return null;
        }
        else
        {
            while (fadingOut)
            {
                yield return null;
            }
        }

        // The playlist clip is started with false, unlike the fixed clips. Update then sees the
        // source stop when the track ends.
        MusicManager.PlayMusicClip(playlist[playingID].audio, 0f, false, musGroup);
        isPlaying = true;
        isPlayingNext = false;
        yield return true;
    }

    public void FadeOutMusic(float fadeTime)
    {
        StartCoroutine(DoFadeOutMusic(fadeTime));
    }

    public IEnumerator DoFadeOutMusic(float FadeTime)
    {
        // isPlaying is cleared at once, so callers see music as stopped for the whole fade.
        isPlaying = false;
        fadingOut = true;
        AudioSource source = MusicManager.GetPlaybackSource();

        float startVolume = source.volume;
        while (source.volume > 0)
        {
            // Each frame removes startVolume * deltaTime / FadeTime, so the volume reaches zero
            // after about FadeTime seconds. Example: startVolume 0.8 and FadeTime 2 at 0.02 s per
            // frame remove 0.008 per frame, which is 100 frames or 2 s.
            source.volume -= startVolume * Time.deltaTime / FadeTime;
            yield return null;
        }

        MusicManager.StopMusic();
        yield return null;
        // Restores the volume one frame after the stop, so the next clip plays at its former level
        // rather than at zero.
        source.volume = startVolume;
        // Clearing the flag releases any play coroutine waiting on the fade.
        fadingOut = false;
        yield return true;
    }
}
