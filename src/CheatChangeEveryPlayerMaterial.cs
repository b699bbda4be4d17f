/*
 * Puts newMaterial on every skinned mesh renderer of the character model and later gives each one
 * back its own material. The oldMaterials map, keyed by renderer, links the two calls:
 * DisableCheat restores only renderers it finds there, so a renderer that appeared after
 * ApplyCheat keeps whatever it has.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheatChangeEveryPlayerMaterial : MonoBehaviour, ICheatEffect
{
    public bool Applied { get; set; }

    [SerializeField]
    private Material newMaterial;
    /// <summary>
    /// Keyed by renderer; each ApplyCheat overwrites the entries with the materials current at that
    /// call.
    /// </summary>
    private Dictionary<SkinnedMeshRenderer, Material> oldMaterials = new Dictionary<SkinnedMeshRenderer, Material>();


    public void ApplyCheat()
    {
        SkinnedMeshRenderer[] renderList = GameManager.Instance.charModel.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (renderList.Length > 0)
        {
            for (int i = 0; i < renderList.Length; i++)
            {
                // Each renderer's own material is kept for disabling.
                oldMaterials[renderList[i]] = renderList[i].material;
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
                if (oldMaterials.TryGetValue(renderList[i], out Material oldMaterial))
                {
                    renderList[i].material = oldMaterial;
                }
            }
        }
    }
}
