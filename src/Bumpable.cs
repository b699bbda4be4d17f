/*
 * Makes a prop knockable. A rider entering its trigger launches the rigidbody with the rider's
 * velocity, an upward kick and a random spin. After hideTime seconds the prop is frozen, stops
 * colliding and is hidden. Awake captures the starting pose, and the static restart event restores
 * it with physics kinematic and every renderer shown again.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Bumpable : MonoBehaviour
{
    [SerializeField] private float hideTime = 2.5f;
    [SerializeField] private float bumpTorque = 700f;
    [SerializeField] float jumpVelocity = 4f;

    Rigidbody rb;
    Vector3 initialPos;
    Quaternion initialRot;

    Renderer rend;
    Renderer[] rends = null;

    Coroutine hideRoutine;

    BumpableSFX sfx;

    void OnEnable()
    {
        GameManager.onRestartGame += Initialize;
    }

    void OnDisable()
    {
        GameManager.onRestartGame -= Initialize;
    }

    void Awake()
    {
        initialPos = transform.position;
        initialRot = transform.rotation;

        rb = GetComponent<Rigidbody>();
        rend = GetComponent<Renderer>();
        // GetComponentsInChildren also returns this object's own renderer.
        rends = GetComponentsInChildren<Renderer>();

        sfx = GetComponent<BumpableSFX>();
    }

    void Initialize()
    {
        // Stops every pending hide so that none can hide the prop after it has been reset.
        if (hideRoutine != null)
        {
            // StopAllCoroutines also ends any other coroutine running on this component.
            StopAllCoroutines();
        }

        // Kinematic with collisions on leaves the prop static but still hittable before its pose
        // is written back.
        rb.isKinematic = true;
        rb.detectCollisions = true;
        transform.rotation = initialRot;
        transform.position = initialPos;

        rend.enabled = true;
        if (rends != null)
            foreach (Renderer r in rends)
            {
                r.enabled = true;
            }
        gameObject.layer = LayerMask.NameToLayer("Default");
    }

    public void DoBump(Vector3 bumpVelocity)
    {
        // Turning off kinematic hands the prop to physics. Torque on x and z is random within
        // [-bumpTorque, bumpTorque], and none is applied on y.
        rb.isKinematic = false;
        rb.AddTorque(Random.Range(-bumpTorque, bumpTorque), 0, Random.Range(-bumpTorque, bumpTorque));
        // For example, a rider velocity of (5,0,0) with jumpVelocity 4 gives (5,4,0).
        rb.velocity = bumpVelocity + (Vector3.up * jumpVelocity);



        // With hideTime at zero or less, the knocked prop stays visible until restart. Each bump
        // starts a new timer, and hideRoutine keeps only the latest.
        if (hideTime > 0)
        {
            hideRoutine = StartCoroutine(HideTimer());
        }

        if(sfx != null){
            sfx.PlayImpact();
        }
    }

    void OnBounce(){
        if(sfx != null){
            sfx.PlayBounce();
        }
    }

    /// <summary>
    /// The countdown sums scaled frame time, so a zero timeScale also halts it.
    /// </summary>
    IEnumerator HideTimer()
    {
        float routineTime = 0;

        while (routineTime < hideTime)
        {
            routineTime += Time.deltaTime;
            yield return null;
        }

        rb.isKinematic = true;
        rb.detectCollisions = false;
        rend.enabled = false;

        if (rends != null)
            foreach (Renderer r in rends)
            {
                r.enabled = false;
            }

        yield return null;
    }

    void OnTriggerEnter(Collider other)
    {
        MovementController mc = other.GetComponent<MovementController>();
        if (mc != null)
        {
            DoBump(mc.velocity);
        }
    }

    /// <summary>
    /// Any collision, such as landing on the ground, plays the bounce sound.
    /// </summary>
    void OnCollisionEnter(Collision other) {
        OnBounce();
    }
}
