/*
 * Lifts the truck's animated part, through an Animator bool found on a child, and plays a dump
 * sound when a GrindTrigger fires with the ID "trash". A game restart lowers it again without
 * sound. Components are fetched in Start, while subscriptions are made in OnEnable.
 */
using UnityEngine;

public class GarbageTruck : MonoBehaviour
{
    private Animator anim;
    private GarbageTruckSFX sfx;

    private void OnEnable()
    {
        GameManager.onRestartGame += OnRestartGame;
        GrindTrigger.onTriggered += OnGrindTriggered;
    }
    private void OnDisable()
    {
        GameManager.onRestartGame -= OnRestartGame;
        GrindTrigger.onTriggered -= OnGrindTriggered;
    }
    private void Start()
    {
        anim = GetComponentInChildren<Animator>();
        sfx = GetComponent<GarbageTruckSFX>();
    }
    private void OnGrindTriggered(string triggerID)
    {
        // The ID is fixed in code, so every truck in a scene answers the same trigger.
        if(triggerID == "trash") //improper but time restraint
        {
            Lift();
        }
    }
    private void OnRestartGame()
    {
        ResetTrash();
    }
    private void ResetTrash() 
    {
        Lower();
    }
    private void Lift()
    {
        anim.SetBool("lift", true);
        sfx.PlayDumpTrash();
    }
    private void Lower()
    {
        anim.SetBool("lift", false);
    }
}
