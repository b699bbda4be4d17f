using UnityEngine;

/// <summary>
/// Collected when a WallplantTrigger reports an ID equal to arrowID. Nothing records collection, so
/// each matching tap replays the sound and animation.
/// </summary>
public class TutorialWalltapArrow : MonoBehaviour {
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
        WallplantTrigger.onTriggered += TutorialWallplantTriggered;
    }
    private void OnDisable() {
        WallplantTrigger.onTriggered -= TutorialWallplantTriggered;
    }
    void TutorialWallplantTriggered(string triggerID) {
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
    /// Deactivating unsubscribes through OnDisable from taps; a restart brings the arrow back.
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
