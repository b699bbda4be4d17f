/*
 * When a collider with a PlayerController enters the trigger, every object in thingsToEnable is
 * activated and every object in thingsToDisable is deactivated. The component then removes itself,
 * so the switch happens once.
 */
using UnityEngine;

public class ToggleObjectsTrigger : MonoBehaviour
{   
    [SerializeField] private GameObject[] thingsToEnable;
    [SerializeField] private GameObject[] thingsToDisable;

    private void ToggleAreas()
    {
        // Enable things
        if (thingsToEnable != null || thingsToEnable.Length > 0)
        {
            foreach(GameObject obj in thingsToEnable)
            {
                obj.SetActive(true);
            }
        }

        // Disable things
        if (thingsToDisable != null || thingsToDisable.Length > 0)
        {
            foreach (GameObject obj in thingsToDisable)
            {
                obj.SetActive(false);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.GetComponent<PlayerController>())
        {
            ToggleAreas();
            // Only this component is destroyed; the collider and GameObject stay, and later
            // entries find no handler.
            Destroy(this);
        }
    }
}
