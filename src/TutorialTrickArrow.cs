/*
 * A tutorial arrow collected by an aerial trick whose button matches triggerType; collecting plays
 * a sound, sets the animator's "collected" flag and raises the static onCollected event that
 * TrickGate counts. It stops listening for tricks while disabled, but a restart still reactivates
 * it, even after DisableArrow.
 */
using System;
using UnityEngine;
using Rewired;

public class TutorialTrickArrow : MonoBehaviour {
    [SerializeField]
    string arrowID;
    Animator anim;
    [SerializeField]
    SingleSFX sfx;
    [SerializeField]
    ButtonInput.ButtonName triggerType;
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
        TrickController.onAerialTrick += TutorialTrickTriggered;
    }
    private void OnDisable()
    {
        TrickController.onAerialTrick -= TutorialTrickTriggered;
    }
    void TutorialTrickTriggered(Trick trick)
    {
        // No collected flag guards this, so each matching trick while enabled raises onCollected
        // again.
        if (trick.data.Button == triggerType)
        {
            Collect();
        }
    }
    void Collect()
    {
        sfx.PlaySound();
        if (anim != null)
        {
            anim.SetBool("collected", true);
        }
        if(onCollected != null)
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
        gameObject.SetActive(true);
        if (anim != null)
        {
            anim.SetBool("collected", false);
        }
    }
}
