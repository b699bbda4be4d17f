using UnityEngine;

/// <summary>
/// Animator state behaviour with no action on entry.
/// </summary>
public class SetBail : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
