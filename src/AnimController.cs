/*
 * Drives the rider's Animator and relays calls back to the movement and trick controllers on its
 * parent. Property setters mirror stance, hand and standing into Animator parameters. Initialize
 * finds the parent controllers and sets a base trick speed from the rider. SpecialController fire
 * events raise that speed and later restore it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimController : MonoBehaviour
{
    MovementController mc;
    TrickController tc;
    Animator anims;

    /// <summary>
    /// Set from the rider's trick stat in Initialize; both speed methods build on it.
    /// </summary>
    float baseAnimSpeed;

	/// <summary>
	/// Added on top of baseAnimSpeed while fire is active, so 1.25 becomes 1.35.
	/// </summary>
	float trickFireModifier = 0.1f;

    bool _standing;
    public bool standing
    {
        get { return _standing; }
        // Writes to the Animator only once it exists; the stand trigger fires only when setting
        // true, so each assignment of true retriggers it.
        set
        {
            if (anims != null)
            {
                anims.SetBool("standing", value);
                if(value) anims.SetTrigger("stand-trigger");
            }
            _standing = value;
        }
    }

    int _stance; //0: regular ; 1: goofy
    public int stance
    {
        get { return _stance; }
        set
        {
            if (anims != null)
            {
                anims.SetInteger("stance", value);
            }
            _stance = value;
        }
    }

    int _hand; //0: no hands; 1: right hand; 2: left hand; 3: both hands
    public int hand
    {
        get { return _hand; }
        set
        {
            if (anims != null)
            {
                anims.SetInteger("hand", value);
            }
            _hand = value;
        }
    }

  private void OnEnable()
  {
    SpecialController.onFireStarted += SetFireAnimSpeed;
		SpecialController.onFireEnded += ResetAnimSpeed;
  }

  private void OnDisable()
  {
    SpecialController.onFireStarted -= SetFireAnimSpeed;
		SpecialController.onFireEnded -= ResetAnimSpeed;
  }

    private void Start()
    {
        Initialize(GameManager.Instance.selectedCharacter);
        // Turns off physics collisions between layers 11 and 12 for the whole scene, not just for
        // this object.
        Physics.IgnoreLayerCollision(11, 12);
    }

    public AnimController Initialize(CharacterData rider)
    {
        anims = GetComponent<Animator>();
        standing = false;

        if (transform.parent != null)
        {
            mc = transform.parent.GetComponent<MovementController>();
            tc = transform.parent.GetComponent<TrickController>();
        }

        // With a null rider, stance, hand and speed keep their previous values, and baseAnimSpeed
        // stays 0 if it was never set.
        if (rider != null)
        {
            stance = (int)rider.stance;
            hand = 0;
            baseAnimSpeed = GetTrickSpeed(rider.stats.trick);
            ResetAnimSpeed();
        }
        return this;
    }

    /// <summary>
    /// Maps the trick stat linearly to a speed multiplier: 0 gives 1, 5 gives 1.25, and 10 gives
    /// 1.5.
    /// </summary>
    float GetTrickSpeed(int trickStat)
    {
        return 1 + ((float)trickStat / 10) * 0.5f;
    }

    public void IterateTrick()
    {
        tc.IterateTrick();
    }

    public void GrabDone()
    {
        tc.GrabDone();
    }

    public void TrickDone()
    {
        tc.TrickDone();
    }

    public void FootplantDone()
    {
        mc.FootplantDone();
    }

    public void BumpDone()
    {
        anims.SetBool("bump", false);
    }

    public void BailDone()
    {
        mc?.BailDone();
    }

    public void BailImpact()
    {
        mc?.BailImpact();
    }

    public void BailUni()
    {
    }

    public void RecoverUni()
    {
    }

    public void FallToGround()
    {
        mc?.FallToGround();
    }

    public void StandUpright()
    {
        mc.StandUpright();
    }

    public void FootplantImpactOver()
    {
        mc.FootplantImpactOver();
    }

    public void RecoveryDone()
    {
        mc.RecoveryDone();
    }

    public void ResetCharacter()
    {
        StartCoroutine(DoResetCharacter());
    }

    public void PlayGrindMount()
    {
        mc.PlayGrindMountSFX();
    }

    public void ResetAnimSpeed()
    {
        anims.SetFloat("trick-speed", baseAnimSpeed);
    }

    public void SetFireAnimSpeed()
    {
        anims.SetFloat("trick-speed", baseAnimSpeed + trickFireModifier);
    }

    /// <summary>
    /// Holds the reset flag true for one frame so the Animator can see it, then clears it.
    /// </summary>
    public IEnumerator DoResetCharacter()
    {
        anims.SetBool("reset-character", true);
        yield return null;
        anims.SetBool("reset-character", false);
    }
}
