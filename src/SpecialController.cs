/*
 * Runs the heat meter behind the special fire state. AddHeat banks trick scores as potential heat;
 * a landed combo commits it to current heat, and a bailed combo subtracts it instead. Committing
 * past maxHeat caps the meter and sets OnFire, whose setter raises start and end events only on a
 * real change. Update decays heat, ends the fire when heat runs out, toggles smoke, flame and
 * light effects at fixed thresholds, and eases the camera field of view. Game start, restart,
 * pause and unpause events reset or freeze the effects.
 */
using System.Collections;
using System;
using UnityEngine;

public class SpecialController : MonoBehaviour
{
    private float potentialHeat;
    private float maxHeat = 64f;
    private float currentHeat;

    public float normalizedHeat
    {
        // Fraction of the 64-point capacity currently filled, from 0 to 1; 32 heat gives 0.5.
        get => currentHeat / maxHeat;

    }
    public float normalizedPotential
    {
        // Includes uncommitted heat, so it can exceed 1: 50 current plus 20 potential gives about
        // 1.09.
        get => (currentHeat + potentialHeat) / maxHeat;

    }
    [SerializeField]
    private float heatDecayRate = 1f;
    [SerializeField]
    private float onFireDecayRate = 3f;
    [SerializeField]
    public Gradient heatGradient;
    public static event Action onCommitHeat;
    public static event Action onFireStarted;
    public static event Action onFireEnded;
    private bool onFire;
    private bool smoking;
    [SerializeField]
    private float specialSpeed;
    [SerializeField]
    private ParticleSystem specialFireTrailFX;
    [SerializeField]
    private ParticleSystem specialFlamesFX;
    [SerializeField]
    private ParticleSystem specialSmokeFX;
    [SerializeField]
    private ParticleSystem specialStreamFX;
    [SerializeField]
    private Light fireLight;
    [SerializeField]
    private FireSFX sfx = default;

    private int baseFOV = 60;
    private int targetFOV = 60;
    private int maxFOV = 170;

    private MovementController mc;
    private CameraController cc;
    private ComboController combo;
    private float fovVelocity;

    public bool OnFire
    {
        get => onFire;
        set
        {
            // Events fire only when the value actually changes, so assigning false while already
            // off raises nothing.
            if (value == true && value != onFire)
            {
                if (onFireStarted != null)
                    onFireStarted();
            }
            else if (value == false && value != onFire)
            {
                if (onFireEnded != null)
                    onFireEnded();
            }

            onFire = value;
        }
    }

    void OnEnable()
    {
        GameManager.onRestartGame += ResetSpecialStuff;
        GameManager.onStartGame += ResetSpecialStuff;
        GameManager.onPauseGame += PauseFireFX;
        GameManager.onUnpauseGame += UnPauseFireFX;
        ComboController.onComboLanded += CommitHeat;
        ComboController.onComboBailed += DetractHeat;
        // Subscribing to its own end event means every path that ends the fire, whether decay,
        // bail or reset, also stops the loop sound and queues the fizzle.
        onFireEnded += StopFireFX;
    }

    private void OnDisable()
    {
        GameManager.onRestartGame -= ResetSpecialStuff;
        GameManager.onStartGame -= ResetSpecialStuff;
        GameManager.onPauseGame -= PauseFireFX;
        GameManager.onUnpauseGame -= UnPauseFireFX;
        ComboController.onComboLanded -= CommitHeat;
        ComboController.onComboBailed -= DetractHeat;
        onFireEnded -= StopFireFX;
    }

    private void Start()
    {
        mc = GetComponent<MovementController>();
        cc = GetComponent<CameraController>();
        combo = GetComponent<ComboController>();

        if (sfx == null)
        {
            sfx = GetComponentInChildren<FireSFX>();
        }
    }

