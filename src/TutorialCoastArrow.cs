using UnityEngine;

/// <summary>
/// Collected when a CoastTrigger reports an ID equal to arrowID. Nothing records collection, so
/// each matching coast replays the sound and animation.
/// </summary>
public class TutorialCoastArrow : MonoBehaviour {
    [SerializeField]
    string arrowID;
    Animator anim;
    [SerializeField]
    SingleSFX sfx;
    private void OnEnable() {
        anim = GetComponentInChildren<Animator>();
        CoastTrigger.onTriggered += TutorialCoastTriggered;
        GameManager.onRestartGame += ReInitialize;
    }
    private void OnDisable() {
        CoastTrigger.onTriggered -= TutorialCoastTriggered;
        GameManager.onRestartGame -= ReInitialize;
    }
    void TutorialCoastTriggered(string triggerID) {
        if (triggerID == arrowID) {
            Collect();
        }
    }
    void Collect() {
        sfx.PlaySound();
        if (anim != null) {
            anim.SetBool("collected", true);
        }
    }
    /// <summary>
    /// Deactivating unsubscribes through OnDisable, so this arrow also misses later restarts.
    /// </summary>
    public void DisableArrow() {
        gameObject.SetActive(false);
    }
    void ReInitialize() {
        gameObject.SetActive(true);
        if (anim != null) {
            anim.SetBool("collected", false);
        }
    }
}
