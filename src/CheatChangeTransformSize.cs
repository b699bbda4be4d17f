/*
 * Implements the cheat effect interface with empty apply and disable methods, so toggling it
 * changes nothing beyond its Applied flag.
 */
using UnityEngine;

public class CheatChangeTransformSize : MonoBehaviour, ICheatEffect
{
    public bool Applied { get; set; }

    private Transform toChange;
    [SerializeField]
    private float newSize;
    private float oldHeight;
    private float oldDistance;

    private ChangeSizeInLateUpdate cheatSizer;

    public void ApplyCheat()
    {
    }

    public void DisableCheat()
    {
    }
}
