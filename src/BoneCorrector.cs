/*
 * When ApplyCheat is called, one named bone under the GameManager's character model is shifted by
 * a fixed world-space offset.
 */
using UnityEngine;

public class BoneCorrector : MonoBehaviour
{
    [SerializeField] private Vector3 bonePosOffset = new Vector3();

    [SerializeField] private string boneName;

    private OffsetBoneInLateUpdate createdHelper;

    public void ApplyCheat()
    {
        
        if(createdHelper != null){
            Destroy(createdHelper);
        }

        Transform[] allbones = GameManager.Instance.charModel.GetComponentsInChildren<Transform>();

        if(allbones.Length == 0){
            return;
        }

        // Only the first transform whose name equals boneName is moved. The offset is added to its
        // current position, so each call moves it again by the same amount.
        foreach(Transform t in allbones){
            if(t.name == boneName){
                t.position += bonePosOffset;
                return;
            }
        }

    }
}
