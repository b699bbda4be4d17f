/*
 * Keeps a breakable board still until Break hands it to physics with an impact velocity and a
 * spin, then deactivates it after a random lifetime. Initialize cancels any pending hide and
 * restores the pose saved in Awake, so the board can break again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody), typeof(MeshCollider))]
public class FenceBoard : MonoBehaviour
{
    [Tooltip("The target lifetime of the breakable object in seconds before it disappears")]
    [SerializeField]
    private float baseLifetime;

    [Tooltip("The variance of the lifetime of the breakable object in seconds. Base Life Time + or - Random(Zero to LifeVariance)")]
    [SerializeField]
    private float lifeVariance;

    [Tooltip("The upper and lower limit of the random torque applied to the breakable object when impacted")]
    [SerializeField]
    private float torqueRange;

    /// <summary>
    /// Rolled once in Awake, so a board spins the same way on every break; torqueRange 3 gives each
    /// axis a value between -3 and 3.
    /// </summary>
    private Vector3 breakTorque;
    private Vector3 initialPos;
    private Quaternion initialRot;
    private Rigidbody rb;

    public bool initialized = true;

    Coroutine hideRoutine;

    public void Awake()
    {
        breakTorque = new Vector3(Random.Range(-torqueRange, torqueRange),
                                  Random.Range(-torqueRange, torqueRange),
                                  Random.Range(-torqueRange, torqueRange));
        rb = GetComponent<Rigidbody>();
        initialPos = transform.position;
        initialRot = transform.rotation;
    }

    public void Initialize()
    {
        // Cancels a hide still pending from an earlier Break, which would otherwise deactivate the
        // board after this reset.
        if (hideRoutine != null)
        {
            StopCoroutine(hideRoutine);
        }
        
        transform.position = initialPos;
        transform.rotation = initialRot;
        this.gameObject.SetActive(true);
        rb.isKinematic = true;
        initialized = true;
    }

    private void Hide()
    {
        rb.isKinematic = true;
        this.gameObject.SetActive(false);
    }

    public void Break(Vector3 impactVelocity)
    {
        initialized = false;
        // Physics takes over only from here; until then the kinematic body ignores velocity and
        // torque.
        rb.isKinematic = false;
        rb.velocity = impactVelocity;
        rb.AddTorque(breakTorque);

        hideRoutine = StartCoroutine(StartLifetime());
    }

    IEnumerator StartLifetime()
    {
        // baseLifetime 5 with lifeVariance 1 waits a random 4 to 6 seconds.
        yield return new WaitForSeconds(baseLifetime + Random.Range(-lifeVariance, lifeVariance));

        Hide();
    }

}
