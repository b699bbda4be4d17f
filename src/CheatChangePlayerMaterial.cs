/*
 * Replaces the material on the character model's skinned mesh renderers whose object name equals
 * targetName, and restores it when disabled. oldMaterials, keyed by renderer, carries each
 * original from ApplyCheat to DisableCheat; DisableCheat searches the model again by name and
 * restores only renderers that have a stored entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheatChangePlayerMaterial : MonoBehaviour, ICheatEffect
{
    public bool Applied { get; set; }

    [SerializeField]
    private Material newMaterial;
    private Dictionary<SkinnedMeshRenderer, Material> oldMaterials = new Dictionary<SkinnedMeshRenderer, Material>();
    [SerializeField]
    private string targetName;


    public void ApplyCheat()
    {
        SkinnedMeshRenderer[] renderList = GameManager.Instance.charModel.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (renderList.Length > 0)
        {
            for (int i = 0; i < renderList.Length; i++)
            {
                // Every matching renderer is changed, not just the first, so several objects
                // sharing the name all get newMaterial.
                if (renderList[i].transform.name == targetName)
                {
                    // Each renderer's own material is kept for disabling.
                    oldMaterials[renderList[i]] = renderList[i].material;
                    renderList[i].material = newMaterial;
                }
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
                if (renderList[i].transform.name == targetName)
                {
                    // A renderer found by name but never changed by ApplyCheat has no entry and is
                    // skipped.
                    if (oldMaterials.TryGetValue(renderList[i], out Material oldMaterial))
                    {
                        renderList[i].material = oldMaterial;
                    }
                }
            }
        }
    }
}
