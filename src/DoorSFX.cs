/*
 * Plays the assigned open or close clip as a one-shot, and StopSound halts the shared source.
 */
using UnityEngine;
public class DoorSFX : SFX
{
    [SerializeField] AudioClip doorOpen;
    [SerializeField] AudioClip doorClose;

    public void PlayDoorOpen()
    {
        source.PlayOneShot(doorOpen);
    }

    public void PlayDoorClose()
    {
        source.PlayOneShot(doorClose);
    }

    public void StopSound()
    {
        source.Stop();
    }
}
