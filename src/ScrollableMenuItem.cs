/*
 * One entry of a scrollable menu. Each frame it compares its inspector-set thisIndex with the
 * parent controller's selectionIndex to drive the animator's selected flag. Select, called by the
 * controller on confirm, fires the item's UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class ScrollableMenuItem : MonoBehaviour
{
    public ScrollableMenuController scrollableController;
    public int thisIndex;
    public Animator animator;
    public bool selected;
    public UnityEvent OnSelectItem;

    // Start is called before the first frame update
    void Start()
    {
        scrollableController = GetComponentInParent<ScrollableMenuController>();
        animator = GetComponent<Animator>();
    }

    public void Select()
    {
        if (OnSelectItem != null)
            OnSelectItem.Invoke();
    }

    // Update is called once per frame
    void Update()
    {
        if (scrollableController.selectionIndex == thisIndex)
        {
            selected = true;
            animator.SetBool("selected", true);
        }
        else
        {
            selected = false;
            animator.SetBool("selected", false);
        }
    }
}
