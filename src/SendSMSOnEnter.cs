using UnityEngine;

public class SendSMSOnEnter : MonoBehaviour
{
    [SerializeField] private bool openSMSMenu;
    [SerializeField] private SMSData messageToSend;

    private void OnTriggerEnter(Collider other)
    {
        // Only a collider carrying a MovementController counts. The message is sent on every
        // entry, but the inbox opens only the first time.
        if(other.GetComponent<MovementController>())
        {
            GameManager.Instance.sms.SendSMSMessage(messageToSend);
            if(openSMSMenu)
            {
                GameManager.Instance.PauseGame(false);
                ScreenManager.Instance.Push<PhoneSMSInboxScreen>().OpenSpecificSMS(messageToSend);
                openSMSMenu = false; // i think this is naughty otherwise this will call e'ry time u walk in n out
            }
        }
    }
}
