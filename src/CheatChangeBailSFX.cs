/*
 * Swaps the player's bail sounds for newSFX through its PlayerSFX component when applied and
 * resets them when disabled; with no player object, either call does nothing.
 */
using UnityEngine;

public class CheatChangeBailSFX : MonoBehaviour, ICheatEffect
{
    public bool Applied { get; set; }

    [SerializeField]
    private AudioClip[] newSFX;
    [SerializeField]
    private string targetName;

    public void ApplyCheat()
    {
        if (GameManager.Instance.playerGO != null)
        {
            GameManager.Instance.playerGO.GetComponent<PlayerSFX>().OverrideBailSFX(newSFX);
        }
    }

    public void DisableCheat()
    {
        if (GameManager.Instance.playerGO != null)
        {
            GameManager.Instance.playerGO.GetComponent<PlayerSFX>().ResetBailSFX();
        }
    }
}
