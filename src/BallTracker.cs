/*
 * Keeps a per-session copy of the roof balls, and unlocks an achievement when the last tracked one
 * leaves the roof area. Ball triggers add and remove balls. Start and each restart rebuild the
 * session list from the serialized one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BallTracker : MonoBehaviour
{
    [SerializeField]
    List<Ball> roofBalls;
    List<Ball> sessionRoofBalls;

    void Start()
    {
      ResetBalls();
    }

    private void OnEnable()
    {
      GameManager.onRestartGame += ResetBalls;
    }

    private void OnDisable()
    {
      GameManager.onRestartGame -= ResetBalls;
    }

    public void RemoveBall(Ball ballToRemove)
    {
      // Balls not in the list are ignored, so only removing a tracked ball can empty the list and
      // trigger the unlock.
      if(!sessionRoofBalls.Contains(ballToRemove)) return;
      sessionRoofBalls.Remove(ballToRemove);
      if (sessionRoofBalls.Count == 0)
      {
        GameManager.Instance.steam.UnlockAchievement(SteamAchievements.Achievement.ACH_BALLSOFF);
      }
    }

    public void AddBall(Ball ballToAdd)
    {
      if(!sessionRoofBalls.Contains(ballToAdd))
      {
        sessionRoofBalls.Add(ballToAdd);
      }
    }

    void ResetBalls()
    {
      sessionRoofBalls = roofBalls != null ? new List<Ball>(roofBalls) : null;
    }
}
