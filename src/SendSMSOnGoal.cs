/*
 * Sends a configured text message when a goal whose goalID equals unlockID completes; repeat
 * completions are ignored because SendSMSMessage refuses messages already in the inbox.
 */
using UnityEngine;

public class SendSMSOnGoal : MonoBehaviour
{
    [SerializeField] private SMSData smsToSend;
    [SerializeField] private string unlockID;

    private void OnEnable()
    {
        Goal.onComplete += UnlockCheat;
    }

    private void OnDisable()
    {
        Goal.onComplete -= UnlockCheat;
    }

    private void UnlockCheat(Goal goal)
    {
        if (goal.goalID == unlockID)
        {
            GameManager.Instance.sms.SendSMSMessage(smsToSend);
        }
    }
}
