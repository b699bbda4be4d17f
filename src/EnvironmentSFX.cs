using System;
using UnityEngine;
/// <summary>
/// Looping ambience that, with staggerPlaytime on, starts at a random offset so copies of the same
/// clip do not play in phase.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class EnvironmentSFX : MonoBehaviour
{
    AudioSource source;
    public bool staggerPlaytime;
    bool playingAtPause;

    void OnEnable()
    {
        GameManager.onPauseGame += PauseGame;
        GameManager.onUnpauseGame += UnpauseGame;
    }

    void OnDisable()
    {
        GameManager.onPauseGame -= PauseGame;
        GameManager.onUnpauseGame -= UnpauseGame;
    }

    // A sound its room had paused before the game paused stays paused after it
    void PauseGame()
    {
        playingAtPause = source.isPlaying;
        Pause();
    }

    void UnpauseGame()
    {
        if (playingAtPause)
            Resume();
    }

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void Start()
    {
        Play();
    }

    public void Play()
    {
        source.Play();
        // Set after Play so the seek applies to the clip now playing; needs a clip assigned.
        if (staggerPlaytime)
            source.time = UnityEngine.Random.Range(0.0f, source.clip.length);
    }

    public void Pause()
    {
        if (source != null)
            source.Pause();
    }

    public void Resume()
    {
        source.UnPause();
    }
}
