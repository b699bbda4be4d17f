/*
 * Reacts to a wall-plant trigger whose ID matches machineID by playing its sound and, if it has a
 * particle system, emitting one particle. It listens to the trigger event only while enabled.
 */
using UnityEngine;
using TMPro;

public class TicketMachine : MonoBehaviour
{
    [SerializeField] private string machineID;

    private SingleSFX sfx;
    private ParticleSystem particle;

    private void Awake()
    {
        sfx = GetComponent<SingleSFX>();
        // GetComponentInChildren also searches this object itself; a null result only skips the
        // particle.
        particle = GetComponentInChildren<ParticleSystem>();
    }

    private void OnEnable()
    {
        WallplantTrigger.onTriggered += OnWalltapTriggered;
    }

    private void OnDisable()
    {
        WallplantTrigger.onTriggered -= OnWalltapTriggered;
    }

    private void OnWalltapTriggered(string triggerID)
    {
        if (triggerID == machineID)
        {
            sfx.PlaySound();

            if(particle != null)
            {
                particle.Emit(1);
            }
        }
    }
}
