/*
 * Plays the attached AudioSource whenever a collider carrying a MovementController enters this
 * object's trigger.
 */
using UnityEngine;

public class SplashZone : MonoBehaviour
{
    private UnityEngine.ParticleSystem splash;
    private AudioSource sfx;

    private void Start()
    {
        sfx = GetComponent<AudioSource>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<MovementController>())
        {
            sfx.Play();
        }
    }
}
