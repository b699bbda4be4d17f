/*
 * Drives a third-person chase camera. A rig transform sits camHeight above the view target, and
 * the scene's 3D camera is placed distance behind the rig along the camera's own forward. Update
 * is empty, so UpdateCamera must be called each frame from outside. Each pass reads the look stick
 * and the toggles, turns followDirection, and smooth-damps yaw toward the rig and pitch toward an
 * air or ground angle. It then repositions the camera and pulls it in front of Ground-layer
 * geometry.
 */
using UnityEngine;

[RequireComponent(typeof(VirtualController))]
public class CameraController : MonoBehaviour
{
    // references to necessary components
    private VirtualController vc;
    private MovementController mc;
    public Camera cam;
    public Transform cameraRig;
    private Transform camTransform;
    public Transform viewTarget;
    private LayerMask groundLayer;

    public bool follow = true;
    public bool correctObstructions = true;
    public float wallBufferDistance = 0.1f;

    // variables controlling camera behaviors
    public float camHeight = 1.3f;
    public float minimumCamHeight = 0.01f;
    public float maximumCamHeight = 180f;
    public float jumpSmoothTime = 3.0f;              // slow down camera's motion off ground
    public float landSmoothTime = 0.1f;             // reset speed to default when we land
    /// <summary>
    /// With the default presets of 3 and 0.1, the starting value of 0.5 matches neither. The first
    /// Follow call therefore always sets a pitch target.
    /// </summary>
    private float smoothTimeX = 0.5f;
    public float smoothTimeY = 0.5f;
    public bool camLock; //if cam is locked in place
    public bool reverseCam; //reverse camera
    public float distance = 3.25f;
    public float verticalLookRange = 20.0f;
    private float cinematicAngleX = 0f;

    private float verticalAngle;
    private float smoothVelocityX = 0.0f;
    private float smoothVelocityY = 0.0f;
    private Vector3 targetRotation;
    [SerializeField]
    private float airXRotation;
    [SerializeField]
    private float groundXRotation;
    /// <summary>
    /// Follow ignores this vector's length apart from a zero check, and only its horizontal part
    /// sets the rig's heading.
    /// </summary>
    public Vector3 followDirection;


    void Start()
    {
        Init();
    }
    /// <summary>
    /// Creates a rig if none is assigned. The camera is taken from ScreenManager, replacing
    /// whatever cam held.
    /// </summary>
    private void Init()
    {
        if (cameraRig == null)
        {
            cameraRig = (new GameObject("Camera Rig")).AddComponent<CameraRig>().transform;
        }

        groundLayer = LayerMask.GetMask("Ground");

        cameraRig.position = viewTarget.position + new Vector3(0, camHeight, 0);

        camTransform = ScreenManager.Instance.cam3D.transform;
        cam = camTransform.GetComponent<Camera>();
        camTransform.position = cameraRig.position + distance * -camTransform.forward;
        // targetRotation starts from the camera's current angles, and only its x is later replaced
        // by the air or ground pitch.
        targetRotation = camTransform.rotation.eulerAngles;

        vc = GetComponent<VirtualController>();
        mc = GetComponent<MovementController>();
    }

    void Update()
    {

    }

    /// <summary>
    /// camTransform stays null until Init runs. A call before Start initializes and skips that
    /// frame's movement.
    /// </summary>
    public void UpdateCamera()
    {
        if (camTransform == null)
        {
            Init();
            return;
        }

        DoCamera();
    }

