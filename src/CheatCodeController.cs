/*
 * Turns right-stick directions into cheat-code entries: each frame the UI look axes are mapped to
 * a LookInput direction, and the direction events received update an eight-entry rolling buffer. A
 * press appends to the buffer and then tests it against every loaded cheat code, while a change
 * only overwrites the newest entry. A match toggles that cheat, resets the buffer and unlocks an
 * achievement. Awake fills the buffer because both handlers index into it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheatCodeController : MonoBehaviour
{
    /// <summary>
    /// Cheat codes are compared from index 0 of a buffer this long, so no code may be longer than
    /// this.
    /// </summary>
    private int bufferSize = 8;
    private List<LookInput.DirectionState> dirBuffer;
    private LookInput.DirectionState currentDirection;
    private LookInput lookDirection = new LookInput();
    private Vector2 cheatDir;
    /// <summary>
    /// An axis must go past this magnitude to count. For example, x 0.9 with y 0.5 reads as R,
    /// while 0.7 on both axes reads as None.
    /// </summary>
    private float deadZone = .8f; // right stick

    private void OnEnable()
    {
        LookInput.onStateChange += OnDirectionChanged;
        LookInput.onStatePress += OnDirectionPressed;
    }

    private void OnDisable()
    {
        LookInput.onStateChange -= OnDirectionChanged;
        LookInput.onStatePress -= OnDirectionPressed;
    }

    private void Awake()
    {
        InitDirectionBuffer(LookInput.DirectionState.None);
    }



    private void Update()
    {
        UpdateUILookInput(ref lookDirection);
    }

    private void OnDirectionChanged(LookInput.DirectionState item)
    {
        // Existing LookInput.DirectionState is just being updated.
        if (item != LookInput.DirectionState.None)
        {
            // Overwrites the newest slot rather than adding one, e.g. a change from U to UR turns
            // [..., U] into [..., UR].
            dirBuffer[dirBuffer.Count - 1] = item;
        }

        currentDirection = item;
    }

    private void OnDirectionPressed(LookInput.DirectionState item)
    {
        // New Direction was received.
        if (item != LookInput.DirectionState.None)
        {
            dirBuffer.Add(item);

            // Remove oldest input after we fill the buffer (prevent the need for dequeue).
            while (dirBuffer.Count > bufferSize)
            {
                dirBuffer.RemoveAt(0);
            }
        }

        currentDirection = item;
        // Runs after every press; a None press leaves the buffer as it was but still checks it.
        CheckForCheats();
    }

    /// <summary>
    /// Resets the buffer to seven None entries followed by direction, giving eight entries when
    /// bufferSize is 8; the trim loop cuts the length down to bufferSize if that is smaller.
    /// </summary>
    public void InitDirectionBuffer(LookInput.DirectionState direction)
    {
        if (dirBuffer == null)
        {
            dirBuffer = new List<LookInput.DirectionState>(bufferSize);
        }

        dirBuffer.Clear();
        dirBuffer.Add(LookInput.DirectionState.None);
        dirBuffer.Add(LookInput.DirectionState.None);
        dirBuffer.Add(LookInput.DirectionState.None);
        dirBuffer.Add(LookInput.DirectionState.None);
        dirBuffer.Add(LookInput.DirectionState.None);
        dirBuffer.Add(LookInput.DirectionState.None);
        dirBuffer.Add(LookInput.DirectionState.None);
        dirBuffer.Add(direction);

        while (dirBuffer.Count > bufferSize)
        {
            dirBuffer.RemoveAt(0);
        }
    }

    public void ClearDirectionBuffer()
    {
        dirBuffer.Clear();
        dirBuffer.Add(LookInput.DirectionState.None);
        dirBuffer.Add(LookInput.DirectionState.None);
        dirBuffer.Add(LookInput.DirectionState.None);
        dirBuffer.Add(LookInput.DirectionState.None);
        dirBuffer.Add(LookInput.DirectionState.None);
        dirBuffer.Add(LookInput.DirectionState.None);
        dirBuffer.Add(LookInput.DirectionState.None);
        dirBuffer.Add(LookInput.DirectionState.None);

        while (dirBuffer.Count > bufferSize)
        {
            dirBuffer.RemoveAt(0);
        }
    }

    /// <summary>
    /// Codes are compared from the oldest buffer entry. For example, an eight-direction code must
    /// equal all eight entries in order, while a shorter code is matched against only the oldest
    /// ones.
    /// </summary>
    private void CheckForCheats()
    {
        foreach (CheatData data in GameManager.Instance.cheat.allCheats.Values)
        {
            bool match = true;

            // Looping through the cheat data
            for (int j = 0; j < data.cheatCode.Length; j++)
            {
                if (dirBuffer[j] != data.cheatCode[j])
                {
                    match = false;
                }
            }

            if (match)
            {
                Debug.Log("CHEAT CODE ENTERED: " + data.DisplayName);
                GameManager.Instance.cheat.ToggleCheat(data);
                // After the reset, the same sequence must be entered again from scratch before
                // this cheat can toggle again.
                InitDirectionBuffer(LookInput.DirectionState.None);
                GameManager.Instance.steam.UnlockAchievement(SteamAchievements.Achievement.ACH_CHEATER);
            }
        }
    }

    private void UpdateUILookInput(ref LookInput item)
    {
        cheatDir.x = GameManager.Instance.player.GetAxis("UILookHorizontal");
        cheatDir.y = GameManager.Instance.player.GetAxis("UILookVertical");

        // Vertical is tested first and horizontal second, giving eight directions plus None; both
        // axes past deadZone give a diagonal.
        if (cheatDir.y > deadZone)
        {
            if (cheatDir.x > deadZone)
            {
                item.state = LookInput.DirectionState.UR;
            }
            else if (cheatDir.x < -deadZone)
            {
                item.state = LookInput.DirectionState.UL;
            }
            else
            {
                item.state = LookInput.DirectionState.U;
            }
        }
        else if (cheatDir.y < -deadZone)
        {
            if (cheatDir.x > deadZone)
            {
                item.state = LookInput.DirectionState.DR;
            }
            else if (cheatDir.x < -deadZone)
            {
                item.state = LookInput.DirectionState.DL;
            }
            else
            {
                item.state = LookInput.DirectionState.D;
            }
        }
        else
        {
            if (cheatDir.x > deadZone)
            {
                item.state = LookInput.DirectionState.R;
            }
            else if (cheatDir.x < -deadZone)
            {
                item.state = LookInput.DirectionState.L;
            }
            else
            {
                item.state = LookInput.DirectionState.None;
            }
        }
    }
}
