/*
 * Plays or silences an ambient sound by setting its AudioSource volume to 1 or 0, without starting
 * or stopping the source.
 */
using UnityEngine;

public class AmbientSFX : MonoBehaviour
{
    public enum Fade
    {
        IN, OUT
    }

    [HideInInspector]
    public AudioSource source;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    public void Play()
    {
        source.volume = 1;
    }

    public void Stop()
    {
        source.volume = 0;
    }
}
