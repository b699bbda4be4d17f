/*
 * Shows completed gaps one at a time: each onGapCompleted puts the gap in a queue and, if nothing
 * is showing, its name is displayed with an animation and sound. DoneShowingGap must be called
 * when a display finishes; it shows the next queued gap or clears showingGap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class GapFoundDisplay : MonoBehaviour
{
    Animator anims;
    Queue<GapData> gapsFound;
    bool showingGap;

    //story mode animation
    [SerializeField]
    private TextMeshProUGUI gapTitleDisplay;

    GapFoundSFX sfx;

    // Start is called before the first frame update
    void Start()
    {
        gapsFound = new Queue<GapData>();
        anims = GetComponent<Animator>();
        sfx = GetComponent<GapFoundSFX>();
    }

    private void OnEnable()
    {
        // Cleared on enable, so a display cut short by disabling cannot block later gaps.
        showingGap = false;
        GapController.onGapCompleted += QueueNewGapDisplay;
    }

    private void OnDisable()
    {
        GapController.onGapCompleted -= QueueNewGapDisplay;
    }

    //recieve a new gap found
    public void QueueNewGapDisplay(GapData gap)
    {
        gapsFound.Enqueue(gap);

        if(!showingGap)
        {
            ShowNextGapFound();
        }
    }

    public void ShowNextGapFound()
    {
        showingGap = true;
        // The queue is never empty here: QueueNewGapDisplay has just enqueued, and DoneShowingGap
        // checks Count first.
        GapData gap = gapsFound.Dequeue();
        gapTitleDisplay.text = gap.displayName;

        if (anims != null)
        {
            anims.Play("gap-found-anim");
        }

        sfx.PlayGapFoundSound();
    }

    public void DoneShowingGap()
    {
        //play any more gaps found
        if (gapsFound.Count > 0)
        { 
            ShowNextGapFound();
        }
        else
        {
            showingGap = false;
        }
    }
}
