using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every screen that ScreenManager pushes, pops, shows and hides. The base handles no
/// input: each screen pops itself on UICancel.
/// </summary>
public class UIScreen : MonoBehaviour
{
    [SerializeField]
    protected Selectable firstSelected;

    protected virtual void OnEnable()
    {
        // Screens that skip base.OnEnable select their first button by hand.
        if (firstSelected != null)
        {
            firstSelected.Select();
        }
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void Update()
    {
    }

    // Runs last in a push, after the screen is active, so callers can chain on the returned screen.
    public virtual void OnPush()
    {
    }

    // Runs while the screen is still active, just before it is deactivated.
    public virtual void OnPop()
    {
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnHide()
    {
    }

    // This screen was on top and toScreen is pushed over it.
    public virtual void OnLeave(UIScreen toScreen)
    {
    }

    // This screen is on top again after fromScreen was popped.
    public virtual void OnReturn(UIScreen fromScreen)
    {
    }
}
