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

    private void Awake()
    {
        // Kept while the arrow is hidden, so a restart can bring it back.
        GameManager.onRestartGame += ReInitialize;
    }
    private void OnDestroy()
    {
        GameManager.onRestartGame -= ReInitialize;
    }
    private void OnEnable()
    {
        anim = GetComponentInChildren<Animator>();
        GrindTrigger.onTriggered += TutorialGrindTriggered;
    }
    private void OnDisable()
    {
        GrindTrigger.onTriggered -= TutorialGrindTriggered;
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
    /// Also runs while hidden, so a restart brings back an arrow hidden by DisableArrow.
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
