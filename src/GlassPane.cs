/*
 * A breakable pane that swaps its intact model for physics shards when the player, or a Bumpable
 * object, enters its trigger, passing the hitter's velocity to every shard. A game restart shows
 * the intact model again, clears the shattered flag and resets only the shards still in flight.
 */
using UnityEngine;

public class GlassPane : MonoBehaviour
{
    [SerializeField] private GameObject intactPane;
    [SerializeField] private GlassShard[] shards;

    private GlassSFX sfx;

    private bool shattered;


    private void OnEnable()
    {
        GameManager.onRestartGame += Initialize;
    }
    private void OnDisable()
    {
        GameManager.onRestartGame -= Initialize;
    }

    private void Awake()
    {
        sfx = GetComponent<GlassSFX>();
    }
    private void Initialize()
    {
        for (int i = 0; i < shards.Length; i++)
        {
            // Shards whose lifetime has already put them back report initialized as true and are
            // skipped.
            if (!shards[i].initialized)
            {
                shards[i].Initialize();
            }
        }

        intactPane.SetActive(true);
        shattered = false;
    }
    private void Shatter(Vector3 impactVelocity)
    {
        shattered = true;
        sfx.PlayGlassShatter();


        intactPane.SetActive(false);
        for (int i = 0; i < shards.Length; i++)
        {
            shards[i].Shatter(impactVelocity);
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        MovementController movement;

        // The assignment inside the condition both tests for a MovementController and keeps it for
        // its velocity.
        if (!shattered && (movement = other.GetComponent<MovementController>()) != null)
        {
            Shatter(movement.velocity);
            // Only player hits vibrate; bumped objects shatter the pane silently apart from the
            // glass sound.
            GameManager.Instance.DoVibration(0, 1f, 0.5f);
        }
        else if(!shattered && other.GetComponent<Bumpable>())
        {
            var rb = other.GetComponent<Rigidbody>();

            Shatter(rb.velocity);
        }
    }
}
