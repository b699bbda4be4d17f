using UnityEngine;

/// <summary>
/// Collected when a Trigger fires with an ID exactly equal to arrowID.
/// </summary>
public class TutorialArrow : MonoBehaviour {
    [SerializeField]
    string arrowID;
    Animator anim;
    [SerializeField]
    SingleSFX sfx;
    bool collected;
    private void Awake() {
        // Kept while the arrow is hidden, so a restart can bring it back.
        GameManager.onRestartGame += ReInitialize;
    }
    private void OnDestroy() {
        GameManager.onRestartGame -= ReInitialize;
    }
    private void OnEnable() {
        anim = GetComponentInChildren<Animator>();
        Trigger.onTriggerFired += Triggered;
    }
    private void OnDisable() {
        Trigger.onTriggerFired -= Triggered;
    }
    void Triggered(string triggerID) {
        if (triggerID == arrowID) {
            Collect();
        }
    }
    void Collect() {
        collected = true;
        sfx.PlaySound();
        if (anim != null) {
            anim.SetBool("collected", true);
        }
    }
    /// <summary>
    /// Deactivating runs OnDisable, so a hidden arrow stops hearing triggers until a restart
    /// brings it back.
    /// </summary>
    public void DisableArrow() {
        gameObject.SetActive(false);
    }
    void ReInitialize() {
        gameObject.SetActive(true);
        collected = false;
        if (anim != null) {
            anim.SetBool("collected", false);
        }
    }

}
