/*
 * Plays all of the player's sounds on one AudioSource. Grind, pedal, coast and whoosh loops take
 * over the source's clip. Mounts, landings, bails and taps are one-shots layered on top. Speed
 * setters map a speed through AnimationCurves into the source's pitch and volume, and those
 * settings carry over to everything the source plays afterward. Grind sounds depend on the surface
 * last given to SetGrindSurface, so it should be set before a mount or dismount. Bail clips can be
 * swapped out and restored, and onEndGame pauses the source.
 */
using System;
using System.Collections;
using UnityEngine;
public class PlayerSFX : SFX
{
    #region Members

    [SerializeField] private AudioClip sfxGrindMountMetal; // grind mount
    [SerializeField] private AudioClip sfxGrindMountConcrete; // grind mount
    [SerializeField] private AudioClip sfxGrindMountWood; // grind mount
    [SerializeField] private AudioClip sfxGrindLoopMetal; // grind loop
    [SerializeField] private AudioClip sfxGrindLoopConcrete; // grind loop
    [SerializeField] private AudioClip sfxGrindLoopWood; // grind loop
    [SerializeField] private AudioClip sfxGrindDismountConcrete; // grind dismount
    [SerializeField] private AudioClip sfxGrindDismountMetal; // grind dismount
    [SerializeField] private AudioClip sfxGrindDismountWood; // grind dismount
    [SerializeField] private AudioClip sfxUniPedal; // unicycle peddle
    [SerializeField] private AudioClip sfxUniCoast; // unicycle coast
    [SerializeField] private AudioClip sfxUniHop; // unicycle hop
    [SerializeField] private AudioClip sfxUniLandSoft; // unicycle land soft
    [SerializeField] private AudioClip sfxUniLandHeavy; // unicycle land heavy
    [SerializeField] private AudioClip[] sfxBail; // Injury
    /// <summary>
    /// Holds the bail array that was in place before the last OverrideBailSFX call, for
    /// ResetBailSFX.
    /// </summary>
    private AudioClip[] sfxBailOrig;
    [SerializeField] private AudioClip[] sfxBailVox; // Injury VOX
    [SerializeField] private AudioClip[] sfxWalltap; // LWW WallTaps
    [SerializeField] private AudioClip[] sfxFootplant; // Footplant
    [SerializeField] private AudioClip sfxWhooshLoop; // Speedline whoosh Loop
    [SerializeField] private AudioClip[] sfxWhooshOneShot;// Speedline whoosh one shot
    [SerializeField] private float maxVolumePedalSpeed = 3.5f;
    [SerializeField] private float maxVolumeGrindSpeed = 3f;
    [SerializeField] private AnimationCurve curvePedalPitch;
    [SerializeField] private AnimationCurve curvePedalVolume;
    [SerializeField] private AnimationCurve curveGrindPitch;
    [SerializeField] private AnimationCurve curveGrindVolume;
    [SerializeField] private AnimationCurve curvCoastPitch;
    private float minGrindSpeed = 0.5f;
    private float maxGrindSpeed = 10f;
    private float maxPedalSpeed = 10f;
    private float initialPitch = 1f;
    private float curSpeed;
    private bool paused;

    #endregion
    #region UnityMethods

    void OnEnable()
    {
        GameManager.onEndGame += Pause;
    }

    void OnDisable()
    {
        GameManager.onEndGame -= Pause;
    }
    #endregion
    #region SetParams
    public void SetBailVox(AudioClip[] voxClips)
    {
        sfxBailVox = voxClips;
    }

    public void OverrideBailSFX(AudioClip[] newSFX)
    {
        // Calling this twice without a reset saves the first override as the original, not the
        // inspector clips.
        sfxBailOrig = sfxBail;
        sfxBail = newSFX;
    }

    public void ResetBailSFX()
    {
        // Does nothing if no override has ever happened.
        if (sfxBailOrig != null)
            sfxBail = sfxBailOrig;
    }

    /// <summary>
    /// Sets the mount volume.
    /// </summary>
    public void SetMountVolume()
    {
        // Treats the grind as running at maxVolumeGrindSpeed. With the default 3, pitch uses t =
        // (3 - 0.5) / 9.5 ≈ 0.263, and volume evaluates its curve at 3.
        curSpeed  = maxVolumeGrindSpeed;
        SetGrindPitchBySpeed(curSpeed);
        SetGrindVolumeBySpeed(maxVolumeGrindSpeed);

    }

