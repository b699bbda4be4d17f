using UnityEngine;

/// <summary>
/// Gives every skinned renderer on the character model the same new material.
/// </summary>
public class CheatChangeEveryPlayerMaterial : MonoBehaviour, ICheatEffect
{
    public bool Applied { get; set; }

    [SerializeField]
    private Material newMaterial;
    private Material oldMaterial;


    public void ApplyCheat()
    {
        SkinnedMeshRenderer[] renderList = GameManager.Instance.charModel.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (renderList.Length > 0)
        {
            for (int i = 0; i < renderList.Length; i++)
            {
                // Only the last renderer's material is kept, so disabling puts that one material
                // on every renderer.
                oldMaterial = renderList[i].material;
                renderList[i].material = newMaterial;
            }
        }
    }

    public void DisableCheat()
    {
        SkinnedMeshRenderer[] renderList = GameManager.Instance.charModel.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (renderList.Length > 0)
        {
            for (int i = 0; i < renderList.Length; i++)
            {
                // With no saved material, disabling leaves the new material in place.
                if (oldMaterial != null)
                {
                    renderList[i].material = oldMaterial;
                }
            }
        }
    }
}
