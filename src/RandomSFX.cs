/*
 * Plays one clip, chosen at random from the inspector array, as a one-shot when a source was found
 * in Awake.
 */
using UnityEngine;
public class RandomSFX : SFX
{
    [SerializeField] AudioClip[] clips;
    AudioClip clip { get { return clips[Random.Range(0,clips.Length)]; } }

    public void PlaySFX()
    {
        if(source!=null)
            source.PlayOneShot(clip);
    }
}