    public void SetGrindSpeed(float speed)
    {
        curSpeed = speed;
        SetGrindPitchBySpeed(curSpeed);
        SetGrindVolumeBySpeed(curSpeed);
    }

    public void SetPedalSpeed(float speed)
    {
        curSpeed = speed;
        SetPedalPitchBySpeed(curSpeed);
        SetPedalVolumeBySpeed(curSpeed);
    }

    void SetGrindPitchBySpeed(float speed)
    {
        // Clamps speed to the range 0.5 to 10 and normalises it to 0 to 1. Example: speed 5 gives
        // (5 - 0.5) / 9.5 ≈ 0.474.
        float t = (Mathf.Clamp(speed, minGrindSpeed, maxGrindSpeed)-minGrindSpeed)/(maxGrindSpeed - minGrindSpeed);
        source.pitch = curveGrindPitch.Evaluate(t);
    }

    void SetGrindVolumeBySpeed(float speed)
    {
        // Dividing by 1 changes nothing, so the volume curve is read at the clamped raw speed,
        // from 0 to maxVolumeGrindSpeed, not on a 0 to 1 scale.
        float t = (Mathf.Clamp(speed, 0f, maxVolumeGrindSpeed)) / 1f;
        source.volume = curveGrindVolume.Evaluate(t);
    }

    void SetPedalPitchBySpeed(float speed)
    {
        // Clamps to the pedal range but normalises with the grind bounds. Speed 0 gives (0 - 0.5)
        // / 9.5 ≈ -0.053, and speed 10 gives 1.
        float t = (Mathf.Clamp(speed, 0f, maxPedalSpeed)-minGrindSpeed)/(maxGrindSpeed - minGrindSpeed);
        source.pitch = curvePedalPitch.Evaluate(t);
    }

    void SetPedalVolumeBySpeed(float speed)
    {
        // As with grind volume, the curve is read at the raw speed, clamped from 0 to
        // maxVolumePedalSpeed.
        float t = (Mathf.Clamp(speed, 0f, maxVolumePedalSpeed))/1f;
        source.volume = curvePedalVolume.Evaluate(t);
    }

    public void ResetParams()
    {
        // Puts back the neutral pitch and volume after the speed setters have changed them.
        source.pitch = 1f;
        source.volume = 1f;
    }
    #endregion
    /// <summary>
    /// Reports the shared source, so it is true for whichever loop or one-shot is sounding.
    /// </summary>
    public bool isPlaying { get { return source.isPlaying; } }

    private void SetSourceClip(AudioClip clip, bool loop = false)
    {
        source.clip = clip;
        // Changing the clip does not start playback; callers follow it with source.Play().
        source.loop = loop;
    }
    // Grind
    GrindType grindSurface;
    /// <summary>
    /// Picks which mount, loop and dismount clips the grind methods use.
    /// </summary>
    public enum GrindType
    {
        Concrete,
        Metal,
        Wood
    }

    public void SetGrindSurface(GrindType surface)
    {
        grindSurface = surface;
    }

