/*
 * A confirmation popup that counts down ten seconds once pushed, and reverts by itself if not
 * confirmed. Init sets the labels and callbacks, and OnPush starts the countdown. Both buttons
 * stop the countdown, pop the screen and then run their own callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResolutionChangedPopup : FrontendMenuScreen
{
    Coroutine revertCountdown;

    public Text titleLabel;
    public Text descriptionLabel;
    public Text button1Label;
    public Text button2Label;

    protected Action button1Callback;
    protected Action button2Callback;

    public void Init(string title, string description, string button1Text = "Ok", string button2Text = "Cancel", Action callback1 = null, Action callback2 = null)
    {
        titleLabel.text = title;
        descriptionLabel.text = description;
        button1Label.text = button1Text;
        button2Label.text = button2Text;

        button1Callback = callback1;
        button2Callback = callback2;
    }

    public override void OnPush()
    {
        base.OnPush();
        revertCountdown = StartCoroutine(RevertCountdown());
    }

    IEnumerator RevertCountdown()
    {
        float defaultTime = 10f;
        float timer = defaultTime;
        while (timer > 0f)
        {
            timer -= Time.deltaTime;
            // When time runs out, the timer is clamped to 0 and the revert path runs as if the
            // revert button were clicked.
            if (timer < 0) 
            {
                timer = 0;
                OnRevertClick();
            }
            // Adding 1 before flooring rounds the count up, so 9.3 seconds left shows 10 and 0.4
            // shows 1; this overwrites the description set by Init.
            descriptionLabel.text = "Reverting in " + Mathf.FloorToInt(timer+1f) + " seconds";
            yield return null;
        }
        yield return null;
    }

    public void OnConfirmClick()
    {
        StopCoroutine(revertCountdown);
        ScreenManager.Instance.Pop<ResolutionChangedPopup>();

        if (button1Callback != null)
            button1Callback();
    }

    public void OnRevertClick()
    {
        StopCoroutine(revertCountdown);
        ScreenManager.Instance.Pop<ResolutionChangedPopup>();

        if (button2Callback != null)
            button2Callback();
    }
}
