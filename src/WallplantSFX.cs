/*
 * Plays one randomly chosen tap clip through the inherited source; the integer Random.Range
 * excludes its upper bound, so every index is valid.
 */
using System;
using UnityEngine;

public class WallplantSFX : SFX {
    [SerializeField]
    Walltype wallType;
    [SerializeField]
    AudioClip[] tapSounds;
    public void Play()
    {
        if(tapSounds != null && tapSounds.Length > 0)
        {
            source.PlayOneShot(tapSounds[UnityEngine.Random.Range(0, tapSounds.Length)]);
        }
        else
        {
            Debug.LogError("No clips Assigned to this walltapSFX");
        }
    }
    enum Walltype
    {
        Fence,
        Sign
    }
}
