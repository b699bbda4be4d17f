/*
 * Holds one logical button's state and raises static pressed and released events whenever that
 * state is set to Press or Release. The events are static and shared by every instance, so
 * handlers receive the ButtonName to tell buttons apart.
 */
using Rewired;
using UnityEngine;

public class ButtonInput {

    public static event System.Action<ButtonName> onPressed;

    public static event System.Action<ButtonName> onReleased;

    public enum ButtonName
    {
        Flip,
        Grab,
        Jump,
        GrindL,
        GrindR,
        Coast,
        Start,
        Camera,
        Reverse,
        Messages,
        Any
    }

    /// <summary>
    /// Press and Release are the single-frame edges, and On and Off are held states. The four query
    /// properties below group them this way.
    /// </summary>
    public enum ButtonState
    {
        Off,
        On,
        Press,
        Release
    }

    public ButtonName name;
    public ButtonState _state;

    public bool isPressed {
        get {return state == ButtonState.Press || state == ButtonState.On;}
    }

    public bool wasPressed {
        get {return state == ButtonState.Press;}
    }

    public bool isReleased {
        get {return state == ButtonState.Release || state == ButtonState.Off;}
    }

    public bool wasReleased {
        get {return state == ButtonState.Release;}
    }

    public ButtonInput(ButtonName inputName){
        name = inputName;
        state = ButtonState.Off;
    }

    /// <summary>
    /// Events fire on every assignment of Press or Release, even when the state already had that
    /// value. They fire before _state changes, so handlers still read the old state.
    /// </summary>
    public ButtonState state{
        get => _state;
        set{
            if(value == ButtonState.Press){
                if(onPressed != null){
                    onPressed(name);
                }
            }
            else if (value == ButtonState.Release){
                if(onReleased != null){
                    onReleased(name);
                }
            }
            _state = value;
        }
    }
}
