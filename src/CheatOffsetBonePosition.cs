/*
 * Moves one named bone of the character model by offset in every LateUpdate while the cheat is on.
 * It does this by adding an OffsetBoneInLateUpdate helper to the first transform named boneName,
 * and disabling destroys that helper.
 */
using UnityEngine;

public class CheatOffsetBonePosition : MonoBehaviour, ICheatEffect
{
    public bool Applied { get; set; }

    [SerializeField]
    private Vector3 bonePosOffset;
    [SerializeField]
    private string boneName;

    private OffsetBoneInLateUpdate createdHelper;

    public void ApplyCheat()
    {
        // Any earlier helper is removed first, so applying again does not stack two offsets on the
        // bone.
        if (createdHelper != null)
        {
            Destroy(createdHelper);
        }

        Transform[] transformList = GameManager.Instance.charModel.GetComponentsInChildren<Transform>();
        if (transformList.Length > 0)
        {
            for (int i = 0; i < transformList.Length; i++)
            {
                if (transformList[i].name == boneName)
                {
                    createdHelper = transformList[i].gameObject.AddComponent<OffsetBoneInLateUpdate>();
                    createdHelper.offset = bonePosOffset;
                    break;
                }
            }
        }
    }

    public void DisableCheat()
    {
        if (createdHelper != null)
        {
            Destroy(createdHelper);
        }
    }
}
