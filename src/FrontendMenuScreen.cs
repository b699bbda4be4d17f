/*
 * Base for frontend menu screens that keeps the menu background up: pushing one shows it if
 * hidden, and leaving for any screen that is neither a frontend menu nor a frontend phone screen
 * hides it.
 */
using UnityEngine;
using TMPro;

public class FrontendMenuScreen : UIScreen
{
    public override void OnPush()
    {
        // Checked before base.OnPush so the background is active first.
        if (!ScreenManager.Instance.GetScreenInstance<MenuBGScreen>().isActiveAndEnabled)
        {
            ScreenManager.Instance.Show<MenuBGScreen>();
        }

        base.OnPush();
    }

    public override void OnLeave(UIScreen toScreen)
    {
        base.OnLeave(toScreen);

        if (!(toScreen is FrontendMenuScreen) && !(toScreen is FrontendPhoneUIScreen))
        {
            ScreenManager.Instance.Hide<MenuBGScreen>();
        }
    }
}
