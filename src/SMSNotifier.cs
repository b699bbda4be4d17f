/*
 * Shows a popup with a sound whenever an SMS is sent. While enabled it listens to
 * SMSNetworkController.onSMSMessageSent, fills the subject and sender labels, shows the attachment
 * icon only when the message has one, then fires the "new-msg" animation trigger.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SMSNotifier : MonoBehaviour
{
    [SerializeField] private Animator anim;

    [SerializeField] private SingleSFX sfx;

    [SerializeField] private TMP_Text subjectLabel;
    [SerializeField] private TMP_Text senderLabel;

    [SerializeField] private Image attatchmentIcon;

    private void OnEnable()
    {
        SMSNetworkController.onSMSMessageSent += NotifyMessageReceived;
    }

    private void OnDisable()
    {
        // Unsubscribing here keeps the static event from calling into a disabled or destroyed
        // notifier.
        SMSNetworkController.onSMSMessageSent -= NotifyMessageReceived;
    }

    private void NotifyMessageReceived(SMSData smsReceived)
    {
        subjectLabel.text = smsReceived.subjectLine;
        senderLabel.text = smsReceived.sender.riderName;

        if(smsReceived.attachment != null)
            attatchmentIcon.enabled = true;
        else
            attatchmentIcon.enabled = false;

        anim.SetTrigger("new-msg");
        sfx.PlaySound();
    }
}
