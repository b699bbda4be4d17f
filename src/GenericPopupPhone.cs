/*
 * A two-button popup screen: Init fills its labels and stores one callback per button. Each click
 * pops the popup from the ScreenManager before running that button's callback.
 */
using System;
using TMPro;
using UnityEngine;

public class GenericPopupPhone : FrontendPhoneUIScreen
{

    public TMP_Text titleLabel;
    public TMP_Text descriptionLabel;
    public TMP_Text button1Label;
    public TMP_Text button2Label;

    protected Action button1Callback;
    protected Action button2Callback;

    /// <summary>
    /// Callbacks default to null, in which case a click only closes the popup; calling Init again
    /// replaces both.
    /// </summary>
    public void Init(string title, string description, string button1Text = "Ok", string button2Text = "Cancel", Action callback1 = null, Action callback2 = null)
    {
        titleLabel.text = title;
        descriptionLabel.text = description;
        button1Label.text = button1Text;
        button2Label.text = button2Text;

        button1Callback = callback1;
        button2Callback = callback2;
    }

    public void OnButton1Click()
    {
        ScreenManager.Instance.Pop<GenericPopupPhone>();

        if (button1Callback != null)
            button1Callback();
    }

    public void OnButton2Click()
    {
        ScreenManager.Instance.Pop<GenericPopupPhone>();

        if (button2Callback != null)
            button2Callback();
    }
}
