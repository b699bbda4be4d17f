/*
 * Return plays the back sound and pops this screen; remap plays the confirm sound and pushes
 * ControlMappingScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlOptionsScreen : UIScreen
{
    public void OnReturnButton()
    {
        GameManager.Instance.sfx.PlayMenuBack();
        ScreenManager.Instance.Pop();
    }

    public void OnRemapButton()
    {
        GameManager.Instance.sfx.PlayMenuConfirm();
        ScreenManager.Instance.Push<ControlMappingScreen>();
    }
}
