/*
 * Text message asset: sender, subject, body and optional unlock attachment are set in the
 * inspector, while the hidden fields are filled in when the message is delivered.
 */
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "New Text Message", menuName = "SMS",order = 51)]
public class SMSData : ScriptableObject
{
    [SerializeField] public CharacterData sender;
    [SerializeField] public string subjectLine;
    /// <summary>
    /// Must be unique across message assets; it keys both the loaded message table and the saved
    /// inbox.
    /// </summary>
    [SerializeField] public int messageID;
    [TextArea(10, 100), SerializeField] public string message;
    [SerializeField]
    public Unlockable attachment;

    [HideInInspector]
    public bool isRead = false;
    [HideInInspector]
    public DateTime timeStamp;
    [HideInInspector]
    public string sentFrom;
}
