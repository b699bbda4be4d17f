/*
 * PlayBiosSound only logs a message when an AudioSource is assigned.
 */
using UnityEngine;

public class BiosScreen : UIScreen
{
    [SerializeField] private AudioSource sfx;

    public void PlayBiosSound() {
        if (sfx != null) {
            Debug.Log("playing bios sound");
        }
    }
}
