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
    private void Awake() {
        // Kept while the arrow is hidden, so a restart can bring it back.
        GameManager.onRestartGame += ReInitialize;
    }
    private void OnDestroy() {
        GameManager.onRestartGame -= ReInitialize;
    }
    private void OnEnable() {
        anim = GetComponentInChildren<Animator>();
        CoastTrigger.onTriggered += TutorialCoastTriggered;
    }
    private void OnDisable() {
        CoastTrigger.onTriggered -= TutorialCoastTriggered;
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
    /// Deactivating unsubscribes through OnDisable from coasts; a restart brings the arrow back.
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
