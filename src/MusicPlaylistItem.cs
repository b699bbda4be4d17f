/*
 * Labels one playlist entry with its track's name. Initialize must run before the item is
 * selected, because it stores the track the item shows. Selecting the item goes through
 * OnSelectCheat to Toggle and then RefreshToggleDisplay.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MusicPlaylistItem : MonoBehaviour 
{
    private MusicData track;

    [SerializeField]
    private TextMeshProUGUI displayName;

    [SerializeField]
    private GameObject enabledIcon;
    private bool activated;

    public void Initialize(MusicData initialTrack)
    {
        track = initialTrack;
        displayName.text = track.track;

        RefreshToggleDisplay();
    }

    private void Toggle()
    {
        RefreshToggleDisplay();
    }

    public void RefreshToggleDisplay()
    {
    }

    public void OnSelectCheat()
    {
        Toggle();
    }
}
