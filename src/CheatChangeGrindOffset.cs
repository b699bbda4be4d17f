/*
 * Scales both of the movement controller's grind offsets by newSize, saving each one first so
 * DisableCheat can put it back. For example, an offset of (0, 1, 0) with newSize 2 becomes (0, 2,
 * 0). With no controller, both calls do nothing.
 */
using UnityEngine;

public class CheatChangeGrindOffset : MonoBehaviour, ICheatEffect
{
    public bool Applied { get; set; }

    [SerializeField]
    private float newSize;
    private Vector3 oldOffsetL;
    private Vector3 oldOffsetR;

    public void ApplyCheat()
    {
        if (GameManager.Instance.mc != null)
        {
            oldOffsetL = GameManager.Instance.mc.grindOffsetLeft;
            GameManager.Instance.mc.grindOffsetLeft *= newSize;
            oldOffsetR = GameManager.Instance.mc.grindOffsetRight;
            GameManager.Instance.mc.grindOffsetRight *= newSize;
        }
    }

    public void DisableCheat()
    {
        if (GameManager.Instance.mc != null)
        {
            GameManager.Instance.mc.grindOffsetLeft = oldOffsetL;
            GameManager.Instance.mc.grindOffsetRight = oldOffsetR;
        }
    }
}
