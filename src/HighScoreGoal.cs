/*
 * A goal achieved once the score controller's score reaches requiredScore, 10000 unless set
 * otherwise.
 */
using UnityEngine;

public class HighScoreGoal : Goal
{
    public int requiredScore = 10000;
    public override bool IsAchieved()
    {
        return GameManager.Instance.sc.score >= requiredScore;
    }
    public override void Complete()
    {
        base.Complete();
    }
}
