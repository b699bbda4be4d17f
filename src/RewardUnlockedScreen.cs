/*
 * Phone screen announcing an unlocked reward. Initialize shows the first rider's headshot and
 * name, or the reward's congratulations text. Pushing plays the unlock sound, and the buttons lead
 * on to rider select, the cheat list or the game end screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;

public class RewardUnlockedScreen : PhoneUIScreen {

    Unlockable reward;

    [SerializeField]
    TextMeshProUGUI unlockText;

    [SerializeField]
    Image riderDisplay;

    SingleSFX unlockSFX;

    /// <summary>
    /// SingleSFX is optional; without it the push is silent.
    /// </summary>
    private void Awake() {
        unlockSFX = GetComponent<SingleSFX>();
    }

    protected override void OnEnable() {
        base.OnEnable();
    }

    protected override void OnDisable() {
        base.OnDisable();
    }

    public override void OnPush() {
        base.OnPush();
        unlockSFX?.PlaySound();
    }

    public void Initialize(Unlockable newReward) {
        // Only the first rider is shown; an empty or null first entry shows the reward's
        // congratsMessage and keeps the old sprite.
        if (newReward.riders.Length > 0 && newReward.riders[0] != null) {
            riderDisplay.sprite = newReward.riders[0].headshot;
            unlockText.text = newReward.riders[0].riderName;
        } else {
            unlockText.text = newReward.congratsMessage;
        }
    }

    /// <summary>
    /// Returns to rider select only in Career mode; the sound plays in every mode.
    /// </summary>
    public void OnChangeRiderButton() {
        if (GameManager.Instance.gameMode == GameManager.GameMode.Career) {
            GameManager.Instance.ReturnToRiderSelect();
        }
        GameManager.Instance.sfx.PlayMenuLevelSelect();
    }

    /// <summary>
    /// Pops this screen before pushing the next, so the reward screen is replaced rather than left
    /// underneath.
    /// </summary>
    public void OnEnableCheatsButton() {
        ScreenManager.Instance.Pop<RewardUnlockedScreen>();
        ScreenManager.Instance.Push<CheatListScreen>();
    }

    /// <summary>
    /// Same swap, this time to GameEndScreen.
    /// </summary>
    public void OnMaybeLaterButton() {
        ScreenManager.Instance.Pop<RewardUnlockedScreen>();
        ScreenManager.Instance.Push<GameEndScreen>();
    }
}
