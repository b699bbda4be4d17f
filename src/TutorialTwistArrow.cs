/*
 * A tutorial arrow collected by a twist of at least 180 degrees, read from the player's
 * SpinTracker each time SpinTracker raises onTwistIterated. Collecting plays a sound, sets the
 * animator's "collected" flag and raises the static onCollected event that TrickGate uses. A game
 * restart reactivates it and clears collected.
 */
using System;
using UnityEngine;
using Rewired;

public class TutorialTwistArrow : MonoBehaviour {
    [SerializeField]
    string arrowID;
    Animator anim;
    [SerializeField]
    SingleSFX sfx;
    TrickController tc;
    SpinTracker spin;
    bool collected;
    public static event Action onCollected;
    private void Awake()
    {
        // Kept while the arrow is hidden, so a restart can bring it back.
        GameManager.onRestartGame += ReInitialize;
    }
    private void OnDestroy()
    {
        GameManager.onRestartGame -= ReInitialize;
    }
    private void OnEnable()
    {
        anim = GetComponentInChildren<Animator>();
        SpinTracker.onTwistIterated += TutorialTwistTriggered;
    }
    private void OnDisable()
    {
        SpinTracker.onTwistIterated -= TutorialTwistTriggered;
    }
    void TutorialTwistTriggered()
    {
        // The spin tracker is fetched from the player's TrickController on the first twist event
        // and then reused.
        if(spin == null)
        {
            GetSpinTracker();
        }
        // The magnitude is used, so a spin of -200 collects while 150 does not; the collected flag
        // keeps later twists from raising onCollected again until a restart.
        if (Mathf.Abs(spin.currentSpin) >= 180f && collected == false)
        {
            Collect();
        }
    }
    void GetSpinTracker()
    {
        tc = GameManager.Instance.mc.GetComponent<TrickController>();
        if(tc != null)
        {
            spin = tc.spinTracker;
        }
    }
    void Collect()
    {
        collected = true;
        sfx.PlaySound();
        if (anim != null)
        {
            anim.SetBool("collected", true);
        }
        if (onCollected != null)
        {
            onCollected();
        }
    }
    public void DisableArrow()
    {
        gameObject.SetActive(false);
    }
    void ReInitialize()
    {
        collected = false;
        gameObject.SetActive(true);
        if (anim != null)
        {
            anim.SetBool("collected", false);
        }
    }
}
