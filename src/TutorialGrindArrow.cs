using UnityEngine;

/// <summary>
/// Collected when a GrindTrigger reports an ID equal to arrowID. With no collected flag, each
/// matching grind replays the sound and animation.
/// </summary>
public class TutorialGrindArrow : MonoBehaviour
{
    [SerializeField]
    string arrowID;
    Animator anim;
    [SerializeField]
    SingleSFX sfx;

    private void OnEnable()
    {
        anim = GetComponentInChildren<Animator>();
        GrindTrigger.onTriggered += TutorialGrindTriggered;
        GameManager.onRestartGame += ReInitialize;
    }
    private void OnDisable()
    {
        GrindTrigger.onTriggered -= TutorialGrindTriggered;
        GameManager.onRestartGame -= ReInitialize;
    }
    void TutorialGrindTriggered(string triggerID)
    {
        if (triggerID == arrowID)
        {
            Collect();
        }
    }
    void Collect()
    {
        sfx.PlaySound();
        if (anim != null)
        {
            anim.SetBool("collected", true);
        }
    }
    public void DisableArrow()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Runs only while enabled. DisableArrow unsubscribes through OnDisable, so a hidden arrow
    /// stays hidden after a restart.
    /// </summary>
    void ReInitialize()
    {
        gameObject.SetActive(true);
        if (anim != null)
        {
            anim.SetBool("collected", false);
        }
    }
}
