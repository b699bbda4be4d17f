using UnityEngine;

/// <summary>
/// Forces a uniform scale every LateUpdate so it overrides whatever animation set that frame.
/// </summary>
public class ChangeSizeInLateUpdate : MonoBehaviour
{
    public float size;

    private Vector3 sizeVector;

    // Start is called before the first frame update
    private void Start()
    {
        // Read once at Start, so changing size afterwards has no effect.
        sizeVector = new Vector3(size, size, size);
    }

    // LateUpdate is called once per frame
    private void LateUpdate()
    {
        if (transform.localScale != sizeVector)
        {
            transform.localScale = sizeVector;
        }
    }
}
