/*
 * Scales the player camera's height and distance by newSize while the cheat is on, and puts the
 * saved values back when it is off, calling UpdateCamera after each change. Both calls go through
 * the CameraController on GameManager's player object and do nothing if either is missing.
 */
using UnityEngine;

public class CheatChangeCameraSize : MonoBehaviour, ICheatEffect
{
    public bool Applied { get; set; }

    [SerializeField]
    private float newSize;
    private float oldHeight;
    private float oldDistance;

    private ChangeSizeInLateUpdate cheatSizer;

    public void ApplyCheat()
    {
        if (GameManager.Instance.playerGO != null)
        {
            CameraController camController = GameManager.Instance.playerGO.GetComponent<CameraController>();
            if (camController != null)
            {
                // The originals are saved before scaling, e.g. height 2 with newSize 1.5 becomes
                // 3, and DisableCheat restores 2.
                oldHeight = camController.camHeight;
                camController.camHeight *= newSize;
                oldDistance = camController.distance;
                camController.distance *= newSize;
                camController.UpdateCamera();
            }
        }
    }

    public void DisableCheat()
    {
        if (GameManager.Instance.playerGO != null)
        {
            CameraController camController = GameManager.Instance.playerGO?.GetComponent<CameraController>();
            if (camController != null)
            {
                camController.camHeight = oldHeight;
                camController.distance = oldDistance;
                camController.UpdateCamera();
            }
        }
    }
}
