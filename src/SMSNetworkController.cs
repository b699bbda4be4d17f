/*
 * Delivers in-game text messages into the saved inbox. Awake loads every message asset from the
 * Resources SMS folder into a table keyed by messageID. Game start and completed letter goals
 * trigger deliveries, and other scripts can call SendSMSMessage directly. The inbox is checked by
 * ID first, so each message is delivered at most once per save. A successful delivery stamps the
 * asset, stores a save record, unlocks its attachment and raises onSMSMessageSent.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class SMSNetworkController : MonoBehaviour
{
    private const string SMS_PATH = "SMS";

    public Dictionary<int, SMSData> allMessages;

    public SMSData[] trickMessages;

    //the int keys for the dictionary correspond to the messageID for each sms message

    public static event Action<SMSData> onSMSMessageSent;

    private void Awake()
    {
        SMSData[] allSMSMessages = Resources.LoadAll<SMSData>(SMS_PATH);
        allMessages = new Dictionary<int, SMSData>();

        foreach (SMSData sms in allSMSMessages)
        {
            // Dictionary.Add throws on a repeated key, so two assets sharing a messageID make
            // Awake fail.
            allMessages.Add(sms.messageID, sms);
        }
    }

    private void OnEnable()
    {
        LetterGoal.onLetterGoalCompleted += SendNewTrickMessage;
        GameManager.onStartGame += SendRiderStartSMS;
    }
    private void OnDisable()
    {
        LetterGoal.onLetterGoalCompleted -= SendNewTrickMessage;
        GameManager.onStartGame -= SendRiderStartSMS;
    }

    public bool SendSMSMessage(SMSData sms)
    {
        if (sms == null)
            return false;

        // Returns false with no side effects when the ID is already in the inbox, so repeated
        // triggers never duplicate a message or re-run its unlock.
        if (!GameManager.Instance.saver.CurrentGameData.smsInbox.TryGetValue(sms.messageID, out SMSSaveData smsSaveData))
        {
            sms.timeStamp = System.DateTime.Now;
            sms.sentFrom = GameManager.Instance.selectedLevel.LevelName;
            sms.isRead = false;
            GameManager.Instance.saver.CurrentGameData.smsInbox.Add(sms.messageID, new SMSSaveData(sms));

            sms.attachment?.Unlock();

            if (onSMSMessageSent != null)
                onSMSMessageSent(sms);

            return true;
        }

        return false;
    }

    private void SendRiderStartSMS()
    {
        if (GameManager.Instance.gameMode != GameManager.GameMode.Tutorial && GameManager.Instance.gameMode != GameManager.GameMode.Credits && GameManager.Instance.selectedCharacter.firstRideSMS != null)
            SendSMSMessage(GameManager.Instance.selectedCharacter.firstRideSMS);
    }

    public List<SMSData> GetUnreadMessages()
    {
        List<SMSData> messages = new List<SMSData>();

        return messages;
    }

    public void SendNewTrickMessage()
    {
        // The completed-goal count doubles as the index of the next trick message and is
        // incremented after use: a count of 2 sends trickMessages[2] and leaves 3. Once the count
        // reaches the array length nothing more is sent.
        if (GameManager.Instance.saver.CurrentGameData.numTrickGoalsComplete < trickMessages.Length)
            SendSMSMessage(trickMessages[GameManager.Instance.saver.CurrentGameData.numTrickGoalsComplete++]);
    }
}
