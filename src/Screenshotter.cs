/*
 * Saves a numbered PNG whenever either screenshot button is pressed. The number goes up after each
 * capture and restarts at 0 each run.
 */
using UnityEngine;

public class Screenshotter : MonoBehaviour
{
    string directoryName = "Screenshots";
    int shotNum = 0;

    void Update()
    {
        if (GameManager.Instance.player.GetButtonDown("Screenshot") || GameManager.Instance.player.GetButtonDown("UIScreenshot"))
        {
            UnityEngine.Debug.Log("Capturing Screenshot number " + (shotNum) + " to " + Application.persistentDataPath);
            ScreenCapture.CaptureScreenshot("sux-screen-" + shotNum++ + ".png");
        }
    }
}
