/*
 * Plays the open or close clip only when the source exists and is silent, so a repeat call made
 * while a clip is still sounding is dropped.
 */
using UnityEngine;
public class PhoneSFX : SFX
{
    [SerializeField] AudioClip openSound;
    [SerializeField] AudioClip closeSound;

    public void PlayOpen()
    {
        if (source != null && !source.isPlaying)
            source.PlayOneShot(openSound);
    }

    public void PlayClose()
    {
        if(source!=null && !source.isPlaying)
            source.PlayOneShot(closeSound);
    }
}
