/*
 * Snapshots a message's ID, read flag, timestamp and sender; later changes to the SMSData are not
 * reflected.
 */
using System;

[Serializable]
public class SMSSaveData
{
    public int ID;
    public bool IsRead;
    public DateTime TimeStamp;
    public string SentFrom;

    public SMSSaveData(SMSData sms)
    {
        this.ID = sms.messageID;
        this.IsRead = sms.isRead;
        this.TimeStamp = sms.timeStamp;
        this.SentFrom = sms.sentFrom;
    }

}
