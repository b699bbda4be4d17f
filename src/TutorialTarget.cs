/*
 * A checkpoint target: when the player enters its trigger it plays a random sound, sets its
 * animator's "collected" flag and moves the "Restart_Start" spawn point to its own position and
 * rotation; a game restart clears the flag.
 */
using UnityEngine;

[RequireComponent(typeof(RandomSFX))]
public class TutorialTarget : MonoBehaviour
{
    Animator anim;
    SpawnPoint restart;
    RandomSFX sfx;

    bool collected;

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled target is not reset by a restart.
        GameManager.onRestartGame += ReInitialize;
    }
    void OnDisable()
    {
        GameManager.onRestartGame -= ReInitialize;
    }
    void Start()
    {
        anim = GetComponent<Animator>();
        sfx = GetComponent<RandomSFX>();
        restart = GameObject.Find("Restart_Start").GetComponent<SpawnPoint>();
    }
    void OnTriggerEnter(Collider other)
    {
        if (!collected && other.GetComponent<PlayerController>() != null)
        {
            Collect();
        }
    }
    void Collect()
    {
        if(sfx != null && collected == false)
        {
            sfx.PlaySFX();
        }
        if (anim != null)
        {
            // collected is set only inside this check, so a target without an Animator never marks
            // itself collected.
            collected = true;
            anim.SetBool("collected", collected);
            restart.transform.position = transform.position;
            restart.transform.rotation = transform.rotation;
        }
        
    }
    private void ReInitialize()
    {
        collected = false;
        if (anim != null)
        {
            anim.SetBool("collected", collected);
        }
    }
}
