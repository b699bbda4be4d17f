/*
 * Phone video viewer. While enabled it listens for WifiGoal.onWifiCollected and loads the
 * collected clip from the selected character's clip list into the VideoPlayer, along with the
 * rider avatar, @name and caption. Pushing plays the slide-up animation and popping stops the
 * video. Cancel pops the screen.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.Video;

public class PhoneScreen : UIScreen {

    [SerializeField]
    VideoPlayer phoneScreen;

    [SerializeField]
    PhoneClip currentClip;

    [SerializeField]
    Text riderName, postCaption;

    [SerializeField]
    Image riderAvatar;

    private bool clipIsPlaying = false;

    Animator anim;

    public void Awake() {
        anim = GetComponent<Animator>();
    }

    protected override void Update() {
        base.Update();

        if (GameManager.Instance.player.GetButtonDown("UICancel")) {
            ScreenManager.Instance.Pop<PhoneScreen>();
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
        // The subscription lasts only while enabled; OnDisable removes it, so a disabled screen
        // ignores collected wifi.
        WifiGoal.onWifiCollected += SetClip;
    }

    protected override void OnDisable() {
        base.OnDisable();
        WifiGoal.onWifiCollected -= SetClip;
    }

    public override void OnPush() {
        base.OnPush();
        if (anim != null) {
            anim.Play("slide-up-anim");
        }
    }

    public override void OnPop() {
        base.OnPop();
        if (anim != null) {
            StopClip();
        }
    }

    public void SetClip(int newClipID) {
        // Accepts IDs 0 to clips.Length-1: with three clips, 2 loads, while 3 or -1 only logs a
        // warning.
        if (newClipID > -1 && newClipID < GameManager.Instance.selectedCharacter.clips.Length) {
            currentClip = GameManager.Instance.selectedCharacter.clips[newClipID];
            LoadClip();
        } else {
            Debug.LogWarning("Invalid clip");
        }
    }

    /// <summary>
    /// Assigns the clip and post details without starting playback.
    /// </summary>
    void LoadClip() {
        phoneScreen.clip = currentClip.clip;
        riderAvatar.sprite = currentClip.rider.headshot;
        riderName.text = "@" + currentClip.rider.riderName;
        postCaption.text = currentClip.caption;
    }

    /// <summary>
    /// Plays only when a clip is set, and resets gc.lastCollectedClip to -1.
    /// </summary>
    void PlayClip() {
        if (currentClip != null) {
            phoneScreen.Play();
            clipIsPlaying = true;
            GameManager.Instance.gc.lastCollectedClip = -1;
        }
    }

    void StopClip() {
        phoneScreen.Stop();
        clipIsPlaying = false;
    }
}
