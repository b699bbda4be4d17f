/*
 * Holding the right or left arrow raises or lowers the mesh's first blend shape weight at 50 units
 * per second; right takes precedence when both are held.
 */
using UnityEngine;

public class ShapeKeyController : MonoBehaviour
{
    [SerializeField]
    private SkinnedMeshRenderer mesh = default;

    void Update()
    {
        if (Input.GetKey(KeyCode.RightArrow))
        {
            mesh.SetBlendShapeWeight(0, mesh.GetBlendShapeWeight(0) + 50f * Time.deltaTime);
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            mesh.SetBlendShapeWeight(0, mesh.GetBlendShapeWeight(0) - 50f * Time.deltaTime);
        }
    }
}
