/*
 * Shows a short coloured message when the player bails. Each message sets the text and colour and
 * then fires the animator's "message" trigger. While enabled, the display listens for three bail
 * events from movement, and each one maps to a fixed message.
 */
using UnityEngine;
using TMPro;

public class CornerMessageDisplay : MonoBehaviour
{
    private Animator anims;

    [SerializeField] private TMP_Text messageDisplay;

    private void Awake()
    {
        anims = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        // OnDisable undoes each of these subscriptions, so a disabled display stops reacting to
        // bails.
        MovementController.onBailGreedy += TriggerGreedy;
        MovementController.onBailSideways += TriggerSideways;
        MovementController.onBailFootplant += TriggerFootplant;
    }

    private void OnDisable()
    {
        MovementController.onBailGreedy -= TriggerGreedy;
        MovementController.onBailSideways -= TriggerSideways;
        MovementController.onBailFootplant -= TriggerFootplant;
    }

    /// <summary>
    /// Colour and text are written before the trigger fires, so the animation starts with the new
    /// message already in place.
    /// </summary>
    private void ShowMessage(string newMessage, Color newColor)
    {
        messageDisplay.color = newColor;
        messageDisplay.text = newMessage;

        anims.SetTrigger("message");
    }

    //perfect bails are way out of date, not max needs
    private void TriggerPerfect()
    {
        ShowMessage("perfect!", Color.green);
    }

    private void TriggerSketchy()
    {
        ShowMessage("sketchy", Color.red);
    }

    private void TriggerGreedy()
    {
        ShowMessage("greedy!!", Color.red);
    }

    private void TriggerSideways()
    {
        ShowMessage("landed sideways!", Color.red);
    }

    private void TriggerFootplant()
    {
        ShowMessage("didn't jump!", Color.red);
    }
}
