/*
 * A spawned can that Initialize launches once. It destroys itself when GameManager raises
 * onRestartGame, and it is subscribed to that event only while enabled.
 */
using UnityEngine;
using TMPro;

public class SplurtCan : MonoBehaviour
{
    [SerializeField] private float spawnForce;
    private Rigidbody rb;

    private void OnEnable()
    {
        GameManager.onRestartGame += DestroyOnRestart;
    }

    private void OnDisable()
    {
        GameManager.onRestartGame -= DestroyOnRestart;
    }

    private void DestroyOnRestart()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// spawnForce is set on the can's prefab.
    /// </summary>
    public void Initialize(Vector3 forceDirection)
    {
        // Looked up on each call; a can without a Rigidbody gets no push.
        rb = GetComponent<Rigidbody>();

        if(rb != null)
        {
            // The push scales with forceDirection's length, so a unit vector gives exactly
            // spawnForce.
            rb.AddForce(forceDirection * spawnForce);
        }
    }
}
