/*
 * Its new-game button plays the select sound and pushes the rider selection screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class CareerLoadScreen : UIScreen
{
    public void OnNewGameButton()
    {
        GameManager.Instance.sfx.PlayMenuSelect();
        ScreenManager.Instance.Push<RiderSelectScreen>();
    }
}
