using System;

/// <summary>
/// Phone popup with one button; its button runs OnButton1Click of GenericPopupPhone.
/// </summary>
public class GenericPopupOne : GenericPopupPhone
{
    /// <summary>
    /// The callback may be null; the button then only closes the popup.
    /// </summary>
    public void Init(string title, string description, string button, Action callback)
    {
        titleLabel.text = title;
        descriptionLabel.text = description;
        button1Label.text = button;

        button1Callback = callback;
        button2Callback = null;
    }
}
