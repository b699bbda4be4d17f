/*
 * Hub for the options screens: each button pushes one options sub-screen, mostly with the confirm
 * sound, and the return button pops back to the previous screen.
 */
using UnityEngine;

public class MainOptionsScreen : FrontendMenuScreen {
    protected override void Update() {
        base.Update();
        // UICancel is checked every frame and goes through OnReturnButton, so it plays the same
        // back sound and pop as the on-screen button.
        if (GameManager.Instance.player.GetButtonDown("UICancel")) {
            OnReturnButton();
        }
    }

    public void OnControlsButton() {
        GameManager.Instance.sfx.PlayMenuConfirm();
        ScreenManager.Instance.Push<ControlOptionsScreen>();
    }
    public void OnSoundButton() {
        GameManager.Instance.sfx.PlayMenuConfirm();
        ScreenManager.Instance.Push<AudioOptionsScreen>();
    }
    public void OnGameDataButton() {
        ScreenManager.Instance.Push<SaveDataOptionsScreen>();
    }
    public void OnFidelityButton() {
        GameManager.Instance.sfx.PlayMenuConfirm();
        ScreenManager.Instance.Push<FidelitySelectScreen>();
    }
    public void OnDisplayButton() {
        GameManager.Instance.sfx.PlayMenuConfirm();
        ScreenManager.Instance.Push<DisplayOptionsScreen>();
    }
    public void OnReturnButton() {
        GameManager.Instance.sfx.PlayMenuBack();
        ScreenManager.Instance.Pop();
    }
}
