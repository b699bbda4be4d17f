/*
 * Holds player input state as public fields: move and look vectors, a dead-zone value, one
 * ButtonInput per named button plus an Any button, a DirectionInput and a twist amount. The class
 * has no methods, so it only stores values.
 */
using UnityEngine;
using Rewired;

public class VirtualController : MonoBehaviour {
    public Vector2 move;
    public Vector2 look;
    public float deadZone = 0.4f;
    public ButtonInput flip = new ButtonInput(ButtonInput.ButtonName.Flip);
    public ButtonInput grab = new ButtonInput(ButtonInput.ButtonName.Grab);
    public ButtonInput jump = new ButtonInput(ButtonInput.ButtonName.Jump);
    public ButtonInput grindL = new ButtonInput(ButtonInput.ButtonName.GrindL);
    public ButtonInput grindR = new ButtonInput(ButtonInput.ButtonName.GrindR);
    public ButtonInput coast = new ButtonInput(ButtonInput.ButtonName.Coast);
    public ButtonInput start = new ButtonInput(ButtonInput.ButtonName.Start);
    public ButtonInput messages = new ButtonInput(ButtonInput.ButtonName.Messages);
    public ButtonInput cam = new ButtonInput(ButtonInput.ButtonName.Camera);
    public ButtonInput reverse = new ButtonInput(ButtonInput.ButtonName.Reverse);

    public ButtonInput any = new ButtonInput(ButtonInput.ButtonName.Any);
    public DirectionInput direction = new DirectionInput();
    public float twist;
}
