/*
 * The startup screen: pushing it sets the skybox and starts the startup music. Confirm sets the
 * animator's insert flag, and DiscInserted then pushes BiosScreen, pops this screen and clears the
 * flag. Holding cancel and start together stops the music and jumps to the main menu, first
 * clearing saved data in the demo build.
 */
using UnityEngine;
using UnityEngine.Audio;
using Rewired;

public class InsertDiscScreen : UIScreen
{
    Animator discAnim;

    [SerializeField]
    Material skybox;

    [SerializeField]
    AudioClip startupMusic;

    [SerializeField]
    AudioMixerGroup musGroup;

    void Awake()
    {
        discAnim = GetComponent<Animator>();

        discAnim?.SetBool("insert", false);
    }

    public override void OnPush()
    {
        base.OnPush();

        RenderSettings.skybox = skybox;

        StartMusic();
    }

    public override void OnPop()
    {
        base.OnPop();
    }

    // Update is called once per frame
    void Update()
    {
        // Both buttons are checked as held, not just pressed this frame, so the skip runs on every
        // frame the pair stays down.
        if (GameManager.Instance.player.GetButton("UICancel") && GameManager.Instance.player.GetButton("UIStart"))
        {
            SkipIntro();
        }

        if (GameManager.Instance.player.GetButtonDown("UIConfirm"))
        {
            InsertDisc();
        }
    }

    void StartMusic()
    {
        MusicManager.PlayMusicClip(startupMusic, 0, true, musGroup);
    }

    public void StopMusic()
    {
        MusicManager.StopMusic();
    }

    void InsertDisc()
    {
        discAnim?.SetBool("insert", true);
        return;
    }

    void SkipIntro()
    {
        StopMusic();

        if (GameManager.Instance.version.demo)
        {
            // If this is the demo, clear the data if the player saved anything
            GameManager.Instance.saver.ClearData();
        }

        ScreenManager.Instance.Push<MainMenuScreen>();
    }

    public void DiscInserted()
    {
        ScreenManager.Instance.Push<BiosScreen>();
        ScreenManager.Instance.Pop<InsertDiscScreen>();

        discAnim?.SetBool("insert", false);
    }
}
