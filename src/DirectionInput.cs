/*
 * Models an eight-way direction plus None and maps each state to a grid vector. The state setter
 * raises static events, shared by every instance, that tell a press out of None apart from a
 * change between states. LookInput repeats the same state logic without the vector table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DirectionInput
{
    public enum DirectionState { U, UR, R, DR, D, DL, L, UL, None };

    /// <summary>
    /// Diagonals are (±1, ±1) and not normalised, so their length is about 1.41.
    /// </summary>
    public Dictionary<DirectionState, Vector2> directionVectors = new Dictionary<DirectionState, Vector2>
    {
        { DirectionState.U, new Vector2(0f, 1f) },
        { DirectionState.UR, new Vector2(1f, 1f) },
        { DirectionState.R, new Vector2(1f, 0f) },
        { DirectionState.DR, new Vector2(1f, -1f) },
        { DirectionState.D, new Vector2(0f, -1f) },
        { DirectionState.DL, new Vector2(-1f, -1f) },
        { DirectionState.L, new Vector2(-1f, 0f) },
        { DirectionState.UL, new Vector2(-1f, 1f) },
        { DirectionState.None, new Vector2(0f, 0f) },
    };

    public DirectionState _state;
    public DirectionState state {
        get {
            return _state;
        }
        set {
            // Assigning the current value raises nothing. Going from None to UR raises
            // onStatePress(UR), then UR to R raises onStateChange(R), and R to None raises
            // onStateChange(None).
            if(_state != value) {
                // Leaving None raises onStatePress, any other change raises onStateChange.
					if(_state == DirectionState.None) {
						onStatePress?.Invoke(value);
					} else {
						onStateChange?.Invoke(value);
					}
            }
            // The backing field is written after the event fires, so handlers reading state still
            // see the previous direction.
            _state = value;
        }
    }

	//this is literally only used for the controls, no need
	public Vector2 ToVector()
	{
		return directionVectors[state];
	}

    public static event Action<DirectionState> onStateChange;
	public static event Action<DirectionState> onStatePress;
}

public class LookInput
{
    public enum DirectionState { U, UR, R, DR, D, DL, L, UL, None };

    public DirectionState _state;

    public DirectionState state {
        get {
            return _state;
        }
        set {
            if(_state != value) {
                    if(_state == DirectionState.None) {
                        onStatePress?.Invoke(value);
                    } else {
                        onStateChange?.Invoke(value);
                    }
            }
            _state = value;
        }
    }

    public static event Action<DirectionState> onStateChange;
    public static event Action<DirectionState> onStatePress;
}
