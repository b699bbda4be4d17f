/*
 * Plays its one assigned clip as a one-shot, skipping the call if no source was cached.
 */
using UnityEngine;
public class SingleSFX : SFX
{
    [SerializeField] AudioClip sound;

    public void PlaySound()
    {
        if(source!=null)
            source.PlayOneShot(sound);
    }
}
