/*
 * Shows the current track and artist and fires the "now-playing" animation; while music is muted
 * it does nothing.
 */
using UnityEngine;

using TMPro;

public class MusicDisplay : MonoBehaviour 
{
    [SerializeField]
    private Animator anims;

    [SerializeField]
    private TextMeshProUGUI artist, track;
    
    public void ShowNowPlaying(MusicData nowPlaying)
    {
        if (GameManager.Instance.sfx.musicMuted)
            return;

        track.text = nowPlaying.track;
        artist.text = "by " + nowPlaying.artist;

        anims.SetTrigger("now-playing");
    }
}
