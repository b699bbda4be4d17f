/*
 * Counts wall-tap triggers in a tutorial section. Once enough are hit, it toggles areas, moves the
 * Restart_Start spawn point to the checkpoint and then destroys itself.
 */
using UnityEngine;

public class WalltapGate : MonoBehaviour
{
    private int tapsTriggered;

    [SerializeField] private int tapsRequired = 4;
    [SerializeField] private Transform checkpoint;

    private ObjectToggler toggler;
    private SpawnPoint restart;

    private void OnEnable()
    {
        toggler = GetComponent<ObjectToggler>();
        WallplantTrigger.onTriggered += TutorialWallplantTriggered;
    }

    private void OnDisable()
    {
        WallplantTrigger.onTriggered -= TutorialWallplantTriggered;
    }

    private void TutorialWallplantTriggered(string triggerID)
    {
        // Any trigger ID containing "walltap" counts, and hitting the same trigger again counts
        // again.
        if (triggerID.Contains("walltap"))
        {
            tapsTriggered++;
        }

        // Checked on every trigger event, including ones whose ID did not match.
        if (tapsTriggered >= tapsRequired)
        {
            if (toggler != null)
            {
                toggler.ToggleAreas();
            }

            restart = GameObject.Find("Restart_Start").GetComponent<SpawnPoint>();
            restart.transform.position = checkpoint.position;
            restart.transform.rotation = checkpoint.rotation;

            // Destroying the gate runs OnDisable, which unsubscribes the handler so the gate
            // cannot fire a second time.
            Destroy(gameObject);
        }
    }
}
