/*
 * Turns this object about its Z axis every frame by lowering its Z angle by spinSpeed degrees per
 * second.
 */
using UnityEngine;
using TMPro;

public class SpinUI : MonoBehaviour
{
    [SerializeField] private float spinSpeed;

    private void Update()
    {
        float z = transform.rotation.eulerAngles.z;

        Vector3 euler = new Vector3(0, 0, z - Time.deltaTime * spinSpeed);

        transform.rotation = Quaternion.Euler(euler);
    }
}
