/*
 * Turns one set of scene objects on and then another set off in a single call, so an object listed
 * in both arrays ends up inactive.
 */
using UnityEngine;

public class ObjectToggler : MonoBehaviour 
{
    [SerializeField]
    private GameObject[] thingsToEnable, thingsToDisable;

    public void ToggleAreas()
    {
        if(thingsToEnable != null || thingsToEnable.Length != 0)
        {
            foreach (GameObject thing in thingsToEnable) 
            {
                thing.SetActive(true);
            }
        }

        if(thingsToDisable != null || thingsToDisable.Length != 0)
        {
            foreach (GameObject thing in thingsToDisable) 
            {
                thing.SetActive(false);
            }
        }
    }
}
