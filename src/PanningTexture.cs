using UnityEngine;

/// <summary>
/// Scrolls the renderer's material texture offset at a constant rate per second.
/// </summary>
public class PanningTexture : MonoBehaviour 
{
    [SerializeField]
    private float panRateX, panRateY;

    [SerializeField]
    private Vector2 uvAnimationRate;

    string textureName = "_MainTex";
    Vector2 uvOffset = Vector2.zero;

    // These things OG used for multiple materials, I'm only going to use one material, 
    // having to pan 1 texture on both the top and bottom
    int materialIndex;
    Renderer rend;

    // Unity's Startup code
    private void Start()
    {
        // Set the speed of panning
        uvAnimationRate = new Vector2( panRateX, panRateY );

        // Get a reference to our renderer component.
        rend = GetComponent<Renderer>();
    }
    
    // Unity's LateUpdate Code
    void LateUpdate()
    {
        // While paused the offset stops advancing, so panning resumes from the same spot.
        if (GameManager.Instance.gameState == GameManager.GameState.Paused)
        {
            return;
        }
        
        // Update the position of the Texture(Since I only have 1 textured mat I will only need to change "0")
        uvOffset += (uvAnimationRate * Time.deltaTime);
        // The offset keeps accumulating while the renderer is hidden, so the texture is not frozen
        // when it reappears.
        if (rend.enabled)
        {
            // Reading materials gives this renderer its own material instances, so other objects
            // sharing the asset do not pan.
            rend.materials[materialIndex].SetTextureOffset (textureName, uvOffset);
            
        }
    }
}
