using UnityEngine;

public class OffsetBoneInLateUpdate : MonoBehaviour
{
    public Vector3 offset;

    // LateUpdate is called once per frame
    private void LateUpdate()
    {
        // Adds the offset after animation each frame; it holds only because animation sets the
        // bone again each frame.
        transform.position = transform.position + offset;
    }
}
