/*
 * The fence breaks into its boards the first time a rider passes through its trigger, and it is
 * rebuilt when the game restarts.
 */
using UnityEngine;

public class BreakableFence : MonoBehaviour
{
    [SerializeField] private FenceBoard[] boards;

    FenceSFX sfx;

    bool broken = false;

    /// <summary>
    /// Initialize is subscribed to the static restart event only while this fence is enabled, so a
    /// disabled fence is skipped on restart.
    /// </summary>
    void OnEnable() {
        GameManager.onRestartGame += Initialize;
    }

    void OnDisable() {
        GameManager.onRestartGame -= Initialize;
    }
    
    void Awake()
    {
        sfx = GetComponent<FenceSFX>();
    }

    public void Initialize()
    {
        for (int i = 0; i < boards.Length; i++)
        {
            // Only boards that are not already initialized are reset.
            if(!boards[i].initialized){
                boards[i].Initialize();
            }
        }

        broken = false;
    }

    /// <summary>
    /// Break can also be called directly, and it does not check broken. Every board receives the
    /// same impact velocity.
    /// </summary>
    public void Break(Vector3 impactVelocity){

        broken = true;
        sfx.PlayFenceBreak();

        for (int i = 0; i < boards.Length; i++)
        {
            boards[i].Break(impactVelocity);
        }

        GameManager.Instance.DoVibration(0, 1f, 0.5f);
    }

    void OnTriggerEnter(Collider other)
    {
        MovementController mc = other.GetComponent<MovementController>();
        // The broken flag stops later entries from repeating the break sound, board breaks and
        // vibration until Initialize clears it.
        if (!broken && mc != null)
        {
            Break(mc.velocity);
        }
    }
}
