/*
 * Plays the intro channel-change animation and lets the confirm input jump forward to the next of
 * four fixed points in it. It also starts and stops an off-air beep, and replaces itself with
 * InsertDiscScreen when the animation ends.
 */
using UnityEngine;

public class BroughtByScreen : UIScreen
{
    [SerializeField] private AudioSource offAirBeep;
    [SerializeField] private Animator anim;
    private AnimatorStateInfo animState;

    /// <summary>
    /// These are normalized times in the clip, from 0 at its start to 1 at its end, that mark where
    /// each channel segment begins.
    /// </summary>
    private const float gammaChannelTime = .1773103f;
    private const float copyrightChannelTime = .3563289f;
    private const float offAirTime = .8210626f;
    private const float endStaticTime = .9940429f;

    private void Start() {
        anim = GetComponent<Animator>();
        animState = anim.GetCurrentAnimatorStateInfo(0);
    }

    protected override void Update() {
        if(GameManager.Instance.player.GetButtonDown("UIConfirm")) {
            
            // The state is read fresh at press time so SkipChannel compares against the current
            // playback position.
            animState = anim.GetCurrentAnimatorStateInfo(0);
            SkipChannel();
        }
    }

    private void OnAnimOver() {
        ScreenManager.Instance.Pop<BroughtByScreen>();
        ScreenManager.Instance.Push<InsertDiscScreen>();
    }

    private void OnStartOffAir() {
        offAirBeep.Play();
    }

    private void OnEndOffAir() {
        offAirBeep.Stop();
    }

    private void SkipChannel()
    {
        // Jumps to the first mark still ahead. For example, at 0.25 it plays from 0.3563, and at
        // or past 0.994 nothing happens.
        if(animState.normalizedTime < gammaChannelTime)
        {
            anim.Play("weird-ghosts-channel-change", 0, gammaChannelTime);

        }else if(animState.normalizedTime < copyrightChannelTime)
        {
            anim.Play("weird-ghosts-channel-change", 0, copyrightChannelTime);

        }
        else if (animState.normalizedTime < offAirTime)
        {
            anim.Play("weird-ghosts-channel-change", 0, offAirTime);

        }else if (animState.normalizedTime < endStaticTime)
        {
            anim.Play("weird-ghosts-channel-change", 0, endStaticTime);
        }
    }

    private void LogFrameNumber() {
        if (anim != null) {
            animState = anim.GetCurrentAnimatorStateInfo(0);
            Debug.Log("ANIMATION TIME IS " + animState.normalizedTime);
        }
    }
}
