/*
 * While this screen updates, it pins the shared 3D camera to cameraRig's pose every frame. On
 * hide, it puts the camera back where it was when Start ran.
 */
using UnityEngine;

public class MenuBGScreen : UIScreen {
    [SerializeField]
    private Transform cameraRig;

    Transform camTransform;

    Vector3 origPos;
    Quaternion origRot;

    private void Start() {
        camTransform = ScreenManager.Instance.cam3D.transform;

        // The pose is recorded once in Start, so every OnHide returns the camera to that first
        // pose, not to where it was when the screen was shown.
        origPos = camTransform.position;
        origRot = camTransform.rotation;
    }

    protected override void Update() {
        if (camTransform == null) {
            return;
        }
        camTransform.position = cameraRig.position;
        camTransform.rotation = cameraRig.rotation;
    }

    public override void OnHide() {
        base.OnHide();
        if (camTransform == null) {
            return;
        }
        camTransform.position = origPos;
        camTransform.rotation = origRot;
    }
}
