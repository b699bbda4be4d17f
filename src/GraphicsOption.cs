/*
 * A selectable menu row that steps a setting left or right with the UI horizontal axis while it is
 * highlighted. It calls the previousFunc or nextFunc events assigned in the Inspector, and the
 * confirm button also steps forward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GraphicsOption : Selectable
{
    /// <summary>
    /// Latch that makes one push of the stick step only once: it is set on the first frame past the
    /// 0.1 dead zone and cleared only when the axis returns inside it while the row is highlighted.
    /// </summary>
    bool axisInUse = false;
    [SerializeField] private string[] options;

    private int selectedOption;

    [SerializeField] private UnityEvent previousFunc;
    [SerializeField] private UnityEvent nextFunc;

    private BaseEventData baseEvent;

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    void Update()
    {
        if (IsHighlighted(baseEvent))
        {
            float horizontal = GameManager.Instance.player.GetAxis("UIHorizontal");
            if (Mathf.Abs(horizontal) > 0.1f)
            {
                if (!axisInUse)
                {
                    axisInUse = true;
                    if (horizontal > 0f)
                    {
                        NextOption();
                    }
                    else if (horizontal < 0f)
                    {
                        PreviousOption();
                    }
                }
            }
            else
            {
                axisInUse = false;
            }

            if (GameManager.Instance.player.GetButtonDown("UIConfirm"))
            {
                nextFunc.Invoke();
            }
        }
    }

    private void NextOption()
    {
        nextFunc.Invoke();
    }

    private void PreviousOption()
    {
        previousFunc.Invoke();
    }
}
