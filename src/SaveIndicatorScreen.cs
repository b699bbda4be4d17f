using System.Collections;
using UnityEngine;

/// <summary>
/// Shown beside the stack while the game saves; it hides itself after showTime seconds.
/// </summary>
public class SaveIndicatorScreen : UIScreen
{
    [SerializeField]
    private float showTime = 1.5f;

    private Coroutine hideRoutine;

    public override void OnShow()
    {
        base.OnShow();
        // Another save while shown starts the time again.
        if (hideRoutine != null)
        {
            StopCoroutine(hideRoutine);
        }
        hideRoutine = StartCoroutine(DoHide());
    }

    // Real time, so it also hides while the game is paused.
    IEnumerator DoHide()
    {
        yield return new WaitForSecondsRealtime(showTime);
        hideRoutine = null;
        ScreenManager.Instance.Hide<SaveIndicatorScreen>();
    }
}