    private void Update()
    {
        if (GameManager.Instance.gameState == GameManager.GameState.Playing)
        {
            // Outside a combo, heat drains at heatDecayRate, or at onFireDecayRate while on fire;
            // once a burning meter reaches zero the fire ends and heat is pinned to 0. From a full
            // 64 at 3 per second, the fire lasts about 21 seconds.
            if (combo.comboing == false)
            {
                if (currentHeat > 0 && OnFire == false)
                {
                    currentHeat -= heatDecayRate * Time.deltaTime;

                }
                else if (currentHeat > 0f && OnFire == true)
                {
                    currentHeat -= onFireDecayRate * Time.deltaTime;
                }
                else if (OnFire == true && currentHeat <= 0)
                {
                    OnFire = false;
                    currentHeat = 0;
                }
            }
            else if (OnFire == true)
            {
                // During a combo only a burning meter drains, and at the slower heatDecayRate; an
                // unlit meter holds steady while tricks bank potential heat.
                currentHeat -= heatDecayRate * Time.deltaTime;
            }

            // Smoke starts above 75% of capacity (48 heat) and stops only once heat is below 48
            // while not on fire, which also stops the heat loop sound.
            if (currentHeat > maxHeat * 0.75f && smoking == false)
            {
                specialSmokeFX.Play();
                smoking = true;
            }
            else if (currentHeat < maxHeat * 0.75f && !OnFire && smoking == true)
            {
                specialSmokeFX.Stop();
                sfx.StopHeatLoop();
                smoking = false;
            }

            // Checking isPlaying makes the ignite sequence run once per fire rather than every
            // frame; the block below mirrors it using the flames system.
            if (OnFire == true && !specialFireTrailFX.isPlaying)
            {
                fireLight.enabled = true;
                specialFireTrailFX.Play();
                specialFlamesFX.Play();
                sfx.PlayFireLoop();
                sfx.PlayIgnite();
            }

            if (OnFire == false && specialFlamesFX.isPlaying)
            {
                fireLight.enabled = false;
                specialFireTrailFX.Stop();
                specialFlamesFX.Stop();
            }

            // Only in Career mode with the timer at zero does the target widen, by one degree per
            // combo entry up to 170: 12 entries gives 72. Otherwise targetFOV keeps its last
            // value, which a reset returns to 60.
            if (GameManager.Instance.gameMode == GameManager.GameMode.Career && GameManager.Instance.gameTimer == 0)
            {
                if (combo.comboing)
                {
                    targetFOV = Mathf.Min(baseFOV + combo.activeCombo.Count, maxFOV);
                }
                else
                {
                    targetFOV = baseFOV;
                }
            }

            if (cc.cam.fieldOfView != targetFOV)
            {
                // Eases toward the target over about half a second, with fovVelocity kept between
                // frames.
                cc.cam.fieldOfView = Mathf.SmoothDamp(cc.cam.fieldOfView, targetFOV, ref fovVelocity, 0.5f);
            }
        }
    }


    /// <summary>
    /// Waits for two end-of-frame points before the fizzle sound.
    /// </summary>
    IEnumerator PlayFizzleDelayed()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        sfx.PlayFizzle();
    }

    void SetFovOnStart()
    {
        if (cc != null)
        {
            cc.cam.fieldOfView = maxFOV;
        }
    }

    void StopFireFX()
    {
        sfx.StopFireLoop();
        fireLight.enabled = false;
        StartCoroutine(PlayFizzleDelayed());
    }

    void PauseFireFX()
    {
        if (specialSmokeFX.isPlaying)
        {
            specialSmokeFX.Pause();
        }
        if (specialFireTrailFX.isPlaying)
        {
            specialFireTrailFX.Pause();
        }
        if (specialFlamesFX.isPlaying)
        {
            specialFlamesFX.Pause();
        }
    }

    /// <summary>
    /// Resumes only systems left paused, so effects that were stopped before the pause stay off.
    /// </summary>
    void UnPauseFireFX()
    {
        if (specialSmokeFX.isPaused)
        {
            specialSmokeFX.Play();
        }
        if (specialFireTrailFX.isPaused)
        {
            specialFireTrailFX.Play();
        }
        if (specialFlamesFX.isPaused)
        {
            specialFlamesFX.Play();
        }
    }


    /// <summary>
    /// Clears both heat pools and all fire effects on game start or restart; OnFire is assigned
    /// after the particle stops, so its end event still plays the fizzle if the fire was lit.
    /// </summary>
    void ResetSpecialStuff()
    {
        currentHeat = 0;
        potentialHeat = 0;
        targetFOV = baseFOV;
        specialSmokeFX.Stop();
        specialFireTrailFX.Stop();
        specialFlamesFX.Stop();
        OnFire = false;
        fireLight.enabled = false;
    }

    public void AddHeat(float heatScore)
    {
        // Banks heat without touching the meter; it counts only after a landed combo commits it.
        potentialHeat += ScoreToHeatValue(heatScore);
    }

    private float ScoreToHeatValue(float score)
    {
        // Every 50 score points become one heat point: a 500-point trick banks 10 heat.
        int scoreDivisor = 50;
        return score / scoreDivisor;
    }

    private void CommitHeat()
    {
        currentHeat += potentialHeat;
        potentialHeat = 0;
        // The total must pass maxHeat to light the fire: 60 current plus 10 potential gives 70,
        // which is capped to 64 and sets OnFire. Landing exactly on 64 does not.
        if (currentHeat > maxHeat)
        {
            currentHeat = maxHeat;
            OnFire = true;
        }

        if (onCommitHeat != null)
            onCommitHeat();
    }

    private void DetractHeat()
    {
        // A bail removes the banked heat from the meter, with a floor of zero, then ends any fire
        // and stops the smoke.
        currentHeat -= potentialHeat;
        if (currentHeat < 0)
            currentHeat = 0;
        potentialHeat = 0;
        if (OnFire == true)
        {
            OnFire = false;
            specialFireTrailFX.Stop();
            specialFlamesFX.Stop();
        }
        specialSmokeFX.Stop();
        smoking = false;
    }

    public Color GetHeatColor()
    {
        // While burning, the color is the gradient's end; otherwise it tracks the committed
        // fraction and ignores potential heat.
        if(onFire)
        {
            return heatGradient.Evaluate(1f);
        }
        else
        {
            return heatGradient.Evaluate(normalizedHeat);
        }
        
    }
}
