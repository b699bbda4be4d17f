/*
 * Base class for phone screens that adds a phone click sound to UIScreen. On any frame where one
 * of the listed UI actions or any button goes down, Update plays the phone button sound. The other
 * overrides only pass through to UIScreen. Subclasses get the sound as long as their Update calls
 * base.Update.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;
using UnityEngine.UI;

public class PhoneUIScreen : UIScreen {

    /// <summary>
    /// Not read in this class.
    /// </summary>
    public bool quietPush = false;

    protected override void OnEnable() {
        base.OnEnable();
    }
    protected override void OnDisable() {
        base.OnDisable();
    }

    protected override void Update() {
        base.Update();

        // Because all the conditions share one if, several buttons pressed in the same frame still
        // give a single sound.
        if (GameManager.Instance.player.GetButtonDown("UIVertical") ||
            GameManager.Instance.player.GetNegativeButtonDown("UIVertical") ||
            GameManager.Instance.player.GetButtonDown("UIHorizontal") ||
            GameManager.Instance.player.GetNegativeButtonDown("UIHorizontal") ||
            GameManager.Instance.player.GetButtonDown("UIConfirm") ||
            GameManager.Instance.player.GetButtonDown("UICancel") ||
            GameManager.Instance.player.GetAnyButtonDown()) {
            GameManager.Instance.sfx.PlayPhoneButton();
        }
    }

    public override void OnShow() {
        base.OnShow();
    }
    public override void OnHide() {
        base.OnHide();
    }

    public override void OnPush() {
        base.OnPush();
    }
    public override void OnPop() {
        base.OnPop();
    }

    public override void OnLeave(UIScreen toScreen) {
        base.OnLeave(toScreen);
    }

    public override void OnReturn(UIScreen fromScreen) {
        base.OnReturn(fromScreen);
    }
}
