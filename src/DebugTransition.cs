/*
 * Logs a message whenever an animator state using this behaviour is entered or left.
 */
using UnityEngine;

public class DebugTransition : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Debug.Log("Entering State");
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Debug.Log("Leaving State");
	}

}
