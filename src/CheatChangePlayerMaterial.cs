using UnityEngine;

/// <summary>
/// Replaces the material on renderers whose object name equals targetName.
/// </summary>
public class CheatChangePlayerMaterial : MonoBehaviour, ICheatEffect
{
    public bool Applied { get; set; }

    [SerializeField]
    private Material newMaterial;
    private Material oldMaterial;
    [SerializeField]
    private string targetName;


    public void ApplyCheat()
    {
        SkinnedMeshRenderer[] renderList = GameManager.Instance.charModel.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (renderList.Length > 0)
        {
            for (int i = 0; i < renderList.Length; i++)
            {
                if (renderList[i].transform.name == targetName)
                {
                    // If several renderers share the name, only the last one's material is kept
                    // and all get it back on disable.
                    oldMaterial = renderList[i].material;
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
                    // Without a saved material from ApplyCheat, disabling leaves the renderers
                    // unchanged.
                    if (oldMaterial != null)
                    {
                        renderList[i].material = oldMaterial;
                    }
                }
            }
        }
    }
}
