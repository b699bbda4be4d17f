/*
 * Each frame it polls the Rewired player with ID 0 and writes the results into the
 * VirtualController on the same object. Eleven named actions become button states, and the
 * movement, camera and twist axes are copied across directly. The Rewired player is fetched in
 * Awake and the VirtualController in Start, so both are in place before the first Update polls
 * them. The button and direction updates take ref parameters, which lets them write straight into
 * the VirtualController's fields.
 */
using UnityEngine;

using Rewired;

/// <summary>
/// Player Controller class - Handles the conversion from Rewired Input to virtual controller input.
/// </summary>
[RequireComponent(typeof(VirtualController))]
public class PlayerController : MonoBehaviour {
    VirtualController vc;
    CameraController cc;
    MovementController mc;

	Player player;
	private int playerID = 0;

    // Use this for initialization
	void Awake() 
	{ 
        player = ReInput.players.GetPlayer(playerID);

    }
	void Start () {
        cc = GetComponent<CameraController>();
        vc = GetComponent<VirtualController>();
        mc = GetComponent<MovementController>();
	}
	
	// Update is called once per frame
	void Update () {
        GetInputs();
    }

    /// <summary>
    /// Reports Press on the frame a button goes down, On while it is held, Release on the frame it
    /// comes up, and Off otherwise. GetButtonDown is tested first because a button that has just
    /// been pressed also counts as held.
    /// </summary>
    void UpdateButtonInput(string button, ref ButtonInput item)
    {
        // "Any" is not a Rewired action. A new press on any Rewired button gives Press, any held
        // Unity key or mouse button gives On, and this path never reports Release.
        if (button == "Any")
        {
            if (player.GetAnyButtonDown())
            {
                item.state = ButtonInput.ButtonState.Press;
            }
            else if (Input.anyKey)
            {
                item.state = ButtonInput.ButtonState.On;
            }
            else
            {
                item.state = ButtonInput.ButtonState.Off;
            }
            return;
        }
        if (player.GetButtonDown(button))
        {
            item.state = ButtonInput.ButtonState.Press;
        }
        else if (player.GetButton(button))
        {
            item.state = ButtonInput.ButtonState.On;
        }
        else if (player.GetButtonUp(button)) {
            item.state = ButtonInput.ButtonState.Release;

        }
        else
        {
            item.state = ButtonInput.ButtonState.Off;
        }
    }

    /// <summary>
    /// Copies the raw axes into vc, then sorts move into one of eight directions or None using the
    /// dead zone; with deadZone 0.2, move (0.5, -0.8) gives DR and (0.1, 0.1) gives None.
    /// </summary>
    void UpdateDirectionalInput(ref DirectionInput item)
    {
        vc.move.x = player.GetAxis("Move Horizontal");
        vc.move.y = player.GetAxis("Move Vertical");
        vc.look.x = player.GetAxis("Camera Horizontal");
        vc.look.y = player.GetAxis("Camera Vertical");

        var twistLeft = player.GetAxis("Twist Left");
        var twistRight = player.GetAxis("Twist Right");
        // Left twist counts as negative, so full left alone gives -1, and both pressed fully
        // cancel to 0.
        vc.twist = -twistLeft + twistRight;

        if (vc.move.y > vc.deadZone) {
            if (vc.move.x > vc.deadZone)
            {
                item.state = DirectionInput.DirectionState.UR;
            }
            else if (vc.move.x < -vc.deadZone)
            {
                item.state = DirectionInput.DirectionState.UL;
            }
            else
            {
                item.state = DirectionInput.DirectionState.U;

            }

        }
        else if (vc.move.y < -vc.deadZone)
        {
            if (vc.move.x > vc.deadZone)
            {
                item.state = DirectionInput.DirectionState.DR;
            }
            else if (vc.move.x < -vc.deadZone)
            {
                item.state = DirectionInput.DirectionState.DL;
            }
            else
            {
                item.state = DirectionInput.DirectionState.D;

            }
        }
        else if (vc.move.x > vc.deadZone)
        {
            item.state = DirectionInput.DirectionState.R;

        }
        else if (vc.move.x < -vc.deadZone )
        {
            item.state = DirectionInput.DirectionState.L;

        }
        else
        {
            item.state = DirectionInput.DirectionState.None;
        }
    }


    void GetInputs()
    {
        UpdateButtonInput("Flip", ref vc.flip);
        UpdateButtonInput("Grab", ref vc.grab);
        UpdateButtonInput("Grind Left", ref vc.grindL);
        UpdateButtonInput("Grind Right", ref vc.grindR);
        UpdateButtonInput("Jump", ref vc.jump);
        UpdateButtonInput("Coast", ref vc.coast);
        UpdateButtonInput("Pause", ref vc.start);
        UpdateButtonInput("Messages", ref vc.messages);
        UpdateButtonInput("Camera Toggle", ref vc.cam);
        UpdateButtonInput("Camera Reverse", ref vc.reverse);
        UpdateButtonInput("Any", ref vc.any);

        UpdateDirectionalInput(ref vc.direction);
    }

}
