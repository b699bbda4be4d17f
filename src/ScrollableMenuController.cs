/*
 * Drives a vertical list menu from controller input. Each frame, Update reads UIVertical and
 * UIConfirm to move a clamped selection index or activate the selected item, then eases the scroll
 * content toward a target position. SnapTo computes that target from the heights of the items
 * above the chosen one, and InitializeSelection jumps straight there for index 0. Menu items read
 * selectionIndex to show their highlight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScrollableMenuController : MonoBehaviour
{
    public int selectionIndex = 0;
    public List<ScrollableMenuItem> menuItems;
    public ScrollRect scrollRect;
    int VerticalMovement;
    Vector2 smoothVelocity = Vector2.zero;
    [SerializeField] float smoothTime = 0.3f;
    [SerializeField] UnityEvent<int> OnSelectItem;
    Vector2 targetPosition;

    private void OnEnable()
    {
        
    }

    void Start()
    {
        

    }

    // Update is called once per frame
    void Update()
    {
        HandleInputSelection();

        if (scrollRect != null)
        {
            if (scrollRect.content.anchoredPosition != targetPosition)
            {
                // SmoothDamp carries smoothVelocity between frames, so the content glides over
                // roughly smoothTime seconds instead of jumping.
                scrollRect.content.anchoredPosition = Vector2.SmoothDamp(scrollRect.content.anchoredPosition, targetPosition, ref smoothVelocity, smoothTime);
            }
        }
    }

    public void InitializeSelection()
    {
        selectionIndex = 0;
        SnapTo(menuItems[selectionIndex].GetComponent<RectTransform>());
        // Assigning the target directly skips the eased scroll, so the first item shows at once;
        // menuItems must hold at least one item here.
        scrollRect.content.anchoredPosition = targetPosition;
    }

    void HandleInputSelection()
    {
        if (GameManager.Instance.player.GetButtonDown("UIVertical"))
            VerticalMovement = -1;

        if (GameManager.Instance.player.GetNegativeButtonDown("UIVertical"))
            VerticalMovement = 1;

        // Resetting to zero on frames with no press makes each press move exactly one step; if
        // both directions fire in the same frame, the negative button's +1 wins.
        if (!GameManager.Instance.player.GetButtonDown("UIVertical") && !GameManager.Instance.player.GetNegativeButtonDown("UIVertical"))
            VerticalMovement = 0;

        if (menuItems.Count > 0)
        {
            if (VerticalMovement != 0)
            {
                selectionIndex += VerticalMovement;
                selectionIndex = Mathf.Clamp(selectionIndex, 0, menuItems.Count - 1);
                SnapTo(menuItems[selectionIndex].GetComponent<RectTransform>());
            }
            if (GameManager.Instance.player.GetButtonDown("UIConfirm"))
            {
                menuItems[selectionIndex].Select();
            }
        }
    }

    public void SnapTo(RectTransform target)
    {
        // Forces layout to run first so the child rect heights read below are current.
        Canvas.ForceUpdateCanvases();

        float itemsHeight = 0;

        for (var i = 0; i < target.GetSiblingIndex(); i++)
        {
            itemsHeight += scrollRect.content.transform.GetChild(i).GetComponent<RectTransform>().rect.height;
        }

        // The offset is the summed height of the preceding items, clamped so the content never
        // scrolls past its end: with 50-unit items, index 5 gives 250, but a 500-tall content in a
        // 300-tall viewport caps it at 200.
        targetPosition = new Vector2(scrollRect.content.anchoredPosition.x, Mathf.Clamp(itemsHeight, 0, Mathf.Max(0, scrollRect.content.rect.height - scrollRect.viewport.rect.height)));

        
    }
}
