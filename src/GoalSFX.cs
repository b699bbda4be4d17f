/*
 * Plays the goal-related clips, such as collecting, completing, Wi-Fi pickup and the start and end
 * of the goal camera. Each method plays its own clip as a one-shot, so several can sound at once
 * on the one source.
 */
using UnityEngine;
public class GoalSFX : SFX
{
    [SerializeField] AudioClip sfxWifi;
    [SerializeField] AudioClip sfxCollect;
    [SerializeField] AudioClip sfxComplete;
    [SerializeField] AudioClip sfxGoalCamStart;
    [SerializeField] AudioClip sfxGoalCamComplete;
    /// <summary>
    /// No null check is made on the clip before playing.
    /// </summary>
    public void PlayGoalCollect()
    {
        source.PlayOneShot(sfxCollect);
    }

    public void PlayGoalComplete()
    {
        source.PlayOneShot(sfxComplete);
    }

    public void PlayWifiCollect()
    {
        source.PlayOneShot(sfxWifi);
    }

    public void PlayGoalCamStart()
    {
        source.PlayOneShot(sfxGoalCamStart);
    }

    public void PlayGoalCamComplete()
    {
        source.PlayOneShot(sfxGoalCamComplete);
    }
}
