/*
 * One fragment of a glass pane. Awake records its start pose and a random torque once, then hides
 * it. Shatter shows it, makes the rigidbody dynamic, applies the given velocity and the stored
 * torque, and starts a random lifetime, after which Initialize returns it to its start pose and
 * hides it. The initialized flag tells the pane whether the shard still needs resetting.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class GlassShard : MonoBehaviour
{
    public bool initialized = true;

    [SerializeField] private float baseLifetime;
    [SerializeField] private float lifeVariance;
    [SerializeField] private float torqueRange;


    private Vector3 shatterTorque;
    private Vector3 initialPos;
    private Quaternion initialRot;
    private Rigidbody rb;

    public void Awake()
    {
        // Chosen once, so a shard spins the same way each time it shatters.
        shatterTorque = new Vector3(Random.Range(-torqueRange, torqueRange), Random.Range(-torqueRange, torqueRange), Random.Range(-torqueRange, torqueRange));

        rb = GetComponent<Rigidbody>();

        initialPos = transform.position;
        initialRot = transform.rotation;

        gameObject.SetActive(false);
    }
    public void Initialize()
    {
        transform.position = initialPos;
        transform.rotation = initialRot;

        // Deactivating the object also stops any lifetime coroutine running on it.
        gameObject.SetActive(false);

        initialized = true;
    }
    public void Shatter(Vector3 impactVelocity)
    {
        initialized = false;
        gameObject.SetActive(true);

        rb.isKinematic = false;

        rb.velocity = impactVelocity;

        rb.AddTorque(shatterTorque);
        StartCoroutine(StartLifetime());

        //after lifetime, set to initial pos and deactivate;
    }
    private IEnumerator StartLifetime()
    {
        // For example, baseLifetime 3 and lifeVariance 1 give a wait of between 2 and 4 seconds.
        yield return new WaitForSeconds(baseLifetime + Random.Range(-lifeVariance, lifeVariance));

        Initialize();
    }
}