    private void DoCamera()
    {

        // The cam button toggles lock. While locked, the stick is ignored and the last
        // cinematicAngleX keeps being applied.
        if (vc.cam.wasPressed)
        {
            camLock = !camLock;
        }
        if((GameManager.Instance.version.debug) && vc.reverse.wasPressed)
        {
            reverseCam = !reverseCam;
        }

        if (!camLock)
        {
            if (Mathf.Abs(vc.look.x) > 0.1f)
            {
                // A 0.1 dead zone applies, and a full deflection of 1 gives 110 degrees.
                cinematicAngleX = vc.look.x * 110;
            }
            else
            {
                cinematicAngleX = 0;
            }

            if (Mathf.Abs(vc.look.y) > 0.1f)
            {
                verticalAngle = vc.look.y * verticalLookRange;
            }
            else
            {
                verticalAngle = 0;
            }
        }
        
        if(cinematicAngleX != 0f){
            // This rotates the stored followDirection itself, so within this class the turn
            // compounds on every call while the angle is nonzero. For example, a stick value of
            // 0.5 adds 55 degrees per call.
            followDirection = Quaternion.AngleAxis(cinematicAngleX, Vector3.up) * followDirection;
        }

        if(follow){
            if(reverseCam){
                Follow(-followDirection);
            }
            else{
                Follow(followDirection);
            }
        }

        // The rig is placed after Follow has rotated the camera, and the camera is then set back
        // along its freshly damped forward.
        cameraRig.position = viewTarget.position + new Vector3(0, camHeight, 0);
        camTransform.position = cameraRig.position + distance * -camTransform.forward;
        
        // keep track of whether we are correcting camera
        if (correctObstructions)
        {
            // This runs after placement so the raycast tests the final camera position.
            CorrectForObstructions(cameraRig);
        }
    }

    public void Follow(Vector3 direction)
    {

        // matching rotation happens immediately
        if (Mathf.Abs(direction.magnitude) > 0)
        {
            Vector3 rot = Vector3.Normalize(new Vector3(direction.x, 0, direction.z));
            if (rot.magnitude != 0)
            {
                cameraRig.rotation = Quaternion.LookRotation(rot);
            }
        }
        else
        {
            cameraRig.rotation = viewTarget.rotation;
        }

        //change smoothing time while falling
        if ((mc.movState == MovementController.MoveStates.Airborne && mc.velocity.y < 0)
            || (mc.movState == MovementController.MoveStates.Bailing && !mc.grounded && mc.velocity.y < 0))
        {

            if (smoothTimeX != jumpSmoothTime)
            {
                targetRotation.x = airXRotation;
                smoothTimeX = jumpSmoothTime;
            }
        }
        else if (smoothTimeX != landSmoothTime)
        {
            targetRotation.x = groundXRotation;
                smoothTimeX = landSmoothTime;
        }

        // y and x rotation both subject to smoothdamping

        float yRot = Mathf.SmoothDampAngle(camTransform.rotation.eulerAngles.y, cameraRig.rotation.eulerAngles.y,
                                       ref smoothVelocityY, smoothTimeY);

        // SmoothDampAngle takes the short way around, so easing from 350 to 10 degrees moves 20
        // degrees rather than 340.
        float xRot = Mathf.SmoothDampAngle(camTransform.rotation.eulerAngles.x, targetRotation.x,
                                                   ref smoothVelocityX, smoothTimeX);

        // ClampAngle only wraps values beyond ±360, then clamps with groundXRotation as the
        // minimum and airXRotation as the maximum. For example, with 10 and 30, an eased 35
        // becomes 30.
        xRot = ClampAngle(xRot, groundXRotation, airXRotation);

        camTransform.rotation = Quaternion.Euler(xRot, yRot, 0);

    }

    private void CorrectForObstructions(Transform target)
    {
        RaycastHit hit;

        // Casts from the rig toward the camera, up to distance, against the Ground layer only. On
        // a hit the camera moves to the hit point, pushed wallBufferDistance out along the surface
        // normal.
        if(Physics.Raycast(target.position, camTransform.position - target.position, out hit, distance, groundLayer)){
            Vector3 finalVector = hit.point + (hit.normal * wallBufferDistance);
            
            camTransform.position = finalVector;
        }

    }


    private float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360f)
        {
            angle += 360f;
        }
        if (angle > 360f)
        {
            angle -= 360f;
        }
        return Mathf.Clamp(angle, min, max);
    }


}
