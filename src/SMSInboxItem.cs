using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SMSInboxItem : MonoBehaviour
{
    public SMSData thisSMS;

    [SerializeField] private TMP_Text subject;
    [SerializeField] private TMP_Text sender;
    [SerializeField] private TMP_Text timestamp;

    [SerializeField] private Image unreadIcon;
    [SerializeField] private Image readIcon;
    [SerializeField] private Image attatchmentIcon;

    /// <summary>
    /// This overload always shows the read icon, whatever the message's own read flag holds.
    /// </summary>
    public void Initialize(SMSData sms)
    {
        thisSMS = sms;

        subject.text = sms.subjectLine;
        sender.text = sms.sender.riderName;

        readIcon.gameObject.SetActive(true);
        unreadIcon.gameObject.SetActive(false);

        if(thisSMS.attachment != null)
            attatchmentIcon.gameObject.SetActive(true);
        else
            attatchmentIcon.gameObject.SetActive(false);

        timestamp.text = DateTimeUtils.DateTimeToString(sms.timeStamp);
    }

    /// <summary>
    /// Restores an entry from save data. sms.ID must name an entry in allMessages, and the saved
    /// read flag, timestamp and level are copied onto it before the labels are filled, so the icons,
    /// time and level reflect the save.
    /// </summary>
    public void Initialize(SMSSaveData sms)
    {
        thisSMS = GameManager.Instance.sms.allMessages[sms.ID];
        thisSMS.isRead = sms.IsRead;
        thisSMS.timeStamp = sms.TimeStamp;
        thisSMS.sentFrom = sms.SentFrom;

        if(thisSMS.isRead)
        {
            readIcon.gameObject.SetActive(true);
            unreadIcon.gameObject.SetActive(false);
        }
        else
        {
            readIcon.gameObject.SetActive(false);
            unreadIcon.gameObject.SetActive(true);
        }

        if(thisSMS.attachment != null)
            attatchmentIcon.gameObject.SetActive(true);
        else
            attatchmentIcon.gameObject.SetActive(false);

        subject.text = thisSMS.subjectLine;
        sender.text = thisSMS.sender.riderName;
        timestamp.text = DateTimeUtils.DateTimeToString(thisSMS.timeStamp);
    }

    public void SelectSMSMessage()
    {
        // Opens the full message view for this entry on top of the current screen.
        ScreenManager.Instance.Push<PhoneSMSMessageScreen>().Initialize(thisSMS);
    }
}
