/*
 * Keeps a fare gate open while either side trigger is occupied and closes it once both are empty.
 * The front flag passed to the animator records which side was entered alone.
 */
using UnityEngine;
using static GateTrigger;

public class FareGateController : MonoBehaviour
{
	private Animator anim;

	private bool front;
	private bool open;
	private bool inFront;
	private bool inBack;

	private FareGateSFX gateSfx;

	private void Awake()
	{
		anim = GetComponent<Animator>();
		gateSfx = GetComponent<FareGateSFX>();
	}

	private void UpdateAnimator()
	{
		anim.SetBool("open", open);
		anim.SetBool("front", front);
	}

	public void Enter(GateSide side)
	{
		if(side == GateSide.front) {
			inFront = true;
		} else if(side == GateSide.back) {
			inBack = true;
		}

		// If both sides are occupied, front keeps its earlier value.
		if(inFront && !inBack) {
			front = true;
		} else if(inBack && !inFront) {
			front = false;
		}

		// The open sound plays only on the change from closed to open.
		if(!open) {
			open = true;
			gateSfx.Open();
		}
		UpdateAnimator();
	}

	public void Exit(GateSide side)
	{
		if(side == GateSide.front) {
			inFront = false;
		} else if(side == GateSide.back) {
			inBack = false;
		}

		if(!inFront && !inBack) {
			open = false;
			gateSfx.Close();
		}

		UpdateAnimator();
	}
}
