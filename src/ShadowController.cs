/*
 * Places a shadow object under the character each frame after movement. A downward ray from the
 * capsule's mid-height looks for ground within shadowDistance on groundLayer. The shadow is tilted
 * to the hit surface's normal and lifted by groundOffsetAmount. While the player is grounded it
 * sits at this object's own position; while airborne it moves to the ray hit, or is hidden when
 * nothing is hit.
 */
using UnityEngine;

public class ShadowController : MonoBehaviour
{
    [SerializeField]
    private Transform shadow = default;
    [SerializeField]
    private LayerMask groundLayer = default;
    [SerializeField]
    private float shadowDistance = default;
    [SerializeField] float groundOffsetAmount;
    private Ray ray;
    private RaycastHit hit;
    private CapsuleCollider col;
    private Vector3 raycastOffset;
    private Vector3 groundOffset;

    // Start is called before the first frame update
    void Start()
    {
        col = GetComponent<CapsuleCollider>();

        if (col != null)
        {
            // Starts the ray at the capsule's mid-height rather than the pivot; without a capsule
            // the offset stays zero.
            raycastOffset = Vector3.up * (col.height * 0.5f);
        }

        groundOffset = Vector3.up * groundOffsetAmount;
    }

    private void LateUpdate()
    {
        
        ray = new Ray(transform.position + raycastOffset, Vector3.down);
        Physics.Raycast(ray, out hit, shadowDistance, groundLayer);

        if (GameManager.Instance.mc.grounded)
        {
            shadow.position = transform.position + groundOffset;
            shadow.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal) * transform.rotation;
        }
        else
        {
            if (hit.collider != null)
            {
                if (!shadow.gameObject.activeInHierarchy)
                {
                    shadow.gameObject.SetActive(true);
                }
                shadow.position = hit.point + groundOffset;
                shadow.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal) * transform.rotation;
            }
            else if (shadow.gameObject.activeInHierarchy)
            {
                shadow.gameObject.SetActive(false);
            }
        }
    }
}
