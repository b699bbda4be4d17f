using UnityEngine;

/// <summary>
/// Renders the camera image through a material.
/// </summary>
public class PostProcess : MonoBehaviour
{
    public Material mat;

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, mat);
    }
}
