using UnityEngine;

/// <summary>
/// Replaces the material on any renderer whose name is in targetNames.
/// </summary>
public class CheatChangeUnicycleMaterial : MonoBehaviour, ICheatEffect
{
    public bool Applied { get; set; }

    [SerializeField]
    private Material newMaterial;
    private Material oldMaterial;
    [SerializeField]
    private string[] targetNames;


    public void ApplyCheat()
    {
        SkinnedMeshRenderer[] renderList = GameManager.Instance.charModel.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (renderList.Length > 0)
        {
            for (int i = 0; i < renderList.Length; i++)
            {
                // The break stops checking names for this renderer once one matches, so it is
                // changed only once.
                for (int n = 0; n < targetNames.Length; n++)
                {
                    if (renderList[i].transform.name == targetNames[n])
                    {
                        // One field holds the material for every matched renderer; after disabling
                        // they all share the last one saved.
                        oldMaterial = renderList[i].material;
                        renderList[i].material = newMaterial;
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
                        if (oldMaterial != null)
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
