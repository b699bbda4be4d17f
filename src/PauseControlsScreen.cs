/*
 * Pause submenu for controls. Cancel or the return button plays the back sound and pops this
 * screen, and the remap button plays the confirm sound and pushes the control mapping screen on
 * top.
 */
using UnityEngine;

public class PauseControlsScreen : PhoneUIScreen
{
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
    public void OnRemapButton()
    {
        GameManager.Instance.sfx.PlayMenuConfirm();
        ScreenManager.Instance.Push<ControlMappingScreen>();
    }

    //-------------------------------------------------------
    public void OnReturnButton()
    {
        GameManager.Instance.sfx.PlayMenuBack();
        ScreenManager.Instance.Pop();
    }
}
