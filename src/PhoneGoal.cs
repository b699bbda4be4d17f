/*
 * Sets one goal line's text on its child TextMeshProUGUI.
 */
using TMPro;
using UnityEngine;

public class PhoneGoal : MonoBehaviour
{

    private TextMeshProUGUI txt;

    void Awake()
    {
        txt = GetComponentInChildren<TextMeshProUGUI>();
    }

    /// <summary>
    /// Looks the text component up again so the call works even before Awake has run.
    /// </summary>
    public void SetGoalText(string goalText)
    {
        txt = GetComponentInChildren<TextMeshProUGUI>();
        if (txt != null)
        {
            txt.text = goalText;
        }
    }

}
