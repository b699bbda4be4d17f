using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen size page of the pause options: one slider that resizes the game image.
/// </summary>
public class ScreenOptionsScreen : PhoneUIScreen
{
    [SerializeField] Slider screenSizeSlider;

    //-------------------------------------------------------
    protected override void OnEnable()
    {
        base.OnEnable();
        screenSizeSlider.value = GameManager.Instance.graphics.GetScreenSize();
    }

    //-------------------------------------------------------
    protected override void Update()
    {
        base.Update();
        if (GameManager.Instance.player.GetButtonDown("UICancel"))
        {
            OnReturnButton();
        }
    }

    //-------------------------------------------------------
    public void OnReturnButton()
    {
        ScreenManager.Instance.Pop();
    }

    //-------------------------------------------------------
    public void OnScreenSizeSliderChanged(float newVal)
    {
        // The controller applies the size through ScreenManager.SetScreenSize and keeps it in the
        // prefs.
        GameManager.Instance.graphics.UpdateScreenSize(newVal);
    }
}
