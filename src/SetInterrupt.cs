using UnityEngine;

public class SetInterrupt : StateMachineBehaviour
{
   
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        // Clears the flag on entry, so one interrupt request fires only a single transition.
        animator.SetBool("interrupt", false);
    }
}
