/*
 * Plays a valve's open sound together with a spray loop on the object's AudioSource, and provides
 * stop, pause and resume controls.
 */
using UnityEngine;

public class ValveSFX : MonoBehaviour
{
    [SerializeField] private AudioClip[] sfxValveSprays;

    [SerializeField] private AudioClip sfxValveOpen;

    /// <summary>
    /// Each read picks a random clip, so the spray is chosen once in Awake and reused by every
    /// later Play.
    /// </summary>
    private AudioClip sfxValveSpray{get => sfxValveSprays[Random.Range(0, sfxValveSprays.Length)];}
    AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        source.clip = sfxValveSpray;
    }

    public void PlayValveOpen()
    {
        // PlayOneShot layers the open sound over the spray clip that Play starts, so both begin
        // together.
        source.PlayOneShot(sfxValveOpen);
        source.Play();
    }

    public void StopValve()
    {
        source.Stop();
    }

    public void PauseValve(){
        if(source.isPlaying){
            source.Pause();
        }
    }

    public void UnPauseValve(){
        source.UnPause();
    }
}
