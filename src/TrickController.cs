/*
 * Turns player input into tricks. Button presses go into a four-entry history and direction
 * presses into a four-entry direction buffer. When Flip or Grab is pressed in the air,
 * GetValidTrick matches the button plus the latest directions against the trick list, and the
 * result is either started, used to interrupt the running trick, or buffered until the current one
 * ends. Grind and coast buttons pick a grind or coast trick the same way without starting it.
 * DoTrick and DoInterrupt record the trick in the combo, set animator parameters and layer
 * weights, and play a whoosh; TrickDone reverses this. Plants skip the input matching and go
 * straight to the combo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class TrickController : MonoBehaviour
{
    private Animator anim;
    private MovementController mc;
    private ComboController combo;
    private PlayerSFX sfx;

    public SpinTracker spinTracker;
    /// <summary>
    /// Both buffers are trimmed to this length, and GetValidTrick reads directions back from the
    /// newest entry.
    /// </summary>
    private int bufferSize = 4;
    public TrickData[] tricks;
    /// <summary>
    /// tricking is true from DoTrick or DoInterrupt until TrickDone. A press starts a trick only
    /// while canTrick is true; DoTrick and DoInterrupt clear it, and the plant methods set it back.
    /// </summary>
    public bool tricking;
    public bool trickHold;
    public bool flipHold;
    public bool grabHold;
    public bool canTrick;
    public Trick activeTrick;
    public Trick bufferedTrick;
    public Trick grindTrick;
    public Trick coastTrick;
    public TrickData defaultCoastTrick;
    public TrickData footplantTrick;
    public TrickData fastplantTrick;
    public TrickData wallplantTrick;

    /// <summary>
    /// Refreshed every Update from activeTrick and bufferedTrick; null when there is no such trick.
    /// </summary>
    public TrickData bufferedTrickView;
    public TrickData activeTrickView;

    /// <summary>
    /// Follows the running trick's Interruptable flag. An interrupt needs this flag, an
    /// interruptable active trick, and the new trick's Id equal to the active trick's InterruptID.
    /// </summary>
    public bool canInterrupt;

    private List<ButtonInput.ButtonName> btnBuffer;
    public List<DirectionInput.DirectionState> dirBuffer;
    private DirectionInput.DirectionState currentDirection;

    public static event System.Action<Trick> onAerialTrick;

    private void Awake()
    {
        // Sorting by descending direction count makes GetValidTrick try longer patterns first, so
        // a two-direction pattern beats a one-direction pattern on the same button. Array.Sort is
        // not stable, so tricks with equal pattern lengths may not keep their original order.
        System.Array.Sort(tricks, new TrickInputComparer());
    }

    private void OnEnable()
    {
        ButtonInput.onPressed += OnButtonPressed;
        ButtonInput.onReleased += OnButtonReleased;
        DirectionInput.onStatePress += OnDirectionPressed;
        DirectionInput.onStateChange += OnDirectionChanged;
    }

    private void OnDisable()
    {
        ButtonInput.onPressed -= OnButtonPressed;
        ButtonInput.onReleased -= OnButtonReleased;
        DirectionInput.onStatePress -= OnDirectionPressed;
        DirectionInput.onStateChange -= OnDirectionChanged;
    }

    void Start()
    {
        anim = GetComponentInChildren<Animator>();
        mc = GetComponent<MovementController>();
        combo = GetComponent<ComboController>();
        sfx = GetComponent<PlayerSFX>();

        spinTracker = new SpinTracker(this);

        btnBuffer = new List<ButtonInput.ButtonName>(bufferSize);
        dirBuffer = new List<DirectionInput.DirectionState>(bufferSize);
        // The direction buffer starts full of None, so GetValidTrick can read all four entries
        // from the first press.
        dirBuffer.Add(DirectionInput.DirectionState.None);
        dirBuffer.Add(DirectionInput.DirectionState.None);
        dirBuffer.Add(DirectionInput.DirectionState.None);
        dirBuffer.Add(DirectionInput.DirectionState.None);
    }

    /// <summary>
    /// Clears the hold flags and the buffered trick; activeTrick and tricking are left as they are.
    /// </summary>
    public void Respawn()
    {
        trickHold = false;
        flipHold = false;
        grabHold = false;
        bufferedTrick = null;
    }

    private void Update()
    {
        if (activeTrick != null)
        {
            activeTrickView = activeTrick.data;
        }
        else
        {
            activeTrickView = null;
        }

        if (bufferedTrick != null)
        {
            bufferedTrickView = bufferedTrick.data;
        }
        else
        {
            bufferedTrickView = null;
        }
    }

    private void OnButtonPressed(ButtonInput.ButtonName item)
    {
        // Any is never stored, so DoubleTapped and IsPressed never see it.
        if(item == ButtonInput.ButtonName.Any) { return; }

        btnBuffer.Add(item);
        // The oldest presses drop off the front, leaving the last four buttons.
        while (btnBuffer.Count > bufferSize)
        {
            btnBuffer.RemoveAt(0);
        }

        if (item == ButtonInput.ButtonName.Flip || item == ButtonInput.ButtonName.Grab)
        {
            trickHold = true;
            anim.SetBool("trick-hold", trickHold);

            Trick newTrick = GetValidTrick(item);

            // Tricks are started, interrupted or buffered only in the air; on the ground the press
            // only sets the hold flag.
            if(mc.movState == MovementController.MoveStates.Airborne)
            {
                // First trick
                if (newTrick != null && activeTrick == null) 
                { 
                    activeTrick = newTrick;
                    if (newTrick.data.Button == ButtonInput.ButtonName.Grab)
                    {
                        combo.StartGrab(activeTrick);
                    }
                }
                // Interrupt check
                else if(newTrick != null && activeTrick.data.Interruptable && newTrick.data.Id == (activeTrick.data.InterruptID) && canInterrupt)
                {
                    DoInterrupt(newTrick.data);
                }
                // Buffer
                else if(newTrick != null && activeTrick != null && !canTrick)
                {
                    bufferedTrick = newTrick;
                } 
                // None
                else
                {
                    activeTrick = null;
                }

                // Perform active trick
                if(activeTrick != null && !tricking && canTrick)
                {
                    if(onAerialTrick != null)
                    {
                        onAerialTrick(activeTrick);
                    }
                    DoTrick(activeTrick.data);
                }
            }
        }
        else if(item == ButtonInput.ButtonName.GrindL || item == ButtonInput.ButtonName.GrindR)
        {
            UpdateGrindTrick(item);
        }
        else if(item == ButtonInput.ButtonName.Coast)
        {
            // With no direction held, the buffer is reset to all None, so directions pressed
            // earlier no longer form a pattern.
            if (currentDirection == DirectionInput.DirectionState.None) { InitDirectionBuffer(currentDirection); }

            mc.UpdateHeading();

            Trick newTrick = GetValidTrick(item);

            if(newTrick != null)
            {
                // The coast trick's Id drives the animator; nothing here adds it to the combo.
                anim.SetInteger("coast-id", newTrick.data.Id);
                coastTrick = newTrick;
            }
        }
    }

    private void OnButtonReleased(ButtonInput.ButtonName item)
    {
        if (item == ButtonInput.ButtonName.Any) { return; }

        if (item == ButtonInput.ButtonName.Flip || item == ButtonInput.ButtonName.Grab)
        {
            trickHold = false;
            anim.SetBool("trick-hold", trickHold);
        }
    }

    private void OnDirectionChanged(DirectionInput.DirectionState item)
    {
        if (item != DirectionInput.DirectionState.None)
        {
            // A change while a direction is held overwrites the newest slot instead of adding one,
            // so sliding from one direction to another counts as one input. Releasing to None
            // leaves the slot as it was.
            dirBuffer[dirBuffer.Count - 1] = item;
        }
        currentDirection = item;
    }

    private void OnDirectionPressed(DirectionInput.DirectionState item)
    {
        if (item != DirectionInput.DirectionState.None)
        {
            // A fresh press appends, and the oldest entry drops so four remain.
            dirBuffer.Add(item);
            while (dirBuffer.Count > bufferSize)
            {
                dirBuffer.RemoveAt(0);
            }
        }

        currentDirection = item;

        // Holding exactly one grind button re-picks the grind trick for the new direction; with
        // both or neither held, nothing changes.
        if(GameManager.Instance.vc.grindL.isPressed && !GameManager.Instance.vc.grindR.isPressed)
        {
            UpdateGrindTrick(ButtonInput.ButtonName.GrindL);
        }
        else if(GameManager.Instance.vc.grindR.isPressed && !GameManager.Instance.vc.grindL.isPressed)
        {
            UpdateGrindTrick(ButtonInput.ButtonName.GrindR);
        }
    }

    /// <summary>
    /// Leaves three None entries and the given direction, so patterns built from earlier presses no
    /// longer match.
    /// </summary>
    public void InitDirectionBuffer(DirectionInput.DirectionState direction)
    {
        if (dirBuffer == null)
        {
            dirBuffer = new List<DirectionInput.DirectionState>(bufferSize);
        }
        dirBuffer.Clear();
        dirBuffer.Add(DirectionInput.DirectionState.None);
        dirBuffer.Add(DirectionInput.DirectionState.None);
        dirBuffer.Add(DirectionInput.DirectionState.None);
        dirBuffer.Add(direction);

        while (dirBuffer.Count > bufferSize)
        {
            dirBuffer.RemoveAt(0);
        }
    }

    /// <summary>
    /// Empties the button history, so DoubleTapped and IsPressed return false until new presses
    /// arrive.
    /// </summary>
    public void InitButtonBuffer()
    {
        if (btnBuffer == null)
        {
            btnBuffer = new List<ButtonInput.ButtonName>(bufferSize);
        }
        btnBuffer.Clear();

        while (btnBuffer.Count > bufferSize)
        {
            btnBuffer.RemoveAt(0);
        }
    }

    /// <summary>
    /// Called when a trick starts, so its directions are not reused to match the next one.
    /// </summary>
    private void ClearDirectionBuffer()
    {
        dirBuffer.Clear();

        dirBuffer.Add(DirectionInput.DirectionState.None);
        dirBuffer.Add(DirectionInput.DirectionState.None);
        dirBuffer.Add(DirectionInput.DirectionState.None);
        dirBuffer.Add(DirectionInput.DirectionState.None);

        while (dirBuffer.Count > bufferSize)
        {
            dirBuffer.RemoveAt(0);
        }
    }

    /// <summary>
    /// True when the two newest history entries are both btn; for example, [Flip, Grab, Grab] with
    /// btn Grab gives true. Only order matters, not the time between presses.
    /// </summary>
    public bool DoubleTapped(ButtonInput.ButtonName btn)
    {
        if (btnBuffer.Count > 1)
        {
            int i = btnBuffer.Count - 1;

            if (btnBuffer[i--] == btn)
            {
                if (btnBuffer[i] == btn)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True if btn is the newest entry, even after it has been released.
    /// </summary>
    public bool IsPressed(ButtonInput.ButtonName btn)
    {
        if (btnBuffer.Count >= 1)
        {
            int i = btnBuffer.Count - 1;

            if (btnBuffer[i] == btn)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns a new Trick for the first trick in sorted order whose button matches and whose
    /// directions equal the newest buffer entries, compared from the end. For example, a
    /// two-direction pattern is checked against dirBuffer[3] and dirBuffer[2]. A trick with no
    /// directions matches any buffer, so it serves as the fallback for its button. Returns null if
    /// nothing matches.
    /// </summary>
    private Trick GetValidTrick(ButtonInput.ButtonName btn)
    {
        Trick validTrick = null;

        foreach (TrickData trick in tricks)
        {
            if(trick.Button == btn)
            {
                bool valid = true;

                for (int i = 0; i < trick.Directions.Length; i++)
                {
                    if (trick.Directions[trick.Directions.Length - i - 1] != dirBuffer[dirBuffer.Count - i - 1])
                    {
                        valid = false;
                    }
                }

                if (valid)
                {
                    validTrick = new Trick(trick);
                    break;
                }
            }
        }

        return validTrick;
    }

    /// <summary>
    /// With no match, the previous grindTrick stays. On a match, fakie copies the current backwards
    /// flag.
    /// </summary>
    public void UpdateGrindTrick(ButtonInput.ButtonName grindSide)
    {
        if (currentDirection == DirectionInput.DirectionState.None) { InitDirectionBuffer(currentDirection); }

        mc.UpdateHeading();

        Trick newTrick = GetValidTrick(grindSide);

        if (newTrick != null)
        {
            grindTrick = newTrick;
            grindTrick.fakie = mc.backwards;
        }
    }

    /// <summary>
    /// Passes false as the pushoff flag when the previous combo item was also a footplant.
    /// Afterwards tricking is allowed again and any active trick is ended.
    /// </summary>
    public void DoFootplant()
    {
        var plant = new Trick(footplantTrick);
        plant.fakie = mc.backwards;
        bool pushoff = true;
        if(combo.lastComboItem is Trick)
        {
            // Compares TrickData references, so only the exact footplantTrick asset counts.
            if(((Trick)combo.lastComboItem).data == footplantTrick)
            {
                pushoff = false;
            }
        }
        combo.AddTrick(plant, true, pushoff);

        canTrick = true;
        TrickDone();
    }

    public void DoFastplant()
    {
        var plant = new Trick(fastplantTrick);
        plant.fakie = mc.backwards;
        combo.AddTrick(plant, true, true);

        canTrick = true;
        TrickDone();
    }

    public void DoWallplant()
    {
        var wallplant = new Trick(wallplantTrick);
        wallplant.fakie = mc.backwards;
        combo.AddTrick(wallplant, true, true);

        canTrick = true;
        TrickDone();
    }

    public void ClearBufferedTrick()
    {
        bufferedTrick = null;
        anim.SetBool("buffered-trick", false);
    }

    /// <summary>
    /// Sets the animator flag now and starts the buffered trick only after the running one ends.
    /// </summary>
    public void DoBufferedTrick()
    {
        anim.SetBool("buffered-trick", true);
        StartCoroutine(DelayBufferedTrick());
    }

    IEnumerator DelayBufferedTrick()
    {
        // Waits frame by frame until TrickDone clears tricking.
        while (tricking)
        {
            yield return null;
        }
        // The buffered trick starts only if the rider is still airborne; on landing in Riding,
        // only the animator flag is cleared.
        if (bufferedTrick != null && mc.movState == MovementController.MoveStates.Airborne)
        {
            DoTrick(bufferedTrick.data);
            anim.SetBool("buffered-trick", false);
        }
        else if(mc.movState == MovementController.MoveStates.Riding)
        {   
            anim.SetBool("buffered-trick", false);
        }

        // The buffered trick is dropped whichever branch ran.
        bufferedTrick = null;
    }

    /// <summary>
    /// Spin and iteration counts are passed straight to the combo.
    /// </summary>
    public void IterateSpin(int rotations)
    {
        combo.IterateSpin(rotations);
    }

    public void IterateTrick()
    {
        combo.IterateTrick();
    }

    /// <summary>
    /// Like DoTrick, but the combo entry is marked interrupt so it shows InterruptName. It also
    /// becomes activeTrick, so it can be interrupted in turn when its data allows.
    /// </summary>
    private void DoInterrupt(TrickData trick)
    {
        anim.SetInteger("trick-id", trick.Id);
        anim.SetBool("interrupt", true);
        tricking = true;
        canTrick = false;
        anim.SetBool("trick", tricking);
        ClearDirectionBuffer();
        // AirTricks is turned on and the spin, jump and rider layers off while the trick plays;
        // TrickDone restores TrickSpin and Rider but not Jumping.
        anim.SetLayerWeight(anim.GetLayerIndex("AirTricks"), 1);
        anim.SetLayerWeight(anim.GetLayerIndex("TrickSpin"), 0);
        anim.SetLayerWeight(anim.GetLayerIndex("Jumping"), 0);
        anim.SetLayerWeight(anim.GetLayerIndex("Rider"), 0);

        var newTrick = new Trick(trick);
        newTrick.interrupt = true;
        combo.AddTrick(newTrick, true, true);
        activeTrick = newTrick;

        canInterrupt = trick.Interruptable;

        sfx.ResetParams();
        // The whoosh sustains only when the trick is both holdable and iterative.
        sfx.PlayWhoosh(trick.Holdable && trick.Iterative);
    }

    private void DoTrick(TrickData trick)
    {
        // A fresh Trick is recorded, so fakie comes from the current heading and not from any
        // earlier Trick built from the same data.
        var doTrick = new Trick(trick);
        doTrick.fakie = mc.backwards;

        anim.SetInteger("trick-id", doTrick.data.Id);
        ClearDirectionBuffer();

        tricking = true;
        canTrick = false;
        anim.SetBool("trick", tricking);
        anim.SetLayerWeight(anim.GetLayerIndex("AirTricks"), 1);
        anim.SetLayerWeight(anim.GetLayerIndex("TrickSpin"), 0);
        anim.SetLayerWeight(anim.GetLayerIndex("Jumping"), 0);
        anim.SetLayerWeight(anim.GetLayerIndex("Rider"), 0);
        combo.AddTrick(doTrick, true, true);

        canInterrupt = trick.Interruptable;

        sfx.ResetParams();
        sfx.PlayWhoosh(trick.Holdable && trick.Iterative);
    }

    /// <summary>
    /// Closes the grab opened when a grab became the active trick, then runs the normal
    /// end-of-trick reset.
    /// </summary>
    public void GrabDone()
    {
        combo.EndGrab();
        TrickDone();
    }

    public void TrickDone()
    {
        // Clearing tricking releases DelayBufferedTrick, and clearing activeTrick lets the next
        // press start a first trick.
        tricking = false;
        anim.SetBool("trick", tricking);

        sfx.StopWhoosh();
        activeTrick = null;
        anim.SetLayerWeight(anim.GetLayerIndex("AirTricks"), 0);
        anim.SetLayerWeight(anim.GetLayerIndex("TrickSpin"), 1);
        anim.SetLayerWeight(anim.GetLayerIndex("Rider"), 1);
    }
}

/// <summary>
/// Orders TrickData by descending direction count: for a with 3 directions and b with 1,
/// 1.CompareTo(3) gives -1, so a sorts first.
/// </summary>
public class TrickInputComparer : IComparer<TrickData>
{
    public int Compare(TrickData a, TrickData b)
    {
        return b.Directions.Length.CompareTo(a.Directions.Length);
    }
}
