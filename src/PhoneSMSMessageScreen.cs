/*
 * Phone screen that shows one SMS. ShowMessage fills the subject, body, formatted timestamp,
 * sender name, headshot and level name from an SMSData. It then marks that message read in the
 * save's inbox under its messageID. Cancel pops the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PhoneSMSMessageScreen : PhoneUIScreen {

    [SerializeField]
    SMSData smsToDisplay;

    [SerializeField]
    TMP_Text subjectDisplay, messageDisplay, timestampDisplay, levelNameDisplay, senderNameDisplay;

    [SerializeField]
    Image senderImageDisplay, attachmentImageDisplay;

    protected override void OnEnable() {
        base.OnEnable();
    }

    public override void OnShow() {
        base.OnShow();
    }

    protected override void Update() {
        base.Update();
        if (GameManager.Instance.player.GetButtonDown("UICancel")) {
            ScreenManager.Instance.Pop<PhoneSMSMessageScreen>();
        }
    }

    public void OnResumeButton() {
        GameManager.Instance.ResumeGame();
        ScreenManager.Instance.Pop<PhonePauseScreen>();
    }

    public void ShowMessage(SMSData newMessage) {
        // A null message is ignored and the previous contents stay on screen.
        if (newMessage != null) {
            this.smsToDisplay = newMessage;
            subjectDisplay.text = this.smsToDisplay.subjectLine;
            messageDisplay.text = this.smsToDisplay.message;
            timestampDisplay.text = DateTimeUtils.DateTimeToString(this.smsToDisplay.timeStamp);
            senderNameDisplay.text = this.smsToDisplay.sender.riderName;
            levelNameDisplay.text = this.smsToDisplay.sentFrom;
            senderImageDisplay.sprite = this.smsToDisplay.sender.headshot;
            // Only the attachment image's visibility follows the attachment; its sprite is not set
            // here.
            if (this.smsToDisplay.attachment != null) {
                attachmentImageDisplay.enabled = true;
            } else {
                attachmentImageDisplay.enabled = false;
            }
            // The save entry is looked up by messageID, so the message must already be in the
            // save's inbox.
            GameManager.Instance.saver.CurrentGameData.smsInbox[smsToDisplay.messageID].IsRead = true;
        }
    }

    public void Initialize(SMSData sms) {
        this.smsToDisplay = sms;
        this.ShowMessage(sms);
    }
}
