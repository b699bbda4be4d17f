/*
 * Plays a single sound effect, taken from the same object in Awake, whenever a WallplantTrigger
 * fires with an ID equal to openerID; it moves nothing itself.
 */
using UnityEngine;
using UnityEngine.Events;

public class GarageOpener : MonoBehaviour
{
    [SerializeField] private string openerID;

    private SingleSFX sfx;
    private void Awake()
    {
        sfx = GetComponent<SingleSFX>();
    }
    private void OnEnable()
    {
        WallplantTrigger.onTriggered += OnOpenerTriggered;
    }
    private void OnDisable()
    {
        WallplantTrigger.onTriggered -= OnOpenerTriggered;
    }
    private void OnOpenerTriggered(string triggerID)
    {
        if(triggerID == openerID)
        {
            //play sound
            sfx.PlaySound();
        }

    }
}
