/*
 * A row in the cheat menu. Initialize binds a CheatData and shows its name, and selecting the row
 * toggles that cheat through CheatController; the enabled icon then shows whether the cheat is now
 * in the enabled list.
 */
using TMPro;
using UnityEngine;

public class CheatListItem : MonoBehaviour
{
    private CheatData cheat;
    [SerializeField]
    private TextMeshProUGUI displayName;
    [SerializeField]
    private GameObject enabledIcon;
    private bool activated;

    public void Initialize(CheatData initialCheat)
    {
        cheat = initialCheat;
        displayName.text = cheat.DisplayName;
        RefreshToggleDisplay();
    }

    private void Toggle()
    {
        GameManager.Instance.cheat.ToggleCheat(cheat);
        RefreshToggleDisplay();
    }

    public void RefreshToggleDisplay()
    {
        if (GameManager.Instance.cheat.enabledCheats.Contains(cheat))
        {
            enabledIcon.SetActive(true);
        }
        else
        {
            enabledIcon.SetActive(false);
        }
    }

    public void OnSelectCheat()
    {
        Toggle();
    }
}
