/*
 * Plays a random sound from the RandomSFX on this object when a collider carrying a
 * MovementController enters.
 */
using UnityEngine;

public class HonkTrigger : MonoBehaviour
{
    RandomSFX sfx;

    void Awake()
    {
        sfx = GetComponent<RandomSFX>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<MovementController>())
        {
            sfx.PlaySFX();
        }
    }
}
