/*
 * Entering the bush starts the rider's bush particle effect and plays a random sound. Leaving it
 * stops the effect.
 */
using UnityEngine;

[RequireComponent(typeof(RandomSFX))]
public class Bush : MonoBehaviour
{
    RandomSFX sfx;

    void Start()
    {
        sfx = GetComponent<RandomSFX>();
    }

    void OnTriggerEnter(Collider col)
    {

        MovementController mc = col.GetComponent<MovementController>();
        // The isPlaying check means that entering overlapping bushes neither restarts the effect
        // nor stacks extra sounds while the effect is already running.
        if (mc != null && mc.bushFX != null && !mc.bushFX.isPlaying && sfx != null)
        {
            mc.bushFX.Play();
            sfx.PlaySFX();
        }
    }

    void OnTriggerExit(Collider col)
    {
        MovementController mc = col.GetComponent<MovementController>();
        if (mc != null && mc.bushFX != null && mc.bushFX.isPlaying)
        {
            mc.bushFX.Stop();
        }
    }
}
