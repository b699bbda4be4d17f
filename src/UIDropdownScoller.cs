/*
 * Keeps a dropdown's scrollbar in step with selection: Start computes a scroll value for this
 * option from its sibling index and the option count, and OnSelect applies it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIDropdownScoller : MonoBehaviour, ISelectHandler
{
    ScrollRect scrollRect;

    float scrollPosition = 1;
    void Start()
    {
        scrollRect = GetComponentInParent<ScrollRect>();

        int size = scrollRect.content.transform.childCount - 1; //Number of options in the dropdown menu
        int index = transform.GetSiblingIndex(); //Index of option we're dealing with
        
        index = (index >= size/2f) ? index : index - 1;

        // With 5 children, size is 4: index 3 stays 3 and gives 0.25, while index 1 drops to 0 and
        // gives 1.
        scrollPosition = 1 - (1f * index / size);
        if(scrollRect.verticalScrollbar.value != scrollPosition)
        {
            scrollRect.verticalScrollbar.value = scrollPosition;
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (scrollRect)
        {
            scrollRect.verticalScrollbar.value = scrollPosition;
        }
    }
}
