/*
 * Picks a render texture matching the screen aspect ratio for this camera in Awake. It then
 * watches for resolution changes and reports the new ratio to the graphics settings, without
 * changing the camera target again.
 */
using UnityEngine;
using UnityEngine.UI;

public class AspectRatioRecognizer : MonoBehaviour
{
    Camera cam;

    [SerializeField]
    RenderTexture aspect32;
    [SerializeField]
    RenderTexture aspect43;
    [SerializeField]
    RenderTexture aspect169;
    [SerializeField]
    RenderTexture aspect1610;
    [SerializeField]
    RawImage display;

    /// <summary>
    /// Starts at zero, so the first Update finds a mismatch and calls RefreshAspect.
    /// </summary>
    Vector2 resolution;
    float aspectRatio;

    private void Awake()
    {
        aspectRatio = GetAspectRatio();
        cam = GetComponent<Camera>();
        cam.targetTexture = GetTextureForAspect();
    }

    void Update()
    {
        if(resolution.x != Screen.width || resolution.y != Screen.height)
        {
            RefreshAspect();
        }
    }

    public void RefreshAspect()
    {
        resolution.x = Screen.width;
        resolution.y = Screen.height;
        aspectRatio = GetAspectRatio();
        GameManager.Instance.graphics.SetAspectRatio(aspectRatio);
    }

    float GetAspectRatio()
    {
        return (float)Screen.width / (float)Screen.height;
    }

    RenderTexture GetTextureForAspect()
    {
        aspectRatio = GetAspectRatio();

        // Thresholds are checked from widest down: 1920x1080 gives 1.78 and picks the 16:9
        // texture, 1680x1050 gives 1.6 and picks 16:10, and anything under 1.5 falls through to
        // 4:3.
        if (aspectRatio >= 1.7)
        {
            return aspect169;
        }
        if (aspectRatio >= 1.6)
        {
            return aspect1610;
        }
        if (aspectRatio >= 1.5)
        {
            return aspect32;
        }
        return aspect43;
    }
}
