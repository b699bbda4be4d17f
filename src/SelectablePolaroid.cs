/*
 * Mirrors a selected flag onto the Animator's "selected" bool, snapping to the matching state on
 * Awake; it can also reorder itself among siblings and raise an inspector event.
 */
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Events;

public class SelectablePolaroid : MonoBehaviour
{
    [SerializeField] private UnityEvent onSelect;

    private bool _selected;
    private Animator anim;

    public bool selected
    {
        get { return _selected; }
        set
        {
            _selected = value;
            // anim stays null until InitializeSelection runs, so setting selected before then only
            // stores the value.
            anim?.SetBool("selected", _selected);
        }
    }

    private void Awake()
    {
        InitializeSelection();
    }

    public void InitializeSelection()
    {
        anim = GetComponent<Animator>();

        // Normalized time 0 starts the chosen state from its beginning at once.
        if(selected)
            anim.Play("selected", -1, 0f);
        else
            anim.Play("deselected", -1, 0f);
    }

    public void BringToFront()
    {
        transform.SetAsLastSibling();
    }

    public void BringToBack()
    {
        transform.SetAsFirstSibling();
    }

    public void MakeSelection()
    {
        onSelect.Invoke();
    }
}
