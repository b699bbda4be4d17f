using UnityEngine;

/// <summary>
/// Makes the current trick non-interruptable when its state is entered.
/// </summary>
public class SetTrickNotInterruptable : StateMachineBehaviour
{
    TrickController tc;
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Reads from the main movement controller, not from this animator's own object.
        tc = GameManager.Instance.mc.GetComponent<TrickController>();

        if (tc != null)
        {
            tc.canInterrupt = false;
        }
    }
}
