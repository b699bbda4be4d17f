/*
 * Tracks which polaroid in a fixed array is selected, cycles through the array with wraparound,
 * and forwards confirmation to the selected entry.
 */
using UnityEngine;

public class PolaroidSelector : MonoBehaviour
{
    int selected = 0;

    [SerializeField]
    SelectablePolaroid[] selectables;

    public void InitializeSelection(int firstSelected = 0)
    {
        // Passing -1 keeps the current selection and only re-applies it; any other value first
        // deselects the old entry.
        if (firstSelected != -1)
        {
            selectables[selected].selected = false;
            selected = firstSelected;
        }
        for(int i = 0; i < selectables.Length; i++)
        {
            if(i == selected)
            {
                selectables[i].selected = true;
                selectables[i].InitializeSelection();
                // Moving it to the last sibling draws it above the other polaroids in UI order.
                BringForward(i);
            }
        }
    }

    void BringForward(int selectionID)
    {
        selectables[selectionID].transform.SetAsLastSibling();
    }

    void BringBackward(int selectionID)
    {
        selectables[selectionID].transform.SetAsFirstSibling();
    }

    public void ConfirmSelection()
    {
        selectables[selected].MakeSelection();
    }

    public void NextSelection()
    {
        selectables[selected].selected = false;
        selected++;
        // Wraps past the end: with 4 entries, index 3 goes to 0, and PreviousSelection takes 0
        // back to 3.
        if (selected >= selectables.Length) selected = 0;
        selectables[selected].selected = true;
    }

    public void PreviousSelection()
    {
        selectables[selected].selected = false;
        selected--;
        if (selected < 0) selected = selectables.Length - 1;
        selectables[selected].selected = true;
    }
}
