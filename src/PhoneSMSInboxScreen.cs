/*
 * Phone inbox screen that rebuilds its list whenever it is pushed or returned to. It destroys the
 * old rows, reads every saved SMS from the current game data, sorts them newest first and spawns
 * one SMSInboxItem per message. Each row is registered with the scrollable menu controller. It
 * also counts unread messages for the header label. The resulting inboxItems order is what
 * OpenNewestSMS and OpenSpecificSMS rely on, and cancel pops the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PhoneSMSInboxScreen : PhoneUIScreen {

    [SerializeField]
    GameObject messagePrefab;

    [SerializeField]
    Transform messagesContent;

    /// <summary>
    /// After Initialize this holds the rows in newest-first order, so index 0 is the newest
    /// message.
    /// </summary>
    private List<SMSInboxItem> inboxItems;

    [SerializeField]
    ScrollableMenuController menuController;

    private bool initialized = false;

    [SerializeField]
    TMP_Text newMessagesLabel;

    private int numNewMessages = 0;

    protected override void OnEnable() {
        base.OnEnable();
    }

    public override void OnPush() {
        base.OnPush();
        Initialize();
    }

    /// <summary>
    /// Rebuilding on return lets read flags set while viewing a message show up in the unread
    /// count.
    /// </summary>
    public override void OnReturn(UIScreen fromScreen) {
        base.OnReturn(fromScreen);
        Initialize();
    }

    protected override void Update() {
        base.Update();
        if (GameManager.Instance.player.GetButtonDown("UICancel")) {
            ScreenManager.Instance.Pop<PhoneSMSInboxScreen>();
        }
    }

    public void Initialize() {
        numNewMessages = 0;
        // Destroys the rows under the content transform, then also the tracked items, and empties
        // the menu controller list, so no stale row or index survives a rebuild.
        foreach (Transform oldItem in messagesContent) {
            Destroy(oldItem.gameObject);
        }
        if (inboxItems == null) {
            inboxItems = new List<SMSInboxItem>();
        } else if (inboxItems != null && inboxItems.Count > 0) {
            foreach (SMSInboxItem item in inboxItems) {
                if (item.gameObject != null) {
                    Destroy(item.gameObject);
                }
            }
            inboxItems.Clear();
        }
        menuController.menuItems.Clear();
        List<SMSSaveData> loadedSMS = new List<SMSSaveData>(GameManager.Instance.saver.CurrentGameData.smsInbox.Values);
        if (loadedSMS.Count > 0) {
            // Compares b to a to sort descending: a message stamped 11:00 comes before one stamped
            // 10:00.
            loadedSMS.Sort((SMSSaveData a, SMSSaveData b) => DateTime.Compare(b.TimeStamp, a.TimeStamp));
            int index = 0;
            // index counts every message, even one without a ScrollableMenuItem, so thisIndex
            // matches the row's position in inboxItems.
            foreach (SMSSaveData smsSave in loadedSMS) {
                SMSInboxItem newItem = Instantiate(messagePrefab, messagesContent).GetComponent<SMSInboxItem>();
                newItem.Initialize(smsSave);
                inboxItems.Add(newItem);
                if (!smsSave.IsRead) {
                    numNewMessages++;
                }
                ScrollableMenuItem smItem = newItem.GetComponent<ScrollableMenuItem>();
                if (smItem != null) {
                    smItem.scrollableController = menuController;
                    smItem.thisIndex = index;
                    menuController.menuItems.Add(smItem);
                }
                index++;
            }
        }

        // Header text by unread count: 0 gives "NO NEW MESSAGES", 1 gives "1 NEW MESSAGE", 3 gives
        // "3 NEW MESSAGES".
        switch (numNewMessages) {
            case 0:
                newMessagesLabel.text = "NO NEW MESSAGES";
                break;
            case 1:
                newMessagesLabel.text = "1 NEW MESSAGE";
                break;
            default:
                newMessagesLabel.text = numNewMessages + " NEW MESSAGES";
                break;
        }

        initialized = true;
    }
    /// <summary>
    /// Opens the first row, which the descending sort makes the newest; does nothing on an empty
    /// inbox.
    /// </summary>
    public void OpenNewestSMS() {
        if (inboxItems.Count > 0) {
            inboxItems[0].SelectSMSMessage();
        }
    }

    /// <summary>
    /// Opens only the first row whose thisSMS equals smsToOpen under ==; with no match nothing
    /// happens.
    /// </summary>
    public void OpenSpecificSMS(SMSData smsToOpen) {
        for (int i = 0; i < inboxItems.Count; i++) {
            if (inboxItems[i].thisSMS == smsToOpen) {
                inboxItems[i].SelectSMSMessage();
                break;
            }
        }
    }
}
