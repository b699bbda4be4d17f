/*
 * Scrolls the credits text from textStart to textEnd over rollTime seconds, in a coroutine that
 * runs while the screen is active. The vertical UI axis can scrub it backward or forward, and
 * cancel pops the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreditsScreen : UIScreen
{
    public float rollTime;
    public float manualScrollIntensity;

    [SerializeField] private Transform textStart;
    [SerializeField] private Transform textEnd;
    [SerializeField] private Text creditsText;

    private Coroutine rollCredits;

    protected override void OnEnable()
    {
        // The coroutine is kept so OnDisable can stop it.
        rollCredits = StartCoroutine( RollCreditsText() );
    }

    protected override void OnDisable()
    {
        if (rollCredits != null)
        {
            StopCoroutine(rollCredits);
        }
    }

    protected override void Update()
    {
        if(GameManager.Instance.player.GetButtonDown("UICancel"))
        {
            OnReturnButton();
        }
    }

    public void OnReturnButton()
    {
        GameManager.Instance.sfx.PlayMenuBack();
        ScreenManager.Instance.Pop();

    }

    public IEnumerator RollCreditsText()
    {
        float curLerpTime = 0f;

        while (gameObject.activeInHierarchy)
        {
            // Axis input beyond a 0.1 dead zone replaces the automatic roll. Pushing up (positive)
            // moves the text back toward the start, and progress is clamped to the range 0 to
            // rollTime.
            if (Mathf.Abs(GameManager.Instance.player.GetAxis("UIVertical")) > .1f)
            {
                curLerpTime += -GameManager.Instance.player.GetAxis("UIVertical") * manualScrollIntensity * Time.deltaTime;
                if (curLerpTime < 0)
                    curLerpTime = 0f;
                else if (curLerpTime > rollTime)
                    curLerpTime = rollTime;
            }
            else
            {
                // Without input the roll advances one second of progress per real second and holds
                // at the end. For example, rollTime 60 with 30 s elapsed gives rate 0.5, halfway
                // between the two markers.
                curLerpTime += Time.deltaTime;
                if (curLerpTime > rollTime)
                    curLerpTime = rollTime;
            }

            float rate = curLerpTime / rollTime;

            creditsText.transform.position = Vector3.Lerp(textStart.position, textEnd.position, rate);

            yield return null;
        }
    }
}
