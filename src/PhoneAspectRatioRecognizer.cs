using UnityEngine;

/// <summary>
/// Script used to allow a camera's render texture to adapt to different aspect ratios at runtime.
/// </summary>
public class PhoneAspectRatioRecognizer : MonoBehaviour 
{
    private Camera cam;
    [SerializeField]
    private RenderTexture renderTexture;
    private Vector2 resolution;
    private float aspectRatio;

    /// <summary>
    /// Sets reference defaults and gets the initial screen resolution to calculate with.
    /// </summary>
    void Awake ()
    {
        aspectRatio = GetAspectRatio();
        cam = GetComponent<Camera>();
    }

    /// <summary>
    /// Used to check if in Editor the aspect was changed to refresh in realtime.
    /// </summary>
    void Update()
    {
        // resolution starts at zero, so the first Update always refreshes the texture.
        if(resolution.x != Screen.width || resolution.y != Screen.height)
        {
            RefreshAspect();
        }
    }

    /// <summary>
    /// Used to fix the camera's render of the level to fix it's aspect ratio.
    /// </summary>
    public void RefreshAspect()
    {
        resolution.x = Screen.width;
        resolution.y = Screen.height;
        aspectRatio = GetAspectRatio();
        // The texture is released before resizing because a created render texture's size cannot
        // be changed.
        cam.targetTexture.Release();
        cam.targetTexture.width = (int)resolution.x;
        cam.targetTexture.height = (int)resolution.y;

        //turn the camera off and back on again to refresh the render texture
        cam.enabled = false;
        cam.enabled = true;
    }

    private float GetAspectRatio()
    {
        // Casting both values to float avoids integer division; 1920 by 1080 gives about 1.78 and
        // not 1.
        return (float)Screen.width / (float)Screen.height;
    }
}
