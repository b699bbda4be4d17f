/*
 * Plays a random impact or bounce clip as a one-shot on the shared source. Each play method does
 * nothing when its array is empty.
 */
using UnityEngine;
public class BumpableSFX : SFX
{
    [SerializeField] AudioClip[] sfxImpacts;
    [SerializeField] AudioClip[] sfxBounces;

    /// <summary>
    /// Random.Range with int arguments excludes the maximum, so the index runs from 0 to Length -
    /// 1.
    /// </summary>
    AudioClip sfxImpact { get { return sfxImpacts[Random.Range(0,sfxImpacts.Length)]; } }
    AudioClip sfxBounce { get { return sfxBounces[Random.Range(0,sfxBounces.Length)]; } }

    public void PlayBounce()
    {
        if (sfxBounces.Length > 0)
            source.PlayOneShot(sfxBounce);
    }

    public void PlayImpact()
    {
        if (sfxImpacts.Length > 0)
            source.PlayOneShot(sfxImpact);
    }
}
