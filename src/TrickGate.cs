/*
 * Opens a tutorial gate once enough trick arrows and at least one twist arrow have raised their
 * static onCollected events; opening moves the scene's "Restart_Start" spawn point to this gate's
 * checkpoint, toggles areas if an ObjectToggler is present, and destroys the gate.
 */
using UnityEngine;
using Rewired;

public class TrickGate : MonoBehaviour {
    TrickController tc;
    SpinTracker spin;
    ObjectToggler toggler;
    [SerializeField]
    int tricksRequired = 2;
    [SerializeField]
    Transform checkpoint;
    SpawnPoint restart;
    private void OnEnable() {
        toggler = GetComponent<ObjectToggler>();
        TutorialTrickArrow.onCollected += TrickCondition;
        TutorialTwistArrow.onCollected += TwistCondition;
    }
    private void OnDisable() {
        TutorialTrickArrow.onCollected -= TrickCondition;
        TutorialTwistArrow.onCollected -= TwistCondition;
    }
    int tricksDone;
    bool twistDone;
    void TrickCondition()
    {
        // Every trick arrow collection counts, so with tricksRequired 2, two trick collections
        // plus one twist open the gate in any order.
        tricksDone++;
        CompletionCheck();
    }
    void TwistCondition()
    {
        twistDone = true;
        CompletionCheck();
    }
    void CompletionCheck() {
        if (tricksDone >= tricksRequired && twistDone) {
            Open();
        }
    }
    void Open() {
        restart = GameObject.Find("Restart_Start").GetComponent<SpawnPoint>();
        restart.transform.position = checkpoint.position;
        restart.transform.rotation = checkpoint.rotation;

        if (toggler != null) {
            toggler.ToggleAreas();
        }
        Destroy(gameObject);
    }
}
