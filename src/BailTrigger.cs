/*
 * When a collider carrying a MovementController enters this trigger, that rider is forced to bail
 * and a random sound plays.
 */
using UnityEngine;

public class BailTrigger : MonoBehaviour
{
    RandomSFX sfx;
    void Awake()
    {
        sfx = GetComponent<RandomSFX>();
    }

    void OnTriggerEnter(Collider other)
    {
        MovementController mc = other.GetComponent<MovementController>();
        if (mc != null)
        {
            mc.ForceBail();
            sfx.PlaySFX();
        }
    }
}
