/*
 * Flips an ambient sound portal on or off each time a wallplant trigger fires with the matching
 * ID; other IDs are ignored.
 */
using UnityEngine;

public class DoorPortalToggle : MonoBehaviour
{
    [SerializeField] private string triggerID;
    [SerializeField] private AmbientSFXPortal portal;

    private void Toggle(string incomingID)
    {
        if(incomingID == triggerID && portal != null) {
            portal.enabled = !portal.enabled;
        }
    }

    private void OnEnable()
    {
        WallplantTrigger.onTriggered += Toggle;
    }

    private void OnDisable()
    {
        WallplantTrigger.onTriggered -= Toggle;
    }
}
