/*
 * On platforms without a reversed depth buffer, reverses the order of this object's children once
 * at start.
 */
using UnityEngine;

public class ScreenRenderSorter : MonoBehaviour
{
    void Start()
    {
        if (!SystemInfo.usesReversedZBuffer) ReverseOrderOfChildren();
    }

    void ReverseOrderOfChildren()
    {
        for (int i = 0; i < transform.childCount - 1; i++)
        {
            transform.GetChild(0).SetSiblingIndex(transform.childCount - 1 - i);
        }
    }
}
