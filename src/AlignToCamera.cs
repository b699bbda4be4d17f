/*
 * Each frame, points this object along the direction from the player camera to itself, finding the
 * camera controller lazily once a player object exists.
 */
using UnityEngine;

public class AlignToCamera : MonoBehaviour
{
    CameraController cc;
    void Update()
    {
        if(cc == null)
        {
            if(GameManager.Instance.playerGO!=null)
            {
                cc = GameManager.Instance.playerGO.GetComponent<CameraController>();
            }
            return;
        }
        transform.rotation = Quaternion.LookRotation(transform.position - cc.cam.transform.position);
    }
}
