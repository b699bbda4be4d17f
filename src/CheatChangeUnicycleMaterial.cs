/*
 * Replaces the material on each skinned mesh renderer of the character model whose object name
 * matches any entry in targetNames, and restores those originals when disabled. oldMaterials,
 * keyed by renderer, carries each original between the two calls; DisableCheat repeats the name
 * search and restores only renderers that have a stored entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheatChangeUnicycleMaterial : MonoBehaviour, ICheatEffect
{
    public bool Applied { get; set; }

    [SerializeField]
    private Material newMaterial;
    private Dictionary<SkinnedMeshRenderer, Material> oldMaterials = new Dictionary<SkinnedMeshRenderer, Material>();
    [SerializeField]
    private string[] targetNames;


    public void ApplyCheat()
    {
        SkinnedMeshRenderer[] renderList = GameManager.Instance.charModel.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (renderList.Length > 0)
        {
            for (int i = 0; i < renderList.Length; i++)
            {
                // For example, with targetNames {"Wheel", "Seat"}, a renderer named Seat fails the
                // first test and matches the second.
                for (int n = 0; n < targetNames.Length; n++)
                {
                    if (renderList[i].transform.name == targetNames[n])
                    {
                        // Each matched renderer's own material is kept for disabling.
                        oldMaterials[renderList[i]] = renderList[i].material;
                        renderList[i].material = newMaterial;
                        // A renderer that matches several names is changed and stored only once,
                        // because the name loop stops at the first match.
                        break;
                    }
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
                for (int n = 0; n < targetNames.Length; n++)
                {
                    if (renderList[i].transform.name == targetNames[n])
                    {
                        if (oldMaterials.TryGetValue(renderList[i], out Material oldMaterial))
                        {
                            renderList[i].material = oldMaterial;
                            break;
                        }
                    }
                }
            }
        }
    }
}
