using UnityEngine;

/// <summary>
/// Update is empty, so this component changes nothing at runtime.
/// </summary>
public class AffineToggle : MonoBehaviour
{
    bool isAffine = true;
    // Update is called once per frame
    void Update()
    {
    }
}
