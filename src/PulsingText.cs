using UnityEngine;
using TMPro;

/// <summary>
/// Pulsing text used for alerting the player of attributes concerning the current level.
/// </summary>
[RequireComponent(typeof(Animator), typeof(TextMeshProUGUI))]
public class PulsingText : MonoBehaviour 
{
    [HideInInspector]
    private Animator anims;
    [HideInInspector]
    public TextMeshProUGUI txt;

    protected void Awake()
    {
        anims = GetComponent<Animator>();
        txt = GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Used to trigger bails to show when the player bails.
    /// </summary>
    public void StartPulseEffect()
    {
        anims.Play("pulse", -1, 0f);
    }
}