    /// <summary>
    /// Plays only the mount sound and leaves the current clip and loop untouched.
    /// </summary>
    public void PlayGrindMountOneShot()
    {
        switch (grindSurface)
        {
            case GrindType.Concrete:
                source.PlayOneShot(sfxGrindMountConcrete);
                break;
            case GrindType.Metal:
                source.PlayOneShot(sfxGrindMountMetal);
                break;
            case GrindType.Wood:
                source.PlayOneShot(sfxGrindMountWood);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays the mount one-shot and loads the matching looping grind clip. Play is called even in
    /// the default case, which then restarts whatever clip was already set.
    /// </summary>
    public void PlayGrindMount()
    {
        switch (grindSurface)
        {
            case GrindType.Concrete:
                source.PlayOneShot(sfxGrindMountConcrete);
                SetSourceClip(sfxGrindLoopConcrete, true);
                break;
            case GrindType.Metal:
                source.PlayOneShot(sfxGrindMountMetal);
                SetSourceClip(sfxGrindLoopMetal, true);
                break;
            case GrindType.Wood:
                source.PlayOneShot(sfxGrindMountWood);
                SetSourceClip(sfxGrindLoopWood, true);
                break;
            default:
                break;
        }
        source.Play();
    }

    public void PlayGrindDismount()
    {
        // The loop is stopped before the dismount one-shot starts, so the dismount is not cut off.
        StopGrind();

        switch (grindSurface)
        {
            case GrindType.Concrete:
                source.PlayOneShot(sfxGrindDismountConcrete);
                break;
            case GrindType.Metal:
                source.PlayOneShot(sfxGrindDismountMetal);
                break;
            case GrindType.Wood:
                source.PlayOneShot(sfxGrindDismountWood);
                break;
            default:
                break;
        }
    }

    public void StopGrind()
    {
        source.Stop();
    }

    // Unicycle
    public void PlayUniPedal()
    {
        // Replaces any clip on the source, such as a grind or coast loop.
        SetSourceClip(sfxUniPedal, true);
        source.Play();
    }

    public void StopUniPedal()
    {
        // Checking the clip ensures this only stops the pedal loop and not a grind, coast or
        // whoosh loop that replaced it.
        if (source.isPlaying && source.clip == sfxUniPedal)
            source.Stop();
    }

    public void PlayUniHop()
    {
        source.PlayOneShot(sfxUniHop);
    }

    public void PlayUniLandSoft()
    {
        source.PlayOneShot(sfxUniLandSoft);
    }

    public void PlayUniLandHeavy()
    {
        source.PlayOneShot(sfxUniLandHeavy);
    }

    public void PlayUniCoast()
    {
        SetSourceClip(sfxUniCoast, true);
        source.Play();
    }

    public void StopUniCoast()
    {
        if (source.isPlaying && source.clip == sfxUniCoast)
            source.Stop();
    }

    // LWW Walltap
    public void PlayWalltap()
    {
        // Picks a random wall-tap clip; the index is from 0 to Length - 1.
        source.PlayOneShot(sfxWalltap[UnityEngine.Random.Range(0,sfxWalltap.Length)]);
    }

    public void PlayFootplant()
    {
        source.PlayOneShot(sfxFootplant[UnityEngine.Random.Range(0, sfxFootplant.Length)]);
    }


    // Speedlines Whoosh
    public void PlayWhoosh(bool loop = false)
    {
        // The one-shot always plays. When loop is true, the looping whoosh then takes over the
        // source's clip.
        source.PlayOneShot(sfxWhooshOneShot[UnityEngine.Random.Range(0, sfxWhooshOneShot.Length)]);

        if (loop)
        {
            SetSourceClip(sfxWhooshLoop, true);
            source.Play();
        }
    }

    public void StopWhoosh()
    {
        if (source.isPlaying && source.clip==sfxWhooshLoop)
        {
            // Clearing loop leaves the source non-looping for whatever clip is set next without an
            // explicit loop flag.
            source.loop = false;
            source.Stop();
        }
    }

    // Injury
    public void PlayBail(bool frameDelay = false )
    {
        // Runs as a coroutine so the bail can be put off by one frame when frameDelay is true.
        StartCoroutine(PlayBailDelayed(frameDelay));
    }

    public IEnumerator PlayBailDelayed( bool frameDelay)
    {
        if(frameDelay)
            yield return null;

        // No length check is made here, unlike PlayBailVox.
        var i = UnityEngine.Random.Range(0,sfxBail.Length);
        source.PlayOneShot(sfxBail[i]);
    }

    // Bail Vox
    public void PlayBailVox()
    {
        if (sfxBailVox.Length > 0)
        {
            var i = UnityEngine.Random.Range(0,sfxBailVox.Length);
            // Pitch is reset because the speed setters may have raised or lowered it, and a
            // one-shot plays at the source's pitch.
            source.pitch = 1f;
            source.PlayOneShot(sfxBailVox[i]);
        }
    }

    /// <summary>
    /// Called on onEndGame while enabled. The flag is set only if something was sounding, which
    /// gates Resume.
    /// </summary>
    public void Pause()
    {
        if(source.isPlaying)
        {
            source.Pause();
            paused = true;
        }
    }

    public void Resume()
    {
        // Unpauses only if Pause actually paused the source.
        if (paused)
            source.UnPause();
    }
}
