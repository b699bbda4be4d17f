/*
 * A phone-style frontend screen that shows the menu background on push when hidden and leaves it
 * untouched on leave, so moving here from a frontend menu keeps it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class FrontendPhoneUIScreen : PhoneUIScreen
{
    public override void OnPush()
    {
        if (!ScreenManager.Instance.GetScreenInstance<MenuBGScreen>().isActiveAndEnabled)
        {
           ScreenManager.Instance.Show<MenuBGScreen>();
        }

        base.OnPush();
    }

    public override void OnLeave(UIScreen toScreen)
    {
        base.OnLeave(toScreen);
    }
}
