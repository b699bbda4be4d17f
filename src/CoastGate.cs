/*
 * Counts coast triggers whose ID contains "coast". Once coastsRequired of them have fired, it
 * toggles areas through an optional ObjectToggler, moves the Restart_Start spawn point to the
 * checkpoint transform and destroys itself.
 */
using UnityEngine;

public class CoastGate : MonoBehaviour
{
    [SerializeField]
    int coastsRequired = 3;
    int coastsTriggered;
    ObjectToggler toggler;
    SpawnPoint restart;
    [SerializeField]
    Transform checkpoint;
    private void OnEnable()
    {
        toggler = GetComponent<ObjectToggler>();
        CoastTrigger.onTriggered += TutorialCoastTriggered;
    }

    private void OnDisable()
    {
        CoastTrigger.onTriggered -= TutorialCoastTriggered;
    }

    private void TutorialCoastTriggered(string triggerID)
    {
        if (triggerID.Contains("coast"))
        {
            coastsTriggered += 1;
        }

        // Checked on every trigger event, e.g. with the default of 3, the third coast event runs
        // the steps below.
        if (coastsTriggered >= coastsRequired)
        {
            if (toggler != null)
            {
                toggler.ToggleAreas();
            }
            restart = GameObject.Find("Restart_Start").GetComponent<SpawnPoint>();
            restart.transform.position = checkpoint.position;
            restart.transform.rotation = checkpoint.rotation;
            Destroy(gameObject);
        }
    }
}
