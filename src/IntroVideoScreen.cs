/*
 * Plays the intro video when pushed. Any button press, or the video reaching its end, leads to
 * StopVideo, which pops this screen. In demo builds StopVideo also clears the saved data, and in
 * every case it then pushes the main menu.
 */
using UnityEngine;
using UnityEngine.Video;

public class IntroVideoScreen : UIScreen {
    [SerializeField]
    private VideoPlayer video;
    [SerializeField]
    private AudioSource audio;

    public override void OnPush() {
        base.OnPush();
        StartVideo();
    }

    protected override void Update() {
        base.Update();

        if (GameManager.Instance.player.GetAnyButtonDown()) {
            StopVideo();
        }
    }
    private void StartVideo() {
        audio.volume = 1f;
        // VideoOver is added on every push, so the end of the video also runs StopVideo.
        video.loopPointReached += VideoOver;
        video.Play();
    }
    private void StopVideo() {
        video.Stop();
        ScreenManager.Instance.Pop<IntroVideoScreen>();

        if (GameManager.Instance.version.demo) {
            GameManager.Instance.saver.ClearData();
        }

        ScreenManager.Instance.Push<MainMenuScreen>();
    }

    private void VideoOver(VideoPlayer vp) {
        // The audio is silenced when the video ends on its own, before the same shutdown path as a
        // skip.
        audio.volume = 0f;
        StopVideo();
    }
}
