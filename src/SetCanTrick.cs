using UnityEngine;

/// <summary>
/// On entering its state, this re-enables tricks and fires any trick queued while tricks were
/// blocked.
/// </summary>
public class SetCanTrick : StateMachineBehaviour
{
    TrickController tc;
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (tc == null)
        {
            // Looked up once and cached for later entries.
            tc = animator.GetComponentInParent<TrickController>();
        }
        // Only acts on a change, so a buffered trick runs at most once per entry.
        if (tc != null && !tc.canTrick)
        {
            tc.canTrick = true;
            if (tc.bufferedTrick != null)
            {
                tc.DoBufferedTrick();
            }
        }
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
