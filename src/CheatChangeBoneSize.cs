/*
 * Makes one named bone of the character model keep a fixed uniform scale. ApplyCheat adds a
 * ChangeSizeInLateUpdate helper to the first transform whose name matches boneName, and
 * DisableCheat removes that helper again; the helper, not this class, enforces the scale.
 */
using UnityEngine;

public class CheatChangeBoneSize : MonoBehaviour, ICheatEffect
{
    public bool Applied { get; set; }

    [SerializeField]
    private float boneSize;
    [SerializeField]
    private string boneName;

    private ChangeSizeInLateUpdate cheatSizer;

    public void ApplyCheat()
    {
        Transform[] transformList = GameManager.Instance.charModel.GetComponentsInChildren<Transform>();
        if (transformList.Length > 0)
        {
            for (int i = 0; i < transformList.Length; i++)
            {
                if (transformList[i].name == boneName)
                {
                    // The helper re-sets the scale in its LateUpdate every frame, and this
                    // reference is what DisableCheat later destroys.
                    cheatSizer = transformList[i].gameObject.AddComponent<ChangeSizeInLateUpdate>();
                    cheatSizer.size = boneSize;
                    break;
                }
            }
        }
    }

    public void DisableCheat()
    {
        // Nothing to undo if ApplyCheat found no bone; restores scale to 1, not to the bone's
        // earlier scale.
        if (cheatSizer != null)
        {
            cheatSizer.transform.localScale = new Vector3(1f, 1f, 1f);
            Destroy(cheatSizer);
        }
    }
}
