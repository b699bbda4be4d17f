/*
 * Orients a trail particle system with the parent rider each frame and emits only while the rider
 * is grounded.
 */
using UnityEngine;

public class SpecialTrail : MonoBehaviour
{
    private MovementController move;
    private ParticleSystem trail;
    private ParticleSystem.MainModule main;
    private ParticleSystem.EmissionModule emission;

    // Start is called before the first frame update
    void Start()
    {
        move = GetComponentInParent<MovementController>();
        trail = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        // The module structs are re-read each frame; setting their properties applies straight to
        // the particle system.
        main = trail.main;
        emission = trail.emission;
        // Start rotation is in radians, so the rider's Euler angles are converted; the yaw gets 90
        // degrees added before conversion.
        main.startRotationX = move.transform.rotation.eulerAngles.x * Mathf.Deg2Rad;
        main.startRotationY = (move.transform.rotation.eulerAngles.y + 90) * Mathf.Deg2Rad;
        main.startRotationZ = move.transform.rotation.eulerAngles.z * Mathf.Deg2Rad;

        if (move.grounded)
        {
            if (!emission.enabled)
            {
                emission.enabled = true;
            }
        }
        else
        {
            if (emission.enabled)
            {
                emission.enabled = false;
            }
        }
    }
}
