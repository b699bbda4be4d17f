/*
 * Exposes one call that pushes the main menu screen.
 */
using UnityEngine;

public class ElnozaLogoAnimController : MonoBehaviour
{
	public void PushMenu()
    {
		ScreenManager.Instance.Push<MainMenuScreen>();
	}
}
