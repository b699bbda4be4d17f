/*
 * Each time it is enabled, collects into activeRects the RectTransforms of this object and its
 * children that are active in the hierarchy, then walks that list and reads each one's anchored
 * position.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhoneBtnSpacer : MonoBehaviour 
{
    private List<RectTransform> activeRects;

    void OnEnable()
    {
        ArrangeButtons();
    }

    void ArrangeButtons()
    {
        RectTransform[] btns = GetComponentsInChildren<RectTransform>();
        activeRects = new List<RectTransform>();
        foreach (RectTransform rect in btns) 
        {
            if(rect.gameObject.activeInHierarchy)
            {
                activeRects.Add(rect);
            }
        }

        for (int i = 0; i < activeRects.Count; i++) 
        {
            Vector3 temp = activeRects[i].anchoredPosition;
        }
    }
}
