/*
 * Multiplies the movement controller's gravity by gravityMultiplier and later restores the saved
 * original, e.g. 20 times 0.5 gives 10 until disabled; with no controller, both calls do nothing.
 */
using UnityEngine;

public class CheatChangeGravity : MonoBehaviour, ICheatEffect
{
    public bool Applied { get; set; }

    [SerializeField]
    float gravityMultiplier;

    private float originalGravity;


    public void ApplyCheat()
    {
        if (GameManager.Instance.mc != null)
        {
            originalGravity = GameManager.Instance.mc.gravity;
            GameManager.Instance.mc.gravity = GameManager.Instance.mc.gravity * gravityMultiplier;
        }
    }

    public void DisableCheat()
    {
        if (GameManager.Instance.mc != null)
        {
            GameManager.Instance.mc.gravity = originalGravity;
        }
    }
}
