/*
 * Moves a player character through a state machine built from coroutines. ChangeMoveState records
 * the previous state and starts one coroutine per state, and each coroutine loops only while
 * movState still equals its own state, so a state switch ends the old loop at its next check. Most
 * states call DoAnyState every frame, which runs CollideAndMove (speed, gravity, jump charge,
 * wall, side and ceiling raycasts, buffered jumps) and then cc.UpdateCamera. Grinding and rail
 * riding skip CollideAndMove and move the rider along a linked chain of GrindNode positions
 * themselves, stepping to the prev or next node when a segment ends. Fields such as speed,
 * velocity, backwards, dismount, jumpBuffer and the balance values carry state from one state to
 * the next, while animator parameters, PlayerSFX calls, vibration and static events report each
 * change.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Initialize fetches an Animator and AnimController from child objects, and a ComboController,
/// PlayerSFX, CameraController, TrickController, VirtualController and CapsuleCollider from this
/// object, so all of them must exist before Start runs.
/// </summary>
public class MovementController : MonoBehaviour {
    public LayerMask groundLayer;
    /// <summary>
    /// Holds the speed from the most recent wall hit. The grinding and rail riding states take its
    /// absolute value when it is larger than the current speed, so a rail reached just after a wall
    /// hit keeps the earlier speed. Entering Riding or Coasting sets it back to 0.
    /// </summary>
    private float preCollisionSpeed = 0f;

    /// <summary>
    /// When false, CollideAndMove skips acceleration and slope force, though friction still
    /// applies. Grinding, rail riding, bailing and footplanting turn it off, and their exit paths
    /// turn it back on.
    /// </summary>
    public bool movementEnabled = true;
    public bool gravityEnabled = true;
    /// <summary>
    /// When false, CollideAndMove neither snaps to the ground nor reacts to a head-on wall hit. It
    /// switches back on automatically once a sphere one collider radius above the feet overlaps
    /// nothing on groundLayer.
    /// </summary>
    public bool collisionEnabled = true;
    /// <summary>
    /// Jumping layer weight read in Initialize. CoastStateExit writes it back after coasting has
    /// set that layer to 0.
    /// </summary>
    public float jumpWeight;

    /// <summary>
    /// Cast to int and written to the animator's "bail-direction" parameter, so the declared order
    /// (0 to 3) must match what the animator expects.
    /// </summary>
    private enum BailDirections {
        Forward,
        Backward,
        Left,
        Right,
    }

    private enum AirStates {
        Tricking,
        NULL_STATE,
    }
    /// <summary>
    /// Every value except NULL_STATE has its own coroutine in ChangeMoveState. NULL_STATE starts
    /// nothing and serves as the starting value of prevMovState.
    /// </summary>
    public enum MoveStates {
        Standing,
        Idling,
        Riding,
        Coasting,
        Grinding,
        Airborne,
        Bailing,
        Recovering,
        Grabbing,
        Flatting,
        Footplanting,
        Walltapping,
        RailRiding,
        NULL_STATE,
    }

    /// <summary>
    /// Read by TryGrinding, TryRailRide, the grinding mount, the bail sound and the airborne
    /// fastplant rule. Each of these needs to know which state came before the current one.
    /// </summary>
    private MoveStates prevMovState = MoveStates.NULL_STATE;

    private float animTurn;
    private     float moveDeadZone = 0.1f;

    /// <summary>
    /// Set in Initialize from the selected character's stats. For example, a speed stat of 5 gives
    /// 5/10*1.5 = 0.75 added to the speed cap, and a twist stat of 3 gives 30 added to spinSpeed.
    /// </summary>
    private float speedStatModifier;
    private float jumpStatModifier;
    private float grindStatModifier;
    private float coastStatModifier;
    private float twistSpeedModifier;

    private float dismountColAdjustTime = 0.2f;

    /// <summary>
    /// Used only while GameManager.Instance.special.OnFire is true. The speed and jump values are
    /// added, the grind and coast values are subtracted from the balance gravity, and the twist
    /// value multiplies the spin rate (1 when not on fire).
    /// </summary>
    private float speedFireModifier = 0.45f;
    private float jumpFireModifier = 0.4f;
    private float grindFireModifier = 0.3f;
    private float coastFireModifier = 0.3f;
    private float twistFireModifier = 1.1f;

    public float friction = 3f;
    public float accel = 5f;
    public float turnSpeed = 130f;
    public float baseSpeed = 6f;
    public float sprintSpeed = 7.5f;
    public float jumpSpeed = 4.5f;
    public float turnAnimSmoothing = 0.2f;
    public float gravity = 9.8f;
    private bool canJump = true;
    private bool didWallReflection = false;
    public float spinSpeed = 400f;
    public float termVeloc = 5.3f;
    /// <summary>
    /// Landing vibration strength is the accumulated fall distance divided by this value, clamped
    /// to 0.2..1.
    /// </summary>
    private float maxFallHeight = 5f;

    public LayerMask grindLayer;
    public float grindRadius = 1f;
    public float railBoost = 1f;
    public float grindNudgeIntensity;
    private Vector3 grindNudge;
    /// <summary>
    /// Local offsets that TransformVector turns into world space relative to the rider.
    /// StartGrinding picks one from grindSide, swapping left and right when riding backwards.
    /// </summary>
    public Vector3 grindOffsetRight = new Vector3(0.15f, -0.25f, 0f);
    public Vector3 grindOffsetLeft = new Vector3(-0.15f, -0.25f, 0f);
    /// <summary>
    /// Set by JumpFromGrind or JumpFromRailRide. The next buffered jump in CollideAndMove adds
    /// grindNudge to the velocity and clears it.
    /// </summary>
    public bool grindNudgeBuffer { get; private set; } = false;
    private GrindNode grindingFrom;
    private GrindNode grindingTo;

    public ParticleSystem grindSparks = null;
    public ParticleSystem wallImpactFX = null;
    public ParticleSystem bailBlood = null;
    public ParticleSystem bushFX = null;
    private bool grindingBackward = false;
    /// <summary>
    /// During a grind, holds the distance travelled from grindingFrom along grindDirection, made
    /// non-negative. When it exceeds segmentLength the rider moves on to the next pair of nodes.
    /// ClosestSegmentPoint also writes both fields when a grind starts.
    /// </summary>
    private float segmentProgress;
    private float segmentLength;
    public Vector3 grindDirection { get; private set; }
    private Vector3 grindPos;
    /// <summary>
    /// Top (0) is the enum's default value. No shown code assigns it, so grindSide starts as Top
    /// until a grind sets Left or Right.
    /// </summary>
    private enum GrindSide {
        Left = -1,
        Top = 0,
        Right = 1,
    }
    private GrindSide grindSide;
    private Vector3 currentGrindOffset;
    private GrindSegment curSegment = null;
    private Grindable curGrindable = null;
    /// <summary>
    /// Holds the grindable the rider last left. TryGrinding and TryRailRide refuse it straight
    /// after leaving it, and DismountGrind clears it once the rider is clear of it or falling.
    /// </summary>
    private Grindable dismount = null;
    private Grindable rideTarget = null;
    private Vector3 ridePos;
    public float dismountRadius = 1f;
    private float dismountDelayTime = 0.2f;
    /// <summary>
    /// Used when a grind or rail ride tips past full balance and the rider is bumped off. Speed is
    /// multiplied by 0.5, balance restarts at ±0.3, and balance velocity is scaled by 0.5.
    /// </summary>
    private float unbalSpeedFactor = 0.5f;
    private float unbalInitBal = 0.3f;
    private float unbalVelocityFactor = 0.5f;
    public float grindBalGravity = 0.2f;
    public float grindBalAngle;
    public float balRotationRange;
    private float grindBalVelocity;
    public float grindHeelDrag = 0.2f;
    private bool allowGrindDrops = true;
    public float grindBalAccel = 0.2f;
    public float grindTurnSpeed;
    private Quaternion grindRotation;
    public float railrideTurnSpeed;
    private Quaternion rideRotation;
    /// <summary>
    /// StartGrinding multiplies the carried-over grindBal by 0.6 on a new segment and by
    /// grindStaleFactor (1.4) on the same segment. For example, grindBal 0.5 becomes 0.3 on a new
    /// rail but 0.7 on a repeat, which brings the ±1 bail limit closer.
    /// </summary>
    [SerializeField]
    [Tooltip("Diversity factor rewards grinding new grindables")]
    float grindDiversityFactor = 0.6f;
    [SerializeField]
    [Tooltip("Stale Factor punishes grinding the same grindable more than once")]
    float grindStaleFactor = 1.4f;
    [SerializeField]
    private float grindSparkSpeed = 0.5f;

    public float balanceGravity;
    private float balVelocity;
    public float balAccel = 0.2f;
    public float coastTurnAnimSmoothing = 0.1f;
    /// <summary>
    /// Starting balance velocity after a bail or ResetBalance. Coasting instead starts from a
    /// random value in ±initBalvel, so it tips one way or the other.
    /// </summary>
    private float initBalvel = 0.1f;
    [SerializeField]
    private float wallplantAngleTolerance = 45f;
    [SerializeField]
    private float wallplantSlopeTolerance = 0.5f;

    [SerializeField]
    private float plantDistance;
    [SerializeField]
    private float plantBounce;

    /// <summary>
    /// Slope force applies only when the absolute y of the move direction (or, on a grind,
    /// grindDirection) is above this value. Rail riding applies its slope force without this check.
    /// </summary>
    public float slopeThreshold;
    public float slopeForce;
    public float grindSlopeForce;
    /// <summary>
    /// Extra reach below half the collider height that DoGroundSticking searches. This lets the
    /// rider snap down to ground that OnGround's shorter ray missed.
    /// </summary>
    public float groundStickTolerance;
    private bool stickToGround;

    private Transform viewModel;
    /// <summary>
    /// Set by OnGround from the hit object. When present, CollideAndMove moves the position by its
    /// velocity projected onto the ground plane.
    /// </summary>
    private Escalator escalator;

    [SerializeField]
    private float minJumpPercent;
    [SerializeField]
    private float sideBailTolerance;
    [SerializeField]
    private float sideBailSpeed;

    [SerializeField]
    private CapsuleCollider col;
    private float halfHeight;
    /// <summary>
    /// Three heights above the feet (radius, half height, height minus radius). HitWall casts a ray
    /// from each of them. For example, height 2 and radius 0.5 give {0.5, 1, 1.5}.
    /// </summary>
    private float[] colOffsets;

    private int jumpingLayer;
    private int idleLayer;
    private int wallplantLayer;
    private float wallplantWeight;

    private Vector3 groundPoint;
    private Vector3 groundNormal;
    private RaycastHit groundHit;
    private Vector3 wallPoint;
    private Vector3 wallNormal;
    private Vector3 direction;
    private Collider tapCollider;

    private float speedFireMod;
    private float speedCap;
    private RaycastHit foreHit;
    /// <summary>
    /// Counts time after leaving a grind or rail ride. DismountGrind clears dismount once it
    /// reaches dismountDelayTime and the rider is falling.
    /// </summary>
    private float timeSinceDismount;

    /// <summary>
    /// Ranges from 0 to jumpChargeTime. It rises while jump is held and falls while jump is
    /// released, and it scales the jump impulse and the jumping layer weight.
    /// </summary>
    private float jumpCharge;
    [SerializeField]
    private float jumpChargeTime;
    private float twistCharge;
    [SerializeField]
    private float twistChargeTime;

    /// <summary>
    /// Handle to the running dismount timer, so that restarting the timer stops the previous one
    /// first.
    /// </summary>
    private Coroutine DismountCollisionTimer;

    private float airtime;
    [SerializeField]
    private float jumpAssistTime;
    [SerializeField]
    private float fastplantWindow;
    /// <summary>
    /// Sum of the downward steps taken while airborne, so it is zero or negative. A successful
    /// landing resets it after using it for vibration.
    /// </summary>
    private float fallHeight;
    private float lastYTravelDistance;
    private Vector3 airborneCameraDirection;

    private Vector3 zeroPoint = new Vector3(0f, 0f, 0f);

    private float baseRecSpeed = 1.75f;
    private float recDeccel = 0.05f;
    private float recBoost = 0.4f;

    /// <summary>
    /// How many of the lowest colOffsets HitWall skips when ignoreLowerCollisions is set.
    /// </summary>
    private int numLowerOffsets = 1;
    /// <summary>
    /// Speed at or above which the idle animation layer weight reaches 0.
    /// </summary>
    private float idleSpeedCap = 4.5f;

    /// <summary>
    /// Speed floor for the lerp into a wall tap, which keeps a slow approach from producing a long
    /// snap.
    /// </summary>
    [SerializeField]
    private float minWalltapVelocity = 10f;

    private float minWalltapExitSpeed = 3f;

    /// <summary>
    /// Seconds during which WalltapCheck refuses a wall whose normal exactly matches the last tap's
    /// normal, so the same wall cannot be tapped twice in a row.
    /// </summary>
    private float tapGraceTime = 1f;

    /// <summary>
    /// Coasting sets this false, so no ground friction slows the rider while coasting.
    /// </summary>
    private bool applyFriction = true;

    /// <summary>
    /// Whether the rider travels opposite to its facing. Speed sign, grind offsets, bail directions
    /// and rotations on rails are all read through it.
    /// </summary>
    public bool backwards { get; private set; }
    public Vector3 moveDirection { get; private set; }
    public float speed { get; private set; }
    public float grindBal { get; private set; }
    public float coastBal { get; private set; }
    public Vector3 velocity { get; private set; }
    public bool jumpBuffer { get; private set; }

    /// <summary>
    /// OnGround sets groundNormal to zero whenever its ray misses, so this value is Vector3.zero
    /// after a miss.
    /// </summary>
    public Vector3 CurrentGroundNormal {
        get {
            return groundNormal;
        }
    }

    ///Event Publishers
    public static event System.Action<MoveStates> onMoveStateChanged;
    public static event System.Action onRiderJumped;
    public static event System.Action onStartGrinding;
    public static event System.Action onStartRailRiding;
    public static event System.Action onStartCoasting;
    public static event System.Action onDoFootplant;
    public static event System.Action onDoWallplant;
    public static event System.Action onBailSideways;
    public static event System.Action onBailGreedy;
    public static event System.Action onBailFootplant;

    private void Start() {
        Initialize();
    }

    private void Update() {
    }

    private void FixedUpdate() {
    }

    /// <summary>
    /// The character's stats and the collider must be ready before the values derived from them.
    /// ac.Initialize needs selectedCharacter, and colOffsets and halfHeight are computed from the
    /// collider.
    /// </summary>
    public void Initialize() {
        anims = gameObject.GetComponentInChildren<Animator>();

        ac = transform.GetComponentInChildren<AnimController>();
        ac.Initialize( GameManager.Instance.selectedCharacter );

        combo = transform.GetComponent<ComboController>();
        sfx = transform.GetComponent<PlayerSFX>();
        cc = transform.GetComponent<CameraController>();
        tc = transform.GetComponent<TrickController>();
        vc = transform.GetComponent<VirtualController>();

        viewModel = GetComponentInChildren<AnimController>().transform;

        col = transform.GetComponent<CapsuleCollider>();

        halfHeight = col.height * 0.5f;
        colOffsets = new float[3] { col.radius, halfHeight, col.height - col.radius };

        jumpCharge = 0f;

        jumpingLayer = anims.GetLayerIndex("Jumping");
        jumpWeight = anims.GetLayerWeight(jumpingLayer);
        idleLayer = anims.GetLayerIndex("Idle");
        wallplantLayer = anims.GetLayerIndex("Wallplanting");

        speedStatModifier = GameManager.Instance.selectedCharacter.stats.speed/10f*1.5f;
        jumpStatModifier = GameManager.Instance.selectedCharacter.stats.jump/10f;
        grindStatModifier = GameManager.Instance.selectedCharacter.stats.grind/10f;
        coastStatModifier = GameManager.Instance.selectedCharacter.stats.coast/10f;
        twistSpeedModifier = GameManager.Instance.selectedCharacter.stats.twist*10f;

        bailBlood = GameObject.Find("Blood").GetComponent<ParticleSystem>();

        velocity = new Vector3();
        // Starting in Airborne means the first ground contact goes through Land and its checks.
        // ChangeMoveState runs before grounded is set to true.
        ChangeMoveState(MoveStates.Airborne);
        grounded = true;

        // Detaching the effect lets PlayImpactFX place it in world space without it following the
        // rider.
        wallImpactFX.transform.parent = null;
    }

    /// <summary>
    /// Runs once per frame for any state that calls DoAnyState. It builds a new velocity from
    /// gravity, ground speed, wall, side and ceiling hits, and any buffered jump, then moves the
    /// transform and stores velocity. It also updates jumpCharge and twistCharge, which the jump
    /// and animation code reads.
    /// </summary>
    private void CollideAndMove() {
        Vector3 resetVel = velocity;
        Vector3 pos = transform.position;

        float dt = Time.deltaTime;

        anims.SetFloat("move-x", vc.move.x);
        anims.SetFloat("move-y", vc.move.y);

        // Gravity is added first, so a frame on the ground still starts with a small downward
        // velocity before the ground branch sets it to zero.
        if(gravityEnabled) resetVel.y -= gravity * dt;

        // Calling OnGround here also refreshes grounded, groundPoint, groundNormal and escalator,
        // which later steps and the state loops rely on.
        if (OnGround() && collisionEnabled) {
            resetVel.y = 0;

            // During a footplant, moveDirection and speed stay as they were, so the horizontal
            // velocity keeps the pre-plant values.
            if(movState != MoveStates.Footplanting) {
                moveDirection = Vector3.ProjectOnPlane(transform.forward, groundNormal).normalized;

                if (movementEnabled) {
                    speedFireMod = GameManager.Instance.special.OnFire ? speedFireModifier : 0;
                    // Example cap: baseSpeed 6 + speed stat 0.75 + fire 0.45 = 7.2. Holding jump
                    // raises the base to sprintSpeed 7.5.
                    speedCap = (vc.jump.isPressed ? sprintSpeed : baseSpeed) + speedStatModifier + speedFireMod;

                    // backwards follows the sign of speed. At exactly 0 it keeps its previous
                    // value.
                    if(speed < 0f && !backwards) {
                        backwards = true;
                    }
                    else if (speed > 0f && backwards) {
                        backwards = false;
                    }

                    // Acceleration stops once |speed| reaches the cap but does not clamp. Speed
                    // above the cap, for example from slopes or boosts, is brought down only by
                    // friction.
                    if (Mathf.Abs(speed) < speedCap) {
                        // While coasting, stick input adds nothing. Speed then changes only
                        // through slope force.
                        speed = speed + accel * (movState == MoveStates.Coasting ? 0f : vc.move.y) * dt;
                    }

                    // Downhill, moveDirection.y is negative, so the extra force is positive. For
                    // example, y = -0.3 with slopeForce 5 adds 1.5 speed per second.
                    if (Mathf.Abs(moveDirection.y) > slopeThreshold) {
                        float extraForce = (-moveDirection.y) * slopeForce;
                        speed += extraForce * dt;
                    }
                }

                // Friction pulls speed toward zero, and if it would cross zero the speed is set to
                // 0 instead. Example: speed 0.02, friction 3, dt 0.02 gives -0.04, a sign change,
                // so speed becomes 0.
                if (applyFriction && Mathf.Abs(speed) > 0f) {
                    float speedSign = Mathf.Sign(speed);
                    speed -= speedSign * friction * dt;
                    if (speed != 0f && speedSign != Mathf.Sign(speed)) speed = 0f;
                }
            }

            resetVel = moveDirection * speed;
            // Snaps the height to the ground hit so the rider follows the surface instead of
            // integrating vertical motion.
            pos.y = groundPoint.y;
        }

        // The charge grows by real time while jump is held, up to jumpChargeTime, and drains at
        // the same rate once jump is released.
        if(vc.jump.isPressed && jumpCharge != jumpChargeTime) {
            jumpCharge += Time.deltaTime;
            if(jumpCharge > jumpChargeTime) {
                jumpCharge = jumpChargeTime;
            }
        }
        else if (vc.jump.isReleased && jumpCharge != 0f) {
            jumpCharge -= Time.deltaTime;
            if(jumpCharge < 0f) {
                jumpCharge = 0;
            }
        }

        // Twist input above 0.1 builds twistCharge in proportion to the input. Otherwise it drains
        // by one unit per second down to 0.
        float twistAxis = Mathf.Abs( vc.twist );
        if(twistAxis > 0.1f) twistCharge += twistAxis * Time.deltaTime;
        else {
            twistCharge -= Time.deltaTime;
            if(twistCharge < 0f) twistCharge = 0f;
        }

        // Do collision checks
        if ( HitWall( pos, resetVel ) && collisionEnabled ) {
            wallPoint.y = pos.y;

            pos = wallPoint - new Vector3( resetVel.x, 0f, resetVel.z ).normalized * col.radius;

            preCollisionSpeed = speed;

            // Angle between the travel direction and the wall normal. A head-on hit is close to
            // 180 degrees and a glancing hit is close to 90.
            float wallAngle = Vector3.Angle( resetVel.normalized, wallNormal );

            const float BONK_TOLERANCE = 10f;
            // Within 10 degrees of head-on is a bonk, which sets speed to 0. For example, 175
            // degrees is a bonk, while 150 degrees takes the deflection branch.
            if(wallAngle > 180 - BONK_TOLERANCE) {
                // A head-on hit while coasting bails toward the side the rider was travelling. The
                // state change happens here, but the rest of this frame's movement still runs.
                if(movState == MoveStates.Coasting) {
                    if(backwards) anims.SetInteger("bail-direction", (int)BailDirections.Forward);
                    else          anims.SetInteger("bail-direction", (int)BailDirections.Backward);

                    ChangeMoveState( MoveStates.Bailing );
                }

                // Do a Bonk
                foreHit.collider.GetComponent<Bonkable>()?.Bonk();
                speed = 0;

            }
            else {
                // Handle Collisions
                if(movState == MoveStates.Riding || movState == MoveStates.Coasting) {
                    // DoWallReflection turns the rider parallel to the wall. The velocity is then
                    // re-aimed along the new facing (reversed when backwards) and keeps its
                    // magnitude.
                    DoWallReflection();
                    resetVel = backwards ? -transform.forward * resetVel.magnitude : transform.forward * resetVel.magnitude;

                    // A glancing hit while riding or coasting keeps 70% of the speed.
                    speed *= 0.7f;

                    anims.SetBool( "bump", true );
                    foreHit.collider.GetComponent<Bonkable>()?.Bonk();
                }
                else if(movState == MoveStates.Airborne || movState == MoveStates.Footplanting) {

                    // didWallReflection is reset at the start of each airborne state, so the
                    // rider's facing is turned at most once per jump.
                    if( !didWallReflection ) DoWallReflection();
                    resetVel.x = 0f;
                    resetVel.z = 0f;

                    Vector3 reflectVel = backwards ? -transform.forward * resetVel.magnitude : transform.forward * resetVel.magnitude;
                    resetVel.x = reflectVel.x;
                    resetVel.z = reflectVel.z;

                    foreHit.collider.GetComponent<Bonkable>()?.Bonk();
                    speed = 0;
                }
            }
        }
        // Side probes use a unit direction as the velocity, so each ray reaches about one radius.
        // Only one side is corrected per frame, and the right side is checked first.
        if( HitWall( pos, transform.right ) ) {
            wallPoint.y = pos.y;
            pos = wallPoint - transform.right * col.radius;
        }
        else if( HitWall( pos, -transform.right ) ) {
            wallPoint.y = pos.y;
            pos = wallPoint - -transform.right * col.radius;
        }
        // Upward velocity is cancelled when the body would reach a ceiling within this frame's
        // climb.
        if( resetVel.y > 0 && HitCeiling( pos, resetVel.y ) ) {
            resetVel.y = 0;
        }

        // Collision is switched back on only when nothing on groundLayer overlaps a sphere one
        // radius above the feet, so a dismount inside geometry does not snap or block until the
        // rider is clear.
        if(!collisionEnabled) {
            Vector3 checkCapsulePoint = transform.position;
            checkCapsulePoint.y += col.radius;
            if(Physics.OverlapSphere(checkCapsulePoint, col.radius, groundLayer).Length == 0) {
                collisionEnabled = true;
            }
        }


        // Jump and the states that buffer a jump only set jumpBuffer. The impulse is applied here,
        // after the ground branch has set y to 0. Falling speed is cut to 10% first. Example:
        // jumpSpeed 4.5 + stat 0.5, full charge, gives +5 upward.
        if(jumpBuffer) {
            sfx.PlayUniHop();

            if(resetVel.y < 0f) resetVel = new Vector3(resetVel.x, resetVel.y*0.1f, resetVel.z);
            float fireMod = GameManager.Instance.special.OnFire ? jumpFireModifier : 0f;
            resetVel += transform.up*(jumpSpeed + jumpStatModifier + fireMod)*(minJumpPercent+jumpCharge/jumpChargeTime*(1f - minJumpPercent));

            // The nudge is added, or subtracted when backwards. Speed is raised to at least
            // grindNudgeIntensity, so a rider who stopped on a rail still leaves it moving.
            if(grindNudgeBuffer) {
                resetVel = backwards ? resetVel - grindNudge : resetVel + grindNudge;

                if(speed < grindNudgeIntensity) {
                    speed = grindNudgeIntensity;
                }
                grindNudgeBuffer = false;
            }

            // Clearing canJump stops the airborne jump-assist window from firing a second jump.
            grounded = false;
            jumpBuffer = false;
            canJump = false;
            anims.SetBool("grounded", grounded);

            onRiderJumped?.Invoke();
        }

        // velocity is stored before the escalator term, so the escalator shifts the position
        // directly instead of becoming part of the stored velocity.
        velocity = resetVel;

        if(escalator != null) {
            pos += Vector3.ProjectOnPlane( (escalator.Direction * escalator.speed), groundNormal) * Time.deltaTime;
            resetVel += escalator.Direction * escalator.speed;
        }

        pos += velocity * Time.deltaTime;
        // lastPos is the position before this frame's move. DoAirborneState uses it to measure how
        // far the rider fell.
        lastPos = transform.position;
        transform.position = pos;

        // When the ray from OnGround misses but stickToGround is set, a longer ray pulls the rider
        // down to nearby ground, which keeps the rider on the ground when going over small drops.
        if(stickToGround && !grounded) DoGroundSticking();

        anims.SetBool("grounded", grounded);
    }

    private Vector3 lastPos;

    /// <summary>
    /// Casts down from the collider centre by half the height plus 0.01. On a hit it sets grounded,
    /// groundPoint, groundNormal and escalator and returns true. On a miss it resets all four and
    /// returns false.
    /// </summary>
    private bool OnGround() {
        Ray groundRay = new Ray( transform.TransformPoint(col.center), Vector3.down );
        groundHit = new RaycastHit();

        // While the dismount timer runs, the ray is only 0.1 long, so ground farther than that
        // below the centre is not detected during that time.
        float castDistance = adjustDismountCollision ? 0.1f : halfHeight + 0.01f;
        if(Physics.Raycast( groundRay, out groundHit, castDistance, groundLayer )) {
            grounded = true;
            groundPoint = groundHit.point;
            groundNormal = groundHit.normal;
            escalator = groundHit.transform.GetComponent<Escalator>();
            return true;
        }

        grounded = false;
        groundPoint = Vector3.zero;
        groundNormal = Vector3.zero;
        escalator = null;
        return false;
    }

    /// <summary>
    /// Same downward ray as OnGround but 0.1 longer, and it changes no fields. WalltapCheck uses it
    /// to refuse taps made just above the ground.
    /// </summary>
    private bool NearlyOnGround() {
        Ray groundRay = new Ray( transform.TransformPoint(col.center), Vector3.down );
        RaycastHit groundHit;
        groundHit = new RaycastHit();

        float GROUND_TOLERANCE = 0.1f;
        if(Physics.Raycast( groundRay, out groundHit, halfHeight + GROUND_TOLERANCE, groundLayer )) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Casts up from pos (the feet) for the full collider height plus this frame's climb. Example:
    /// height 2, upVel 5, dt 0.02 gives a 2.1 ray.
    /// </summary>
    private bool HitCeiling( Vector3 pos, float upVel ) {
        float castHeight = col.height + upVel * Time.deltaTime;
        Ray ceilRay = new Ray( pos, Vector3.up );
        RaycastHit ceilHit;
        ceilHit = new RaycastHit();

        if(Physics.Raycast( ceilRay, out ceilHit, castHeight, groundLayer )) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Downward motion is ignored, so a falling rider probes only horizontally. Rays run from the
    /// lowest offset upward and the first hit wins, setting wallPoint, wallNormal and foreHit. Ray
    /// length is radius plus this frame's travel.
    /// </summary>
    private bool HitWall( Vector3 pos, Vector3 moveVelocity, bool ignoreLowerCollisions = false) {

        if(moveVelocity.y < 0f) moveVelocity.y = 0;
        for (int i = 0; i < colOffsets.Length; i++) {
            if(ignoreLowerCollisions && i < numLowerOffsets) continue;

            Vector3 circlePos = new Vector3( pos.x, pos.y+colOffsets[i], pos.z );
            float rayDist = col.radius + moveVelocity.magnitude*Time.deltaTime;
            Ray wallRay = new Ray( circlePos, moveVelocity.normalized );
            // foreHit is reset before each ray. Callers read foreHit.collider only after a true
            // result, when it holds the hit.
            foreHit = new RaycastHit();

            if(Physics.Raycast( wallRay, out foreHit, rayDist, groundLayer )) {
                wallPoint = foreHit.point;
                wallNormal = foreHit.normal;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only L and R directions are accepted. The cast goes diagonally between the side and the
    /// travel direction, flattened to horizontal, and reaches one radius plus plantDistance. The
    /// tap fields are written before the final angle test, so a rejected wall can still leave them
    /// set.
    /// </summary>
    private bool WalltapCheck(Vector3 pos, DirectionInput.DirectionState direction) {

        Vector3 castDirection;

        if(direction == DirectionInput.DirectionState.R) {
            castDirection = (transform.right + velocity.normalized);
        }
        else if (direction == DirectionInput.DirectionState.L) {
            castDirection = (-transform.right + velocity.normalized);
        }
        else return false;

        castDirection.y = 0;

        float castDistance = col.radius + plantDistance;

        Ray checkRay = new Ray( pos, castDirection );
        RaycastHit hit;
        hit = new RaycastHit();

        Debug.DrawRay(pos, castDirection, Color.yellow, plantDistance );

        if(Physics.Raycast( checkRay, out hit, castDistance, groundLayer )) {

            // Normals are compared with exact vector equality, so only the same flat face within
            // the grace time is refused.
            if(Time.timeSinceLevelLoad - lastTapTime < tapGraceTime && hit.normal == tapNormal) {
                return false;
            }

            tapPoint = hit.point;

            // The ceiling probe starts one radius out from the wall, which refuses taps under an
            // overhang.
            if(HitCeiling(tapPoint + hit.normal*col.radius, 0f)) {
                return false;
            }

            if(NearlyOnGround()) {
                return false;
            }

            // The spot the tap lerp moves to: one radius back from the hit along the cast, so the
            // collider ends up touching the wall.
            adjustedTapPoint = hit.point - castDirection.normalized*col.radius;
            tapNormal = hit.normal;
            wallNormal = hit.normal;

            tapCollider = hit.collider;

            // A cast straight into a vertical wall gives 0 degrees and normal y 0, so it is
            // accepted. A flat floor has normal y 1, which fails the slope test.
            if( Vector3.Angle( -castDirection.normalized, tapNormal ) < wallplantAngleTolerance && tapNormal.y < wallplantSlopeTolerance) {
                return true;
            }
            else {
                return false;
            }
        }


        return false;
    }

    /// <summary>
    /// Builds two candidate rotations that each point one of the rider's side axes at the wall
    /// normal. Both leave the rider facing along the wall. The one closer to the current rotation
    /// is kept. When riding backwards the axes are swapped so travel continues in the same sense.
    /// </summary>
    private void DoWallReflection() {
        Quaternion rotationRight;
        Quaternion rotationLeft;

        if(backwards) {
            rotationRight = Quaternion.FromToRotation(-Vector3.right, wallNormal);
            rotationLeft = Quaternion.FromToRotation(Vector3.right, wallNormal);
        }
        else {
            rotationRight = Quaternion.FromToRotation(Vector3.right, wallNormal);
            rotationLeft = Quaternion.FromToRotation(-Vector3.right, wallNormal);
        }

        float angleRight = Quaternion.Angle(transform.rotation, rotationRight);
        float angleLeft = Quaternion.Angle(transform.rotation, rotationLeft);

        Vector3 bumpNormal;

        // The chosen forward is flattened so the rider stays upright even on sloped walls.
        if(angleRight < angleLeft) {
            bumpNormal = rotationRight * Vector3.forward;
            bumpNormal.y = 0;
        }
        else {
            bumpNormal = rotationLeft * Vector3.forward;
            bumpNormal.y = 0;
        }

        transform.rotation = Quaternion.LookRotation(bumpNormal);

        // moveDirection is derived from the new facing, so the next ground step moves along the
        // wall.
        moveDirection = backwards ? -transform.forward : transform.forward;
        didWallReflection = true;
    }

    /// <summary>
    /// Uses a ray of halfHeight + groundStickTolerance. On a hit it moves the transform to the
    /// ground point and marks the rider grounded. On a miss it does nothing.
    /// </summary>
    private void DoGroundSticking() {
        Ray groundRay = new Ray( transform.TransformPoint(col.center), Vector3.down );
        RaycastHit hit;
        hit = new RaycastHit();

        if(Physics.Raycast( groundRay, out hit, halfHeight + groundStickTolerance, groundLayer )) {
            anims.SetBool("grounded", grounded);
            groundPoint = hit.point;
            groundNormal = hit.normal;
            transform.position = groundPoint;
            grounded = true;
        }
    }

    /// <summary>
    /// Projects point onto the segment's line, measured from the front node. The back node lies in
    /// the negative direction, so progress is clamped to [-length, 0]. Example: length 4 and a
    /// point 2 behind the front return the midpoint; a point past the front returns the front.
    /// </summary>
    private Vector3 ClosestSegmentPoint( GrindSegment grindSegment, Vector3 point ) {
        Vector3 frontPos = grindSegment.front.Value.transform.position;
        Vector3 segmentDirection = frontPos - grindSegment.back.Value.transform.position;
        segmentLength = segmentDirection.magnitude;
        segmentDirection = segmentDirection.normalized;

        segmentProgress = Vector3.Dot( point - frontPos, segmentDirection );

        if(-segmentProgress > segmentLength) {
            segmentProgress = -segmentLength;
        }
        else if(-segmentProgress < 0f) {
            segmentProgress = 0f;
        }

        return frontPos + segmentProgress * segmentDirection;
    }

    /// <summary>
    /// Checks which side of the line from one node to the other p lies on, using only X and Z.
    /// Positive is Right, anything else (including on the line) is Left. Example: from (0,0,0), to
    /// (0,0,1), p (1,0,0) gives 1*1 - 0*0 = 1, so Right.
    /// </summary>
    private GrindSide CalculateGrindSide( GrindNode from, GrindNode to, Vector3 p ) {
        Vector3 fromPos = from.transform.position;
        Vector3 toPos = to.transform.position;

        if((p.x - fromPos.x) * (toPos.z - fromPos.z) - (p.z - fromPos.z) * (toPos.x - fromPos.x) > 0f) {
            return GrindSide.Right;
        }

        return GrindSide.Left;
    }

    /// <summary>
    /// Checks grind-layer colliders in a sphere 0.15 above the feet. The first GrindSegment whose
    /// owner is allowed decides the result, because a failed StartGrinding ends the search. Right
    /// after a grind, finding the grindable the rider just left fails at once. After a rail ride,
    /// that grindable may be grinded.
    /// </summary>
    private bool TryGrinding() {
        //Look for a grindable within tolerance
        Collider[] grindables = Physics.OverlapSphere( transform.position + Vector3.up*0.15f, grindRadius, grindLayer );

        if(grindables != null) {
            for (int i = 0; i < grindables.Length; i++) {
                var grind = grindables[i].GetComponent<GrindSegment>();
                if(grind != null) {

                    //Disallow grinds of the same grinder if dismounting
                    if(prevMovState == MoveStates.Grinding)
                        if(grind.owner == dismount) {
                            return false;
                        }

                    if(prevMovState == MoveStates.RailRiding || grind.owner != dismount) {
                        if (StartGrinding(grind)) {
                            return true;
                        }
                        else break;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the GrindSegment on the first collider found in the sphere, or null when there is
    /// none or that collider has no GrindSegment.
    /// </summary>
    private GrindSegment GetNearbyRail() {
        Collider[] grindables = Physics.OverlapSphere( transform.position + Vector3.up*0.15f, grindRadius, grindLayer );

        if(grindables == null) return null;

        foreach(Collider grindable in grindables) {
            var grind = grindables[0].GetComponent<GrindSegment>();
            if(grind != null) {
                return grind;
            }
            break;
        }

        return null;
    }

    /// <summary>
    /// Mounts a grind: finds the point on the segment, adjusts balance for a repeat or a new rail,
    /// picks the travel direction and side, checks that the grindable accepts that side, then snaps
    /// the rider's rotation and sets speed and velocity. DoGrindingState later moves the rider onto
    /// grindPos plus the offset.
    /// </summary>
    private bool StartGrinding( GrindSegment grindSegment ) {
        curGrindable = grindSegment.owner;

        Vector3 linePos = ClosestSegmentPoint( grindSegment, transform.position );

        if(grindSegment == curSegment) {
            grindBal *= grindStaleFactor;
        }
        else {
            grindBal *= grindDiversityFactor;

            grindBalVelocity *= grindDiversityFactor;
        }

        curSegment = grindSegment;

        // Speed direction is dropped, because the grind direction comes from the angle test below.
        float magnitude = speed < 0 ? -speed : speed;

        //Store velocity if stationary (get off route)... Or cancel velocity
        Vector3 proVel;
        // A rider with zero speed, such as one landing straight down, uses moveDirection scaled by
        // the current velocity's size, so the direction test still has a horizontal reference.
        if(speed == 0) proVel = moveDirection * velocity.magnitude;
        else           proVel = velocity;

        // If front ( 0 ) is within direction, keep going, otherwise reverse direction of grind
        float grindSideAngle = Vector3.Angle( proVel, grindSegment.front.Value.transform.position - grindSegment.back.Value.transform.position );

        grindDirection = (grindSegment.front.Value.transform.position - grindSegment.back.Value.transform.position).normalized;

        if(grindSideAngle < 90) {
            grindingBackward = false;
        }
        else {
            grindingBackward = true;
            grindDirection = -grindDirection;
        }

        // Example: speed -3 gives magnitude 3, plus railBoost 1 makes 4. Holding flip sets it to 0
        // so the rider stops on the rail.
        magnitude += railBoost;

        if(vc.flip.isPressed) magnitude = 0f;

        UpdateHeading();
        anims.SetBool("backwards", backwards);

        //Set last grind node
        if(!grindingBackward) {
            grindingFrom = grindSegment.back.Value;
            grindingTo = grindSegment.front.Value;

        }
        else {
            grindingFrom = grindSegment.front.Value;
            grindingTo = grindSegment.back.Value;
        }

        GrindSide checkGrindSide = CalculateGrindSide(grindingFrom, grindingTo, transform.position);

        // Grind buttons map to sides opposite to their names when facing forward (grindR gives
        // Left), and the mapping flips when backwards. With both or neither pressed, grindSide
        // keeps its previous value.
        if( vc.grindR.isPressed && !vc.grindL.isPressed ) {
            if(backwards) {
                grindSide = GrindSide.Right;
            }
            else {
                grindSide = GrindSide.Left;
            }
        }
        else if(!vc.grindR.isPressed && vc.grindL.isPressed) {
            if(backwards) {
                grindSide = GrindSide.Left;
            }
            else {
                grindSide = GrindSide.Right;
            }
        }

        // When the chosen side differs from the side the rider is actually on, the grind trick is
        // marked blunt.
        if(grindSide != checkGrindSide) {
            tc.grindTrick.blunt = true;
        }

        // One-sided grindables accept only one side for each travel direction. Travelling
        // front-ward, a Right grindable needs grindSide Left; travelling back-ward, it needs
        // grindSide Right. Left grindables mirror this.
        if(curGrindable.grindableSides != Grindable.Sides.Both) {
            if(!grindingBackward) {
                if( curGrindable.grindableSides == Grindable.Sides.Right && grindSide != GrindSide.Left ) {
                    return false;
                }
                if( curGrindable.grindableSides == Grindable.Sides.Left && grindSide != GrindSide.Right ) {
                    return false;
                }
            }
            else {
                if( curGrindable.grindableSides == Grindable.Sides.Right && grindSide != GrindSide.Right ) {
                    return false;
                }
                if( curGrindable.grindableSides == Grindable.Sides.Left && grindSide != GrindSide.Left ) {
                    return false;
                }

            }

        }

        // Top has no case here, so currentGrindOffset is left as it was.
        switch (grindSide) {
            case GrindSide.Left:
                currentGrindOffset = backwards ? grindOffsetRight : grindOffsetLeft;
                break;
            case GrindSide.Right:
                currentGrindOffset = backwards ? grindOffsetLeft : grindOffsetRight;
                break;

        }

        // Only the part of the velocity along the rail is kept.
        proVel = Vector3.Project(proVel, grindDirection);
        Vector3 projGrindDirection = grindDirection;
        projGrindDirection.y = 0;
        grindRotation = Quaternion.LookRotation( backwards ? -projGrindDirection : projGrindDirection );

            // The angle of the snap to the rail counts toward the spin tracker before the rotation
            // is applied.
            tc.spinTracker.AddSpin(Quaternion.Angle(transform.rotation, grindRotation));

            transform.rotation = grindRotation;
        moveDirection = backwards ? -transform.forward : transform.forward;

                // grindPos is the point on the line itself. The side offset is added when the
                // transform is placed.
                grindPos = linePos;

        speed = magnitude;
        velocity = proVel;

            // Disabling movement hands all motion to DoGrindingState until a jump or bail turns it
            // back on.
            movementEnabled = false;

        //Exit other states and set grind state

        DoGrindGapCheckpoints();

        // The "GrindTricks" layer is looked up by name every call, unlike the layer indices cached
        // in Initialize.
        anims.SetInteger("trick-id", tc.grindTrick.data.Id);
        anims.SetLayerWeight(anims.GetLayerIndex("GrindTricks"), 1f);
        anims.SetTrigger("reset-trick");
        anims.SetBool("grinding", true);

        return true;
    }

    /// <summary>
    /// Calls CheckpointGrinded on every GrindableGapCheckpoint on the grindable and every
    /// GrindGapCheckpoint on grindingFrom, so grindingFrom must be set before this runs.
    /// </summary>
    private void DoGrindGapCheckpoints() {
        var components = curGrindable.GetComponents(typeof(GrindableGapCheckpoint));
        foreach(GrindableGapCheckpoint c in components) {
            c.CheckpointGrinded();
        }
        components = grindingFrom.GetComponents(typeof(GrindGapCheckpoint));
        foreach(GrindGapCheckpoint c in components) {
            c.CheckpointGrinded();
        }
    }

    /// <summary>
    /// Returns the angle from 0 to 180 between the travel direction and the facing. With zero
    /// velocity normalized gives a zero vector, and the result is 0 (forward).
    /// </summary>
    private float CalculateHeading() {
        Vector3 movePointing = velocity.normalized;
        Vector3 facingPointing = transform.forward;

        float heading = 0f;
        if(movePointing.magnitude != 0) heading = Vector3.Angle(movePointing, facingPointing);

        return heading;
    }

    /// <summary>
    /// More than 90 degrees between travel and facing counts as backwards. For example, travelling
    /// exactly opposite the facing gives 180, so backwards.
    /// </summary>
    public void UpdateHeading() {
        if(CalculateHeading() > 90f) {
            backwards = true;
        }
        else {
            backwards = false;
        }
    }

    /// <summary>
    /// Rotation this frame = twist * percentage * (spinSpeed + twistSpeedModifier) * fire factor *
    /// dt. Example: twist 1, percentage 1, 400 + 30, not on fire, dt 0.02 gives 8.6 degrees. The
    /// same angle goes to the spin tracker.
    /// </summary>
    private void ApplyTwist( float percentage = 1f ) {

        float fireMod = GameManager.Instance.special.OnFire ? twistFireModifier : 1f;
        float twistAngle = vc.twist*percentage*(spinSpeed + twistSpeedModifier)*fireMod* Time.deltaTime;
        transform.Rotate( Vector3.up, twistAngle, Space.Self );

         anims.SetFloat("spin", -vc.twist);

        tc.spinTracker.AddSpin( twistAngle );
    }

    /// <summary>
    /// Decides whether a landing is clean. It first sets backwards from the heading and makes the
    /// sign of speed match. A footplant always counts as clean. Otherwise a landing close to
    /// sideways or in the middle of a trick returns false, and the caller switches to Bailing.
    /// </summary>
    private bool Land() {

        float heading = CalculateHeading();
        if(heading > 90f) { //Landing backwards
            backwards = true;
            if(speed > 0)
                speed *= -1f;
        }
        else {
            backwards = false;
            if(speed < 0)
                speed *= -1f;
        }

        anims.SetBool("interrupt", false);
        anims.SetBool("backwards", backwards);
        tc.ClearBufferedTrick();
        // Every landing, clean or not, allows a fastplant again.
        FootplantDone();
        sfx.StopWhoosh();

        if(movState == MoveStates.Footplanting)
            return true;

        //If sidebail because of landing off axis do this chain
        if(Mathf.Abs(speed) > sideBailSpeed && heading > 90f - sideBailTolerance && heading < 90f + sideBailTolerance) {
            if(combo.grabbing) combo.EndGrab();
            tc.TrickDone();

            Vector2 pMove = new Vector2(velocity.x, velocity.z).normalized;
            Vector2 pForward = new Vector2(transform.forward.x, transform.forward.z).normalized;

            // The sign of the signed angle from travel to facing picks the fall side. Mathf.Sign
            // returns 1 for 0, so exactly aligned vectors choose Right.
            if( Mathf.Sign(Vector2.SignedAngle( pMove, pForward )) < 0 ) anims.SetInteger("bail-direction", (int)BailDirections.Left);
            else                                                         anims.SetInteger("bail-direction", (int)BailDirections.Right);

            onBailSideways?.Invoke();

            return false;
        }

        // Landing while a trick is still running is a bail in the direction of travel.
        if(tc.tricking) {
            if(combo.grabbing) combo.EndGrab();
            tc.TrickDone();

            // Set a greedy trick bail here

            if(backwards) anims.SetInteger("bail-direction", (int)BailDirections.Backward);
            else          anims.SetInteger("bail-direction", (int)BailDirections.Forward);

            onBailGreedy?.Invoke();

            return false;
        }

        return true;
    }

    /// <summary>
    /// Puts the rider back at a spawn point and restarts the airborne state. Grinding, Coasting and
    /// RailRiding cleanup is called here directly because StopAllCoroutines below ends those
    /// coroutines before their own exit code runs.
    /// </summary>
    public void Respawn( SpawnPoint spawnPoint, bool roundRestart = false ) {

        movementEnabled = false;
        if(movState == MoveStates.Grinding) GrindStateExit();
        if(movState == MoveStates.Coasting) CoastStateExit();
        if(movState == MoveStates.RailRiding) RailRidingStateExit();
        tc.Respawn();
        if(tc.tricking) {
            if(combo.grabbing) combo.EndGrab();
            tc.TrickDone();
        }
        // A round restart resets the combo; an ordinary respawn counts as a bail.
        if(roundRestart) {
            combo.Init();
        }
        else {
            combo.Bail();
        }
        bushFX.Stop();
        velocity = Vector3.zero;

        speed = 0f;
        transform.position = spawnPoint.transform.position;
        transform.rotation = spawnPoint.transform.rotation;
        // Turns the view model upright without changing its heading, which undoes any lean from
        // DoFallToGround.
        viewModel.rotation = Quaternion.FromToRotation( viewModel.up, Vector3.up) * viewModel.rotation;
        viewModel.localPosition = Vector3.zero;
        StopAllCoroutines();
        // The dismount timer was stopped above before it could restore the full ground probe.
        adjustDismountCollision = false;

        // The new state starts after StopAllCoroutines, otherwise its coroutine would be stopped
        // too. Respawn takes the same route as Initialize, through Airborne and Land.
        ChangeMoveState( MoveStates.Airborne );
        int riderLayer = anims.GetLayerIndex( "Rider" );
        int airLayer = anims.GetLayerIndex( "AirTricks" );
        int spinLayer = anims.GetLayerIndex( "TrickSpin" );
        int grindLayer = anims.GetLayerIndex( "GrindTricks" );
        ac.ResetCharacter();
        anims.SetLayerWeight(riderLayer, 1f);
        anims.SetLayerWeight(airLayer, 0f);
        anims.SetLayerWeight(spinLayer, 0f);
        anims.SetLayerWeight(grindLayer , 0f);
        anims.SetBool("bail", false);
        anims.SetBool("trick", false);
        anims.SetBool("coasting", false);
        anims.SetBool("grinding", false);
        anims.SetBool("railriding", false);
        anims.SetBool("trick-hold", false);
        anims.SetBool("footplanting", false);
        anims.SetBool("wallplanting", false);
        anims.Play("Riding Tree", riderLayer);
        movementEnabled = true;
    }

    /// <summary>
    /// Coroutines keep running. Each state loop waits while the game state is Paused, and gravity
    /// stays off until Resume.
    /// </summary>
    public void Pause() {
        movementEnabled = false;
        gravityEnabled = false;

        sfx.Pause();
    }

    /// <summary>
    /// A bailing rider stays without movement, which RecoveryDone restores later.
    /// </summary>
    public void Resume() {
        if(movState != MoveStates.Bailing)
            movementEnabled = true;
        gravityEnabled = true;

        sfx.Resume();
    }

    /// <summary>
    /// Defaults to Standing (enum value 0) until Initialize switches to Airborne.
    /// </summary>
    public MoveStates movState { get; private set; }
    /// <summary>
    /// The old state's coroutine is not stopped here. It ends when its loop sees that movState
    /// changed, which is why callers break or yield break right after this call. StartCoroutine
    /// runs the new state's code up to its first yield before this method returns.
    /// </summary>
    private void ChangeMoveState(MoveStates newMovState) {
        prevMovState = movState;
        movState = newMovState;

        switch(newMovState) {
            case MoveStates.Standing:
                StartCoroutine(DoStandingState());
            break;
            case MoveStates.Idling:
                StartCoroutine(DoIdlingState());
            break;
            case MoveStates.Riding:
                StartCoroutine(DoRidingState());
            break;
            case MoveStates.Coasting:
                StartCoroutine(DoCoastingState());
            break;
            case MoveStates.Grinding:
                StartCoroutine(DoGrindingState());
            break;
            case MoveStates.Airborne:
                StartCoroutine(DoAirborneState());
            break;
            case MoveStates.Bailing:
                StartCoroutine(DoBailingState());
            break;
            case MoveStates.Recovering:
                StartCoroutine(DoRecoveringState());
            break;
            case MoveStates.Grabbing:
                StartCoroutine(DoGrabbingState());
            break;
            case MoveStates.Flatting:
                StartCoroutine(DoFlattingState());
            break;
            case MoveStates.Footplanting:
                StartCoroutine(DoFootplantingState());
            break;
            case MoveStates.Walltapping:
                StartCoroutine(DoWalltappingState());
            break;
            case MoveStates.RailRiding:
                StartCoroutine(DoRailRiding());
            break;
        }

        // Subscribers are notified after the new coroutine has already run its setup code up to
        // its first yield.
        onMoveStateChanged?.Invoke(newMovState);


    }

    private void DoAnyState() {
        CollideAndMove();
        cc.UpdateCamera();
    }

    /// <summary>
    /// Only turning and jumping work here. The state ends when the rider leaves the ground or
    /// pushes the stick past the dead zone.
    /// </summary>
    private IEnumerator DoIdlingState() {
        // Idling is really just a parking state, maybe someday we want a forward-roll on game start
        // so an idle tag is still good for that.
        yield return null;
        while(movState == MoveStates.Idling) {

            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) yield return null;
            transform.Rotate( transform.up, vc.move.x * turnSpeed * Time.deltaTime );

            anims.SetBool("crouch", vc.jump.isPressed);
            if(vc.jump.wasReleased) {
                Jump();
            }


            //Exit conditions
            if(!grounded) {
                ChangeMoveState(MoveStates.Airborne);
                yield break;
            }
            if(Mathf.Abs(vc.move.y) > moveDeadZone) {
                ChangeMoveState(MoveStates.Riding);
                yield break;
            }

            DoAnyState();

            yield return null;

        }

    }

    /// <summary>
    /// Main ground state. Setup before the first yield resets friction, ground sticking and jump
    /// permission. The loop drives pedal sound, animation and turning, then checks exits in order:
    /// grind, jump, leaving the ground, coast. The cleanup after the loop runs on every exit path.
    /// </summary>
    private IEnumerator DoRidingState() {
        viewModel.localPosition = zeroPoint;

        applyFriction = true;
        stickToGround = true;
        canJump = true;
        anims.SetLayerWeight(jumpingLayer, jumpCharge/jumpChargeTime);
        anims.SetFloat("turn", vc.move.x);
        twistCharge = 0f;

        preCollisionSpeed = 0f;

        yield return null;
        while(movState == MoveStates.Riding) {

            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) yield return null;

            // Pedal sound starts above 0.2 speed and stops below it, so it only toggles when the
            // speed crosses that mark.
            if(sfx.isPlaying && Mathf.Abs(speed) < 0.2f) {
                sfx.StopUniPedal();
            }
            else if(!sfx.isPlaying && Mathf.Abs(speed) > 0.2f) {
                sfx.PlayUniPedal();
            }

            sfx.SetPedalSpeed(Mathf.Abs(speed));

            // Zero velocity normalizes to a zero vector, so the camera then follows moveDirection,
            // reversed when backwards.
            cc.followDirection = velocity.normalized.magnitude == 1 ? velocity.normalized : backwards ? -moveDirection : moveDirection;

            anims.SetFloat("velocity", transform.InverseTransformDirection(velocity).z);
            // Example: idleSpeedCap 4.5 and speed 1.5 give (4.5 - 1.5)/4.5 = 0.67 idle weight. At
            // 4.5 or more the weight is 0.
            float idleBias = ((idleSpeedCap - Mathf.Clamp(Mathf.Abs(speed), 0f, idleSpeedCap))/(idleSpeedCap));
            anims.SetLayerWeight(idleLayer, idleBias);
            animTurn = Mathf.MoveTowards(animTurn, vc.move.x, turnAnimSmoothing);
            // Example: speed 3.75 with sprintSpeed 7.5 halves the turn value sent to the animator.
            anims.SetFloat("turn", animTurn*Mathf.Min(speed/sprintSpeed, sprintSpeed) );

            transform.Rotate( transform.up, vc.move.x * turnSpeed * Time.deltaTime );

            //Exit conditiosn
            if( (vc.grindR.isPressed && !vc.grindL.isPressed) || (vc.grindL.isPressed && !vc.grindR.isPressed) ) {
                if( TryGrinding() ) {
                    sfx.ResetParams();
                   ChangeMoveState(MoveStates.Grinding);
                   break;
                }
            }

            anims.SetLayerWeight(jumpingLayer, jumpCharge/jumpChargeTime);
            // Jump only buffers. This frame's CollideAndMove applies it and clears grounded, so
            // the switch to Airborne happens on the next frame.
            if(vc.jump.wasReleased) {
                sfx.ResetParams();
                Jump();
            }
            if(!grounded) {
                stickToGround = false;
                sfx.ResetParams();
                ChangeMoveState(MoveStates.Airborne);
                break;
            }
            if(vc.coast.isPressed) {
                sfx.ResetParams();
                ChangeMoveState(MoveStates.Coasting);
                break;
            }

            DoAnyState();

            yield return null;

        }

        sfx.StopUniPedal();
        anims.SetFloat("turn", 0f);
        anims.SetFloat("velocity", 1f);
        anims.SetLayerWeight(jumpingLayer, 0f);
        anims.SetLayerWeight(idleLayer, 0f);
    }

    /// <summary>
    /// Coasting is a balance game. coastBal drifts by balVelocity, a balance gravity term pushes it
    /// further from 0, and stick input after the start direction changes can counter it. Passing ±1
    /// bails. There is no ground friction, and speed changes only with slopes.
    /// </summary>
    private IEnumerator DoCoastingState() {

        canJump = true;
        canFastplant = true;
        applyFriction = false;
        anims.SetLayerWeight(anims.GetLayerIndex("Wheel"), 1f);
        anims.SetLayerWeight(anims.GetLayerIndex("CoastTricks"), 1f);
        anims.SetLayerWeight(jumpingLayer, 0f);
        anims.SetBool("coasting", true);

        // A random starting drift means the balance leans to one side from the first frame.
        balVelocity = UnityEngine.Random.Range( -initBalvel, initBalvel );

        if(tc.coastTrick != null)
            combo.StartCoast(tc.coastTrick.data);
        else
            combo.StartCoast(tc.defaultCoastTrick);

        stickToGround = true;

        preCollisionSpeed = 0f;

        onStartCoasting?.Invoke();

        yield return null;

        // startDir is read after the first yield, from the input held when coasting actually
        // begins.
        DirectionInput.DirectionState startDir = vc.direction.state;
        bool balanceBuffer = true;

        while(movState == MoveStates.Coasting) {
            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) yield return null;

            if(sfx.isPlaying && Mathf.Abs(speed) < 0.2f) {
                sfx.StopUniCoast();
            }
            else if(!sfx.isPlaying && Mathf.Abs(speed) > 0.2f) {
                sfx.PlayUniCoast();
            }

            cc.followDirection = velocity.normalized.magnitude == 1 ? velocity.normalized : backwards ? -moveDirection : moveDirection;
            float balAcceleration = 0f;

            // Wait until balance is back to straight before registering input
            if(balanceBuffer && vc.direction.state != startDir) {
                balanceBuffer = false;
            }
            else if(!balanceBuffer) balAcceleration = vc.move.y*balAccel*Time.deltaTime;

            balVelocity += balAcceleration;
            coastBal += balVelocity*Time.deltaTime;


            // Tipping past +1 bails forward, or backward when riding backwards. Tipping past -1 is
            // the reverse.
            if(coastBal > 1f) {
                if(backwards) anims.SetInteger("bail-direction", (int)BailDirections.Backward);
                else          anims.SetInteger("bail-direction", (int)BailDirections.Forward);

                ChangeMoveState(MoveStates.Bailing);
                break;
            }
            if(coastBal < -1f) {
                if(backwards) anims.SetInteger("bail-direction", (int)BailDirections.Forward);
                else          anims.SetInteger("bail-direction", (int)BailDirections.Backward);

                ChangeMoveState(MoveStates.Bailing);
                break;
            }

            // The push grows coastBal in whichever direction it already leans. Example:
            // balanceGravity 0.5 - coast stat 0.3 = 0.2 per second. If the stat exceeds the
            // gravity, the term pulls back toward 0 instead.
            if(coastBal != 0f) {
                float fireMod = GameManager.Instance.special.OnFire ? coastFireModifier : 0f;
                balVelocity += (Mathf.Sign(coastBal)*(balanceGravity - coastStatModifier - fireMod)*Time.deltaTime);
            }

            if(backwards) anims.SetFloat("coast-bal", -coastBal);
            else          anims.SetFloat("coast-bal", coastBal);

            transform.Rotate( transform.up, vc.move.x * turnSpeed * Time.deltaTime );

            animTurn = Mathf.MoveTowards(animTurn, vc.move.x, coastTurnAnimSmoothing);
            anims.SetFloat("turn", animTurn*Mathf.Min(speed/sprintSpeed, sprintSpeed) );
            anims.SetBool("crouch", vc.jump.isPressed);
            // Coasting sets jumpBuffer directly. CollideAndMove applies it later in the same
            // frame.
            if(vc.jump.wasReleased) {
                stickToGround = false;
                jumpBuffer = true;
            }

            //Exit conditions
            if(!grounded) {
                anims.SetBool("coasting", false);
                ChangeMoveState(MoveStates.Airborne);
                break;
            }

            anims.SetFloat("velocity", speed);

            DoAnyState();

            yield return null;
        }

        CoastStateExit();
    }

    /// <summary>
    /// Also called from Respawn, because StopAllCoroutines skips the call after the coasting loop.
    /// </summary>
    private void CoastStateExit() {
        sfx.StopUniCoast();
        anims.SetLayerWeight(anims.GetLayerIndex("CoastTricks"), 0f);
        anims.SetLayerWeight(anims.GetLayerIndex("Wheel"), 0f);
        anims.SetLayerWeight(anims.GetLayerIndex("Jumping"), jumpWeight);
        anims.SetFloat("turn", 0f);
        combo.EndCoast();
    }

    public void PlayGrindMountSFX() {
        sfx.PlayGrindMountOneShot();
    }

    /// <summary>
    /// Rides a grind chain. Setup carries speed over and starts combo and sound, then a 0.1 s lerp
    /// moves the rider from its position onto the rail while the rail point already advances. The
    /// main loop handles moving nodes, heel drag, balance, bumps and bails, slope, sparks,
    /// movement, reversal, node stepping and jumps.
    /// </summary>
    private IEnumerator DoGrindingState() {
        canJump = true;
        stickToGround = false;
        tc.GrabDone();
        tc.TrickDone();
        cc.followDirection = grindDirection;

        // A wall hit just before mounting does not cost speed, because the larger speed from
        // before the hit is used.
        if(Mathf.Abs(preCollisionSpeed) > Mathf.Abs(speed)) {
            speed = Mathf.Abs(preCollisionSpeed);
        }

        Vector3 startPos = transform.position;
        Vector3 targetPos = grindPos + transform.TransformVector(currentGrindOffset);

        float mountTime = 0.1f;
        float curLerpTime = 0f;

            float balGravBufferTime = 0.5f;
            float curBalBufferTime = 0f;

            // Vibration strength follows speed relative to sprintSpeed. For example, speed 3.75
            // gives 0.5.
            GameManager.Instance.DoVibration( 0, (speed)/sprintSpeed, -1f );
            combo.StartGrind(tc.grindTrick);

            //Lerp player onto grind at the start, but cameras don't know of target yet. Let them update to where new target is, then start lerp / start actual grind
            if(prevMovState == MoveStates.Riding) yield return null;


            sfx.SetGrindSurface(curGrindable.grindType);
            sfx.SetMountVolume();
            sfx.PlayGrindMount();
            onStartGrinding?.Invoke();

            DirectionInput.DirectionState startDir = vc.direction.state;
            bool balanceBuffer = true;
            // With dt 0.02 the mount takes 5 frames. The target moves with grindPos, so the lerp
            // ends on the advanced point plus the side offset.
            while(curLerpTime < mountTime) {
                curLerpTime += Time.deltaTime;
                if(curLerpTime > mountTime) curLerpTime = mountTime;
                float perc = curLerpTime/mountTime;

                transform.position = Vector3.Lerp( startPos, targetPos, perc );
                if(transform.rotation != grindRotation) transform.rotation = Quaternion.RotateTowards( transform.rotation, grindRotation, grindTurnSpeed *2* Time.deltaTime );

                // During the mount the rail point advances at half speed.
                grindPos += grindDirection*speed*0.5f*Time.deltaTime;
                targetPos = grindPos + transform.TransformVector(currentGrindOffset);

                cc.UpdateCamera();

                yield return null;
            }

            grindSparks.transform.rotation = Quaternion.LookRotation( grindDirection );
            grindSparks.transform.position = grindPos;


            // The from node and its position are remembered so a node that moves between frames
            // can be detected.
            GrindNode lastFrom = grindingFrom;
            Vector3 lastFromPos = grindingFrom.transform.position;
        while(movState == MoveStates.Grinding) {
            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) {
                GameManager.Instance.DoVibration( 0, 0, -1f );
                yield return null;
            }

            GameManager.Instance.DoVibration( 0, (speed)/sprintSpeed, -1f );

            sfx.SetGrindSpeed(speed);

            cc.followDirection = grindDirection;

            //Move to any case where start/end node moves
            if(grindingFrom == lastFrom && grindingFrom.transform.position != lastFromPos) {

                grindDirection = (grindingTo.transform.position - grindingFrom.transform.position).normalized;
                grindPos = Vector3.Lerp( grindingFrom.transform.position, grindingTo.transform.position, segmentProgress / segmentLength );
                Vector3 projGrindDirection = grindDirection;
                projGrindDirection.y = 0;
                grindRotation = Quaternion.LookRotation( backwards ? -projGrindDirection : projGrindDirection );
                grindSparks.transform.rotation = Quaternion.LookRotation( grindDirection );

                transform.position = grindPos;
                transform.rotation = grindRotation;
            }

            // Heel drag removes a fixed amount per frame, not scaled by time, and stops at 0
            // without reversing.
            if(vc.flip.isPressed && speed > 0) {
                speed -= grindHeelDrag;
                speed = Mathf.Max(speed, 0f);
            }

            float balAcceleration = 0f;

            // Wait until balance is back to straight before registering input
            if(balanceBuffer && vc.direction.state != startDir) {
                balanceBuffer = false;
            }
            else if(!balanceBuffer) balAcceleration = vc.move.x*grindBalAccel*Time.deltaTime;

            grindBalVelocity += balAcceleration;
            grindBal += grindBalVelocity*Time.deltaTime;

            transform.rotation = grindRotation;
            // Tilts the rider around the rail by grindBal * balRotationRange degrees. For example,
            // 0.5 * 30 gives 15 degrees, reset from grindRotation every frame.
            transform.RotateAround( grindPos, grindDirection, -grindBal*balRotationRange );


            // Bail, bump, or flat from Grind
            // Grind Tilt Corrections
            if(grindBal > 1f) {
                // Balance bump off grind
                if( (!backwards && grindSide == GrindSide.Right) || (backwards && grindSide == GrindSide.Right) ) {
                    speed *= unbalSpeedFactor;
                    // JumpFromGrind already switches to Airborne. The balance values set after it
                    // carry over to the next grind, where StartGrinding scales them again.
                    JumpFromGrind(1);
                    grindBal = unbalInitBal;
                    grindBalVelocity *= unbalVelocityFactor;
                    anims.SetBool( "bump", true );
                }
                else {
                    anims.SetInteger("bail-direction", (int)BailDirections.Forward);
                    ChangeMoveState( MoveStates.Bailing );
                }

                sfx.ResetParams();

                break;
            }
            if(grindBal < -1f) {
                // Balance bump off grind
                if( (!backwards && grindSide == GrindSide.Left) || (backwards && grindSide == GrindSide.Left) ) {
                    speed *= unbalSpeedFactor;
                    JumpFromGrind(-1);
                    grindBal = -unbalInitBal;
                    grindBalVelocity *= -unbalVelocityFactor;
                    anims.SetBool( "bump", true );
                }
                else {
                    anims.SetInteger("bail-direction", (int)BailDirections.Forward);
                    ChangeMoveState( MoveStates.Bailing );
                }

                sfx.ResetParams();

                break;
            }

            // Balance gravity starts 0.5 s into the grind. It uses sin(grindBal), which grows with
            // the tilt. Example: grindBal 0.5, grindBalGravity 0.2, stat 0.1 gives 0.479 * 0.1 =
            // 0.048 per second added to balance velocity.
            if(grindBal != 0f) {
                float balAccel = 0f;
                if(curBalBufferTime < balGravBufferTime) curBalBufferTime += Time.deltaTime;
                else {
                    float fireMod = GameManager.Instance.special.OnFire ?  grindFireModifier : 0f;
                    balAccel = Mathf.Sin(grindBal)*(grindBalGravity - grindStatModifier - fireMod)*Time.deltaTime;
                }

                grindBalVelocity += balAccel;
            }

            anims.SetFloat("grind-bal", grindBal);

            // Apply speed from slope
            if( Mathf.Abs(grindDirection.y) > slopeThreshold) {
                speed -= grindDirection.y*grindSlopeForce*Time.deltaTime;
            }

            // Sparks start above grindSparkSpeed and stop below it. At exactly that speed they
            // stay as they are.
            if(speed > grindSparkSpeed && !grindSparks.isPlaying) grindSparks.Play();
            else if(speed < grindSparkSpeed && grindSparks.isPlaying) grindSparks.Stop();

            // Progress is the dot product of (from node minus new point) with the direction, so it
            // is negative while the rider moves away from grindingFrom. The sign is removed below
            // before comparing with segmentLength.
            Vector3 tempPos = grindPos + grindDirection*speed*Time.deltaTime;
            segmentProgress = Vector3.Dot( grindingFrom.transform.position - tempPos, grindDirection );


            // Negative speed, from drag or slope, reverses the grind: the nodes swap, the
            // direction flips, backwards toggles, and speed restarts at 0. tempPos was already
            // computed, so this frame still moves slightly backward.
            if(speed < 0f) {
                backwards = !backwards;
                grindingBackward = !grindingBackward;
                speed = 0f;

                GrindNode temp = grindingFrom;
                grindingFrom = grindingTo;
                grindingTo = temp;

                grindDirection = -grindDirection;
                grindSparks.transform.rotation = Quaternion.LookRotation( grindDirection );

            }

            grindPos = tempPos;
            transform.position = grindPos + transform.TransformVector(currentGrindOffset);

            if(Mathf.Sign(segmentProgress) == -1) {
                segmentProgress = -segmentProgress;
            }

            // Past the end of the segment the node pair advances: prev when not grindingBackward,
            // next otherwise. Every GrindGapCheckpoint on the new from node fires.
            if(segmentProgress > segmentLength) {
                if(!grindingBackward) {
                    grindingFrom = grindingFrom.prev;
                    grindingTo = grindingTo.prev;
                }
                else {
                    grindingFrom = grindingFrom.next;
                    grindingTo = grindingTo.next;
                }

                var components = grindingFrom.GetComponents(typeof(GrindGapCheckpoint));
                foreach(GrindGapCheckpoint gc in components) {
                    gc.CheckpointGrinded();
                }

                segmentProgress = 0f;

                // No next node means the rail has ended. The rider leaves as airborne with
                // velocity along the last direction and movement restored.
                if(grindingTo == null) {
                    moveDirection = grindDirection;
                    velocity = moveDirection * speed;
                    grindingFrom = null;
                    grindingTo = null;
                    movementEnabled = true;

                    sfx.ResetParams();
                    ChangeMoveState(MoveStates.Airborne);


                    //Grinded off the end
                    break;
                }
                else {
                    grindDirection = grindingTo.transform.position - grindingFrom.transform.position;
                    segmentLength = grindDirection.magnitude;
                    grindDirection = grindDirection.normalized;
                    Vector3 projGrindDirection = grindDirection;
                    projGrindDirection.y = 0;
                    grindRotation = Quaternion.LookRotation( backwards ? -projGrindDirection : projGrindDirection );

                    // grindPos snaps to the new from node, so the distance past the old node's end
                    // is dropped.
                    grindPos = grindingFrom.transform.position;

                    grindSparks.transform.rotation = Quaternion.LookRotation( grindDirection );

                    // Velocity is projected onto the new direction so it follows bends in the
                    // rail.
                    velocity = Vector3.Project(velocity, grindDirection);
                }

            }

            if(grindSide == GrindSide.Top) anims.SetFloat("velocity", speed );

            anims.SetBool("crouch", vc.jump.isPressed);
            // JumpFromGrind switches to Airborne before the break, and GrindStateExit still runs
            // after the loop.
            if(vc.jump.wasReleased) {
                JumpFromGrind();
                break;
            }

            // lastFromPos is updated every frame so the node-movement check compares one frame
            // with the next.
            lastFromPos = grindingFrom.transform.position;
            if(grindingFrom != lastFrom) {
                lastFrom = grindingFrom;
            }

            cc.UpdateCamera();

            yield return null;
        }

        GameManager.Instance.player.StopVibration();
        GrindStateExit();
    }

    /// <summary>
    /// Levels the facing along the last rail direction and sets dismount to the grindable just
    /// left, which blocks an immediate re-grind of it until DismountGrind clears it.
    /// </summary>
    private void GrindStateExit() {
        anims.SetBool("grinding", false);
        Vector3 projGrindDirection = grindDirection;
        projGrindDirection.y = 0;
        transform.rotation = Quaternion.LookRotation( backwards ? -projGrindDirection : projGrindDirection );

        timeSinceDismount = 0f;
        sfx.PlayGrindDismount();
        dismount = curGrindable;
        combo.EndGrind();

        grindSparks.Stop();

        // A single grind button still held at exit updates the next grind trick for that button.
        if(vc.grindL.isPressed && !vc.grindR.isPressed) {
            tc.UpdateGrindTrick(ButtonInput.ButtonName.GrindL);
        }
        else if (vc.grindR.isPressed && !vc.grindL.isPressed) {
            tc.UpdateGrindTrick(ButtonInput.ButtonName.GrindR);
        }
    }

    /// <summary>
    /// Clears dismount and returns true once the rider is falling and dismountDelayTime has passed,
    /// or when no segment of that grindable is within dismountRadius. Otherwise it returns false.
    /// Example: dt 0.02, delay 0.2, so after 10 calls a falling rider is released.
    /// </summary>
    private bool DismountGrind() {
        if(velocity.y < 0 && timeSinceDismount >= dismountDelayTime) {
            dismount = null;
            return true;
        }
        timeSinceDismount += Time.deltaTime;

        Collider[] checkGrinds = Physics.OverlapSphere( transform.position + Vector3.up*0.15f, dismountRadius, grindLayer );

        if(checkGrinds != null) {
            for (int i = 0; i < checkGrinds.Length; i++) {

                var checkSeg = checkGrinds[i].GetComponent<GrindSegment>();

                if(checkSeg != null && checkSeg.owner == dismount) {
                    return false;
                }
            }
        }

        dismount = null;
        return true;
    }

    /// <summary>
    /// Leaves a grind with a buffered jump plus an optional nudge. forceNudge 0 takes the nudge
    /// from direction input: both axes when almost stopped, sideways only when moving, none without
    /// input. A nonzero forceNudge pushes along the rider's local x with that sign.
    /// </summary>
    private void JumpFromGrind( int forceNudge = 0 ) {
        // Pop and forward nudge

        if( forceNudge == 0) {
            if(Mathf.Abs(vc.move.magnitude) > moveDeadZone) {
                if(Mathf.Abs(speed) < 0.1f) {
                    // Example: grindNudgeIntensity 2 and input pointing right give local (2, 0,
                    // 0), turned into world space by the rider's rotation.
                    grindNudge = transform.TransformVector(new Vector3( vc.direction.ToVector().x, 0, vc.direction.ToVector().y) * grindNudgeIntensity);
                    grindNudgeBuffer = true;
                }
                else {
                    grindNudge = transform.TransformVector(new Vector3( vc.direction.ToVector().x, 0, 0f) * grindNudgeIntensity);
                    grindNudgeBuffer = true;
                }
            }
            else grindNudgeBuffer = false;
        }
        else {
            grindNudge = transform.TransformVector(new Vector3( forceNudge, 0, 0f) * grindNudgeIntensity);
            grindNudgeBuffer = true;
        }

        Jump();
        // The dismount timer shortens OnGround's ray for a short time after leaving the rail.
        StartDismountCollisionTimer();
        moveDirection = grindDirection;
        velocity = moveDirection * speed;
            grindingFrom = null;
            grindingTo = null;
            movementEnabled = true;
        sfx.ResetParams();
        ChangeMoveState(MoveStates.Airborne);
        //Jump out of grind with given speed
    }

    private bool DismountRailRide() {
        if(velocity.y < 0 && timeSinceDismount >= dismountDelayTime) {
            dismount = null;
            return true;
        }
        timeSinceDismount += Time.deltaTime;

        Collider[] checkGrinds = Physics.OverlapSphere( transform.position + Vector3.up*0.15f, dismountRadius, grindLayer );

        if(checkGrinds != null) {
            for (int i = 0; i < checkGrinds.Length; i++) {
                if(checkGrinds[i].GetComponent<GrindSegment>().owner == dismount) {
                    return false;
                }
            }
        }

        dismount = null;
        return true;
    }

    /// <summary>
    /// Like JumpFromGrind but reads vc.move instead of the direction state, and turns collision
    /// off. CollideAndMove turns collision back on once the rider no longer overlaps ground
    /// geometry.
    /// </summary>
    private void JumpFromRailRide( int forceNudge = 0 ) {
        // Pop and nudge off the rail

        if( forceNudge == 0) {
            if(Mathf.Abs(vc.move.magnitude) > moveDeadZone) {
                if(Mathf.Abs(speed) < 0.1f) {
                    grindNudge = transform.TransformVector(new Vector3( vc.move.x, 0, vc.move.y) * grindNudgeIntensity);
                    grindNudgeBuffer = true;
                }
                else {
                    grindNudge = transform.TransformVector(new Vector3( vc.move.x, 0, 0f) * grindNudgeIntensity);
                    grindNudgeBuffer = true;
                }
            }
            else grindNudgeBuffer = false;
        }
        else {
            grindNudge = transform.TransformVector(new Vector3( forceNudge, 0, 0f) * grindNudgeIntensity);
            grindNudgeBuffer = true;
        }

        Jump();
        StartDismountCollisionTimer();
        moveDirection = grindDirection;
        velocity = moveDirection * speed;
        grindingFrom = null;
        grindingTo = null;
        movementEnabled = true;
        collisionEnabled = false;
        ChangeMoveState(MoveStates.Airborne);
    }

    /// <summary>
    /// Only grindables with Sides.Both can be ridden. The grindable just left is refused only when
    /// the previous state was RailRiding, and the first suitable segment decides the result.
    /// </summary>
    private bool TryRailRide() {
        Collider[] grindables = Physics.OverlapSphere( transform.position + Vector3.up*0.15f, grindRadius, grindLayer );

        if(grindables != null) {
            for (int i = 0; i < grindables.Length; i++) {
                var grind = grindables[i].GetComponent<GrindSegment>();
                if(grind != null && grind.owner.grindableSides == Grindable.Sides.Both) {

                    //Disallow rides of the same rail if dismounting
                    if(prevMovState == MoveStates.RailRiding && grind.owner == dismount) {
                        return false;
                    }

                    if (StartRailRiding(grind)) {
                        return true;
                    }
                    else break;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Sets up a rail ride much like StartGrinding but without side choice, balance scaling,
    /// railBoost or a side offset. It sets dismount to the target at once, and DoAirborneState
    /// reads rideTarget to confirm the switch.
    /// </summary>
    private bool StartRailRiding( GrindSegment grindSegment ) {
        rideTarget = grindSegment.owner;
        curGrindable = grindSegment.owner;

        Vector3 linePos = ClosestSegmentPoint( grindSegment, transform.position );

        // Speed becomes its absolute value, and travel direction comes from the angle test below.
        speed = speed < 0 ? -speed : speed;

        // If front is within direction, keep going, otherwise reverse direction of the ride
        float grindSideAngle = Vector3.Angle( velocity, grindSegment.front.Value.transform.position - grindSegment.back.Value.transform.position );

        grindDirection = (grindSegment.front.Value.transform.position - grindSegment.back.Value.transform.position).normalized;

        if(grindSideAngle < 90) {
            grindingBackward = false;
        }
        else {
            grindingBackward = true;
            grindDirection = -grindDirection;
        }

        UpdateHeading();
        anims.SetBool("backwards", backwards);

        velocity = Vector3.Project(velocity, grindDirection);
        Vector3 projGrindDirection = grindDirection;
        projGrindDirection.y = 0;
        grindRotation = Quaternion.LookRotation( backwards ? -projGrindDirection : projGrindDirection );
        rideRotation = grindRotation;

        transform.rotation = grindRotation;
        moveDirection = backwards ? -transform.forward : transform.forward;

        ridePos = linePos;

        if(!grindingBackward) {
            grindingFrom = grindSegment.back.Value;
            grindingTo = grindSegment.front.Value;
        }
        else {
            grindingFrom = grindSegment.front.Value;
            grindingTo = grindSegment.back.Value;
        }

        Vector3 sideDirection = Vector3.Cross(grindSegment.direction, Vector3.up);
        if(grindSegment.owner.grindableSides == Grindable.Sides.Left) {
            ridePos += sideDirection.normalized * 0.1f;
        }
        else if(grindSegment.owner.grindableSides == Grindable.Sides.Right) {
            ridePos += -sideDirection.normalized * 0.1f;
        }

        DoGrindGapCheckpoints();

        anims.SetBool("railriding", true);

        grindPos = ridePos;
        currentGrindOffset = Vector3.zero;
        dismount = rideTarget;

        movementEnabled = false;

        return true;
    }

    /// <summary>
    /// Rides a rail on the ground-riding model. A mount lerp is followed by a loop in which stick
    /// input speeds up or slows the rider along the rail under a cap and constant friction, balance
    /// tips like grinding, and the end of the chain, a tip past ±1 or a jump leaves the rail.
    /// </summary>
    private IEnumerator DoRailRiding() {
        canJump = true;
        stickToGround = true;
        tc.GrabDone();
        tc.TrickDone();
        cc.followDirection = grindDirection;

        if(Mathf.Abs(preCollisionSpeed) > Mathf.Abs(speed)) {
            speed = Mathf.Abs(preCollisionSpeed);
        }

        Vector3 startPos = transform.position;
        Vector3 targetPos = grindPos;

        float mountTime = 0.1f;
        float curLerpTime = 0f;

        float balGravBufferTime = 0.5f;
        float curBalBufferTime = 0f;

        onStartRailRiding?.Invoke();

        DirectionInput.DirectionState startDir = vc.direction.state;
        bool balanceBuffer = true;
        while(curLerpTime < mountTime) {
            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) yield return null;

            curLerpTime += Time.deltaTime;
            if(curLerpTime > mountTime) curLerpTime = mountTime;
            float perc = curLerpTime/mountTime;

            transform.position = Vector3.Lerp( startPos, targetPos, perc );
            if(transform.rotation != rideRotation) transform.rotation = Quaternion.RotateTowards( transform.rotation, rideRotation, grindTurnSpeed *2* Time.deltaTime );

            grindPos += grindDirection*speed*0.5f*Time.deltaTime;
            targetPos = grindPos + transform.TransformVector(currentGrindOffset);

            cc.UpdateCamera();

            yield return null;
        }

        while(movState == MoveStates.RailRiding) {
            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) yield return null;

            cc.followDirection = grindDirection;

            if(sfx.isPlaying && Mathf.Abs(speed) < 0.2f) {
                sfx.StopUniPedal();
            }
            else if(!sfx.isPlaying && Mathf.Abs(speed) > 0.2f) {
                sfx.PlayUniPedal();
            }

            sfx.SetPedalSpeed(Mathf.Abs(speed));

            float balAcceleration = 0f;

            // CollideAndMove does not run here, so jump charge is kept up in this loop.
            if(vc.jump.isPressed && jumpCharge != jumpChargeTime) {
                jumpCharge += Time.deltaTime;
                if(jumpCharge > jumpChargeTime) {
                    jumpCharge = jumpChargeTime;
                }
            }
            else if (vc.jump.isReleased && jumpCharge != 0f) {
                jumpCharge -= Time.deltaTime;
                if(jumpCharge < 0f) {
                    jumpCharge = 0;
                }
            }

            anims.SetLayerWeight(jumpingLayer, jumpCharge/jumpChargeTime);

            speedFireMod = GameManager.Instance.special.OnFire ? speedFireModifier : 0;
            // The cap is never below the current speed. For example, speed 9 against a normal cap
            // of 6.75 gives a cap of 9, so the clamp never lowers the speed; only friction and
            // slope do.
            speedCap = Mathf.Max(speed, (vc.jump.isPressed ? sprintSpeed : baseSpeed) + speedStatModifier + speedFireMod);

            // When backwards, facing is opposite to grindDirection, so forward input lowers speed
            // and moves the rider the way it faces.
            if(backwards) speed -= accel * vc.move.y * Time.deltaTime;
            else          speed += accel * vc.move.y * Time.deltaTime;

            speed = Mathf.Clamp(speed, -speedCap, speedCap);

            // Wait until balance is back to straight before registering input
            if(balanceBuffer && vc.direction.state != startDir) {
                balanceBuffer = false;
            }
            else if(!balanceBuffer) balAcceleration = vc.move.x*grindBalAccel*Time.deltaTime;

            // Friction always applies here, using the same zero-crossing rule as on the ground.
            if (Mathf.Abs(speed) > 0f) {
                float speedSign = Mathf.Sign(speed);
                speed -= speedSign * friction * Time.deltaTime;
                if (speed != 0f && speedSign != Mathf.Sign(speed)) speed = 0f;
            }

            grindBalVelocity += balAcceleration;
            grindBal += grindBalVelocity*Time.deltaTime;

            transform.rotation = grindRotation;
            transform.RotateAround( grindPos, grindDirection, -grindBal*balRotationRange );

            // Balance bump off the rail
            if(Mathf.Abs(grindBal) > 1f) {
                speed *= unbalSpeedFactor;
                grindBal = Mathf.Sign(grindBal)*unbalInitBal;
                grindBalVelocity *= Mathf.Sign(grindBal)*unbalVelocityFactor;
                JumpFromRailRide((int)Mathf.Sign(grindBal));
                break;
            }

            if(grindBal != 0f) {
                float balAccel = 0f;
                if(curBalBufferTime < balGravBufferTime) curBalBufferTime += Time.deltaTime;
                else {
                    float fireMod = GameManager.Instance.special.OnFire ?  grindFireModifier : 0f;
                    balAccel = Mathf.Sin(grindBal)*(grindBalGravity - grindStatModifier - fireMod)*Time.deltaTime;
                }

                grindBalVelocity += balAccel;
            }

            anims.SetFloat("grind-bal", grindBal);

            // Apply speed from slope
            speed -= grindDirection.y*grindSlopeForce*Time.deltaTime;

            Vector3 tempPos = grindPos + grindDirection*speed*Time.deltaTime;
            segmentProgress = Vector3.Dot( grindingFrom.transform.position - tempPos, grindDirection );

            if(speed < 0f) {
                backwards = !backwards;
                grindingBackward = !grindingBackward;
                grindDirection = -grindDirection;
                speed = 0f;

                GrindNode temp = grindingFrom;
                grindingFrom = grindingTo;
                grindingTo = temp;
            }

            grindPos = tempPos;
            transform.position = grindPos;
            // The animator gets speed signed by facing, so riding backwards shows negative
            // velocity.
            anims.SetFloat("velocity", backwards ? -speed : speed);
            transform.position = grindPos + transform.TransformVector(currentGrindOffset);

            if(Mathf.Sign(segmentProgress) == -1) {
                segmentProgress = -segmentProgress;
            }

            if(segmentProgress > segmentLength) {
                if(!grindingBackward) {
                    grindingFrom = grindingFrom.prev;
                    grindingTo = grindingTo.prev;
                }
                else {
                    grindingFrom = grindingFrom.next;
                    grindingTo = grindingTo.next;
                }

                var components = grindingFrom.GetComponents(typeof(GrindGapCheckpoint));
                foreach(GrindGapCheckpoint gc in components) {
                    gc.CheckpointGrinded();
                }

                if(grindingTo == null) {
                    moveDirection = grindDirection;
                    velocity = moveDirection * speed;
                    grindingFrom = null;
                    grindingTo = null;
                    movementEnabled = true;

                    sfx.ResetParams();
                    ChangeMoveState(MoveStates.Airborne);

                    //Rode off the end
                    break;
                }
                else {
                    grindDirection = grindingTo.transform.position - grindingFrom.transform.position;
                    segmentLength = grindDirection.magnitude;
                    grindDirection = grindDirection.normalized;
                    Vector3 projGrindDirection = grindDirection;
                    projGrindDirection.y = 0;
                    grindRotation = Quaternion.LookRotation( backwards ? -projGrindDirection : projGrindDirection );

                    grindPos = grindingFrom.transform.position;

                    grindSparks.transform.rotation = Quaternion.LookRotation( grindDirection );

                    velocity = Vector3.Project(velocity, grindDirection);
                }
            }

            if(grindSide == GrindSide.Top) anims.SetFloat("velocity", backwards ? -speed : speed );

            anims.SetBool("crouch", vc.jump.isPressed);
            if(vc.jump.wasReleased) {
                JumpFromRailRide();
                break;
            }

            cc.UpdateCamera();

            yield return null;
        }

        RailRidingStateExit();
    }

    /// <summary>
    /// Sets dismount to the rail just left and resets timeSinceDismount, just as GrindStateExit
    /// does. Respawn also calls this.
    /// </summary>
    private void RailRidingStateExit() {
        sfx.StopUniPedal();
        anims.SetBool("railriding", false);
        Vector3 projGrindDirection = grindDirection;
        projGrindDirection.y = 0;
        transform.rotation = Quaternion.LookRotation( backwards ? -projGrindDirection : projGrindDirection );

        timeSinceDismount = 0f;
        dismount = curGrindable;
        combo.EndRailRide();
    }

    /// <summary>
    /// Stopping any running timer first keeps two timers from clearing the flag at different times.
    /// </summary>
    private void StartDismountCollisionTimer() {
        if(DismountCollisionTimer != null) StopCoroutine(DismountCollisionTimer);
        DismountCollisionTimer = StartCoroutine(DoDismountCollisionTimer());
    }
    /// <summary>
    /// Keeps OnGround's short ray for up to dismountColAdjustTime while the rider is Grinding or
    /// Airborne. Any other state ends it early.
    /// </summary>
    public IEnumerator DoDismountCollisionTimer() {
        adjustDismountCollision = true;

        float curDismountTime = 0f;
        while(curDismountTime < dismountColAdjustTime && (movState == MoveStates.Grinding || movState == MoveStates.Airborne)) {
            curDismountTime += Time.deltaTime;
            yield return null;
        }

        adjustDismountCollision = false;

        yield return null;
    }

    /// <summary>
    /// Air state. Setup before the first yield resets airtime and wall reflection and runs during
    /// ChangeMoveState. The loop handles late jumps, twist and fall tracking, then checks exits in
    /// order: single grind button (grind or wall tap), both grind buttons (rail ride), jump with
    /// down (footplant), and ground contact (Land). DoAnyState runs last.
    /// </summary>
    private IEnumerator DoAirborneState() {
        tc.InitDirectionBuffer( vc.direction.state );
        tc.InitButtonBuffer();

        cc.followDirection = velocity.normalized;

        anims.SetLayerWeight(jumpingLayer, 0f);

        airtime = 0f;
        didWallReflection = false;

        // After a footplant bounce, another plant has to wait for airtime past fastplantWindow.
        if(prevMovState == MoveStates.Footplanting) {
            canFastplant = false;
        }

        yield return null;
        while(movState == MoveStates.Airborne) {

            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) yield return null;
            airtime += Time.deltaTime;

            // A jump released shortly after leaving the ground still fires while airtime is within
            // jumpAssistTime. Once past it, canJump is cleared for the rest of the air time.
            if(canJump) {
                if(airtime > jumpAssistTime) {
                    canJump = false;
                }
                else if( vc.jump.wasReleased ) {
                    Jump();
                }
            }

            ApplyTwist();

            // lastPos was saved by the previous CollideAndMove, so this is one frame's vertical
            // travel. Example: a 0.1 drop adds -0.1 to fallHeight.
            lastYTravelDistance = (transform.position.y - lastPos.y);
            fallHeight += lastYTravelDistance < 0f ? lastYTravelDistance : 0f;

            //Exit conditiosn
            if( (vc.grindR.isPressed && !vc.grindL.isPressed) || (vc.grindL.isPressed && !vc.grindR.isPressed) ) {
                // Checking the dismount first can clear it, letting TryGrinding accept the
                // grindable that was just left.
                if(dismount != null) {
                    DismountGrind();
                }

                if( TryGrinding() ) {
                    ChangeMoveState(MoveStates.Grinding);
                    break;
                }
                else if( tc.canTrick && tc.DoubleTapped(ButtonInput.ButtonName.GrindL) && WalltapCheck(transform.position, DirectionInput.DirectionState.L)) {
                    anims.SetInteger("wallplant-side", -1);
                    ChangeMoveState( MoveStates.Walltapping );
                    break;
                }
                else if( tc.canTrick && tc.DoubleTapped(ButtonInput.ButtonName.GrindR) && WalltapCheck(transform.position, DirectionInput.DirectionState.R)) {
                    anims.SetInteger("wallplant-side", 1);
                    ChangeMoveState( MoveStates.Walltapping );
                    break;
                }
            }
            else if(vc.grindR.isPressed && vc.grindL.isPressed) {
                // If I start a rail ride
                if(dismount != null) {
                    DismountGrind();
                }
                if(TryRailRide()) {
                    // rideTarget is set by StartRailRiding, and clearing it here keeps it from
                    // counting again later.
                    if(rideTarget != null) {
                        stickToGround = false;
                        combo.StartRailRide();
                        rideTarget = null;
                        movementEnabled = true;
                        stickToGround = true;
                        ChangeMoveState(MoveStates.RailRiding);
                        break;
                    }
                }
            }
            else if(vc.jump.isPressed) {
                if(tc.canTrick && tc.IsPressed(ButtonInput.ButtonName.Jump) && vc.direction.state == DirectionInput.DirectionState.D) { // Footplanting
                    // A footplant is allowed once per landing (canFastplant) or any time after
                    // fastplantWindow.
                    if(canFastplant || airtime > fastplantWindow) {
                        canFastplant = false;
                        ChangeMoveState( MoveStates.Footplanting );
                        break;
                    }
                }
                if(dismount != null) {
                    DismountGrind();
                }
            }


            // Ground contact is handled here only while collision is on, so a rider that jumped
            // off a rail ride cannot land until CollideAndMove re-enables collision.
            if(OnGround() && collisionEnabled) {
                if(Land()) {
                        // Example: falling 3 with maxFallHeight 5 gives 0.6. Falling 0.5 gives
                        // 0.1, which the clamp raises to 0.2.
                        float vibLerpTime = Mathf.Abs(fallHeight)/maxFallHeight;
                        vibLerpTime = Mathf.Clamp( vibLerpTime, 0.2f, 1f );
                        GameManager.Instance.DoVibration( 0, vibLerpTime, 0.2f ); //Vibration clean on land
                        fallHeight = 0;

                    sfx.PlayUniLandSoft();

                    if(vc.coast.isPressed) {
                        ChangeMoveState(MoveStates.Coasting);
                        break;
                    }
                    else {
                        combo.Land();
                        ResetBalance();
                        ChangeMoveState(MoveStates.Riding);
                        break;
                    }

                }
                else {
                    ChangeMoveState(MoveStates.Bailing);
                    break;
                }

            }

            DoAnyState();

            yield return null;
        }

        anims.SetLayerWeight(anims.GetLayerIndex("AirTricks"), 0f);

    }

    /// <summary>
    /// Only buffers the jump. The next CollideAndMove applies the impulse, so a state that calls
    /// this must keep running DoAnyState or switch to one that does.
    /// </summary>
    private void Jump() {
        stickToGround = false;
        jumpBuffer = true;
    }

    /// <summary>
    /// Written by OnGround, DoGroundSticking and the jump code.
    /// </summary>
    public bool grounded { get; private set; }

    /// <summary>
    /// OnGround sets groundPoint to zero on a miss, so the coroutine starts only after a real
    /// ground hit.
    /// </summary>
    internal void FallToGround() {
        if(OnGround() && groundPoint != zeroPoint) StartCoroutine( DoFallToGround() );
    }

    internal void StandUpright() {
        StartCoroutine( DoStandUpright() );
    }

    public IEnumerator DoFallToGround() {
        //Lerp viewModel to be parallel to ground normal at time of function call

        Quaternion start = viewModel.rotation;
        // Target rotation turns the view model's up axis onto groundNormal while keeping its
        // heading. The model is also placed at groundPoint.
        Quaternion target = Quaternion.FromToRotation(viewModel.up, groundNormal) * viewModel.rotation;

        float lerpTime = 1.5f;
        float curTime = 0f;
        float perc = 0f;

        while(curTime < lerpTime) {
            curTime += Time.deltaTime;
            if(curTime > lerpTime) curTime = lerpTime;

            perc = curTime/lerpTime;

            viewModel.rotation = Quaternion.Slerp( start, target, perc );
            viewModel.position = groundPoint;
        }

        yield return null;
    }

    public IEnumerator DoStandUpright() {
        //Lerp viewModel to be upright

        Quaternion start = viewModel.rotation;
        // Target rotation brings the view model's up axis back to world up while keeping its
        // heading.
        Quaternion target = Quaternion.FromToRotation(viewModel.up, Vector3.up) * viewModel.rotation;

        float lerpTime = 1.5f;
        float curTime = 0f;
        float perc = 0f;

        while(curTime < lerpTime) {
            curTime += Time.deltaTime;
            if(curTime > lerpTime) curTime = lerpTime;

            perc = curTime/lerpTime;

            viewModel.rotation = Quaternion.Slerp( start, target, perc );
            viewModel.position = groundPoint;
        }

        yield return null;
    }

    /// <summary>
    /// Setup before the first yield stops the rider, resets both balance systems to initBalvel and
    /// starts the bail animation. The loop only keeps running CollideAndMove so the body still
    /// falls and collides, until DoBailDone switches to Recovering.
    /// </summary>
    private IEnumerator DoBailingState() {
        OnGround();
        anims.SetLayerWeight(jumpingLayer, 0f);
        movementEnabled = false;
        jumpBuffer = false;
        // With speed 0, the ground step in CollideAndMove gives no horizontal velocity. A bail in
        // the air still falls under gravity.
        speed = 0f;

        coastBal = 0f;
        grindBal = 0f;
        balVelocity = initBalvel;
        grindBalVelocity = initBalvel;
        anims.SetFloat("velocity", 1f);
        anims.SetBool("crouch", false);
        anims.SetBool("coasting", false);
        anims.SetBool("grounded", true);
        anims.SetBool("backwards", backwards);
        anims.SetBool("bail", true);
        anims.SetTrigger("bail-trigger");
        GameManager.Instance.DoVibration( 0, 1f, 0.5f );
        tc.ClearBufferedTrick();

        yield return null;

        combo.Bail();

        // The bail sound uses the coasting version when the bail came from Coasting.
        if(prevMovState == MoveStates.Coasting) {
            sfx.PlayBail(true);
        }
        else {
            sfx.PlayBail(false);
        }

        while(movState == MoveStates.Bailing) {
            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) yield return null;

            DoAnyState();

            yield return null;
        }

    }

    public void ForceBail() {
        ChangeMoveState(MoveStates.Bailing);
    }

    /// <summary>
    /// Balance velocities restart at initBalvel rather than 0, so balance drifts a little from the
    /// start.
    /// </summary>
    public void ResetBalance() {
        coastBal = 0f;
        grindBal = 0f;
        balVelocity = initBalvel;
        grindBalVelocity = initBalvel;
    }

    /// <summary>
    /// The bail sound and blood effect play only when the ground ray hits at that moment.
    /// </summary>
    public void BailImpact() {
        if(OnGround()) {
            sfx.PlayBailVox();
            bailBlood.Play();
        }
    }

    public void BailDone() {
        StartCoroutine( DoBailDone() );
    }

    /// <summary>
    /// Waits until the rider is on the ground, then switches to Recovering. The loop condition then
    /// fails and the coroutine ends.
    /// </summary>
    private IEnumerator DoBailDone() {
        while( movState == MoveStates.Bailing ) {
            //Check if bail over
            if(!OnGround()) yield return null;
            else {
                anims.SetBool("bail", false);
                ChangeMoveState(MoveStates.Recovering);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Each press of any button adds recBoost to the recovery animation speed, which decays back to
    /// the base. Example: two presses give 1.75 + 0.8 = 2.55, and one second later 2.5.
    /// RecoveryDone ends the state.
    /// </summary>
    private IEnumerator DoRecoveringState() {
        float curRecSpeed = baseRecSpeed;

        yield return null;
        while(movState == MoveStates.Recovering) {

            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) yield return null;

            if(vc.any.wasPressed) {
                curRecSpeed += recBoost;
            }

            if(curRecSpeed > baseRecSpeed) {
                curRecSpeed -= recDeccel*Time.deltaTime;
                curRecSpeed = Mathf.Max(curRecSpeed, baseRecSpeed);
            }

            anims.SetFloat("recovery-speed", curRecSpeed);

            yield return null;
        }

    }

    /// <summary>
    /// Only this call re-enables movement after a bail and returns to Riding.
    /// </summary>
    public void RecoveryDone() {
        movementEnabled = true;
        ChangeMoveState(MoveStates.Riding);
    }

    /// <summary>
    /// Unlike the other states, there is no yield before the loop, so the first DoAnyState runs
    /// inside ChangeMoveState.
    /// </summary>
    private IEnumerator DoGrabbingState() {
        while(movState == MoveStates.Grabbing) {

            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) yield return null;

            //Exit conditiosn
            if(vc.jump.wasReleased) {
                jumpBuffer = true;
            }

            DoAnyState();

            yield return null;
        }
    }

    private IEnumerator DoFlattingState() {
        // for when the character hits a greedy trick at the end of grinds.
        yield return null;

        while(movState == MoveStates.Flatting) {

            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) yield return null;

            //Exit conditiosn
            if(vc.jump.wasReleased) {
                jumpBuffer = true;
            }

            DoAnyState();

            yield return null;
        }
    }

    ///Footplanting vars
    private float footplantDist = 0.5f;
    [SerializeField]
    private float footplantBoost = 0.4f;
    /// <summary>
    /// Footplant timeline after impact: until bounceTime the rider moves onto the impact point,
    /// until bounceBufferTime a released jump bounces, and after that the rider bails. Example:
    /// 0.07 and 0.3, so a release at 0.2 bounces and none by 0.3 bails.
    /// </summary>
    [SerializeField]
    [Tooltip("Time footplant takes from impact to bounce")]
    private float bounceTime = 0.07f;
    [SerializeField]
    [Tooltip("The window in which safely bouncing from footplant is allowed")]
    private float bounceBufferTime = 0.3f;

    /// <summary>
    /// Clearing a running effect first makes it restart at the new spot.
    /// </summary>
    private void PlayImpactFX( Vector3 pos, Vector3 rot ) {
        wallImpactFX.transform.position = pos;
        wallImpactFX.transform.rotation = Quaternion.LookRotation(rot, Vector3.up);
        if(wallImpactFX.isPlaying) wallImpactFX.Clear();
        wallImpactFX.Play();
    }

    public void FootplantDone() {
        canFastplant = true;
    }

    private float curBounceTimer = 0f;
    private bool canBounce = false;

    private bool canFastplant = false;

    /// <summary>
    /// Applies the same impulse formula as a buffered jump right away instead of through
    /// jumpBuffer. When grounded, the position moves one frame's step with the new velocity.
    /// </summary>
    private void JumpFromFootplant() {
        Vector3 resetVel = velocity;

        if(resetVel.y < 0f) resetVel = new Vector3(resetVel.x, resetVel.y*0.1f, resetVel.z);

        float fireMod = GameManager.Instance.special.OnFire ? jumpFireModifier : 0f;
        resetVel += transform.up*(jumpSpeed + jumpStatModifier + fireMod)*(minJumpPercent+jumpCharge/jumpChargeTime*(1f - minJumpPercent));

        if(grounded) {
            grounded = false;
            transform.position += resetVel * Time.deltaTime;
        }

        jumpBuffer = false;
        canJump = false;
        anims.SetBool("grounded", grounded);

        velocity = resetVel;
    }

    /// <summary>
    /// Before impact the rider twists at 30% and falls normally while a ray or OnGround finds the
    /// surface. After impact the timer phases of bounceTime and bounceBufferTime decide between a
    /// bounce back into the air and a bail.
    /// </summary>
    private IEnumerator DoFootplantingState() {

        tc.canTrick = false;
        tc.TrickDone();

        movementEnabled = false;
        canBounce = true;

        anims.SetBool("bounce", false);
        anims.SetBool("footplanting", true);

        curBounceTimer = 0f;

        bool impact = false;
        Vector3 initialImpactPos = Vector3.zero;
        Vector3 targetImpactPos = Vector3.zero;
        Vector3 impactNormal = Vector3.zero;

        yield return null;
        while(movState == MoveStates.Footplanting) {

            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) yield return null;

            // Refreshes grounded and groundHit here because CollideAndMove runs only later in this
            // frame.
            OnGround();

            anims.SetBool("grounded", grounded);

            if(!impact) {

                ApplyTwist(0.3f);

                // Check to see if the player hit anythign then leap to the point of collision once instead of doing dgz checks
                RaycastHit hit;
                Ray checkRay = new Ray(transform.position, Vector3.down);
                // A ground hit already made takes the impact below, so it fires only once.
                if(!grounded && Physics.Raycast( checkRay, out hit, footplantDist, groundLayer)) {
                    initialImpactPos = transform.position;
                    targetImpactPos = hit.point;
                    impactNormal = hit.normal;
                    impact = true;
                    anims.SetBool("impact", true);

                    sfx.PlayFootplant();

                    FootplantGapTrigger fgt = hit.collider.GetComponent<FootplantGapTrigger>();
                    if(fgt != null) {
                        fgt.Fire();
                    }

                    FootplantTrigger ft = hit.collider.GetComponent<FootplantTrigger>();
                    if(ft != null) {
                        ft.Fire();
                    }
                }

                // A ground hit from OnGround uses groundHit's collider for the triggers, just as
                // the ray hit above uses its own.
                if(grounded) {
                        initialImpactPos = transform.position;
                        targetImpactPos = groundPoint;
                        impactNormal = groundNormal;
                        impact = true;
                        anims.SetBool("impact", true);

                        sfx.PlayFootplant();

                        var fgt = groundHit.collider.GetComponent<FootplantGapTrigger>();
                        if(fgt != null) {
                            fgt.Fire();
                        }

                        var ft = groundHit.collider.GetComponent<FootplantTrigger>();
                        if(ft != null) {
                            ft.Fire();
                        }
                }

                //Exit Conditions
                if(vc.jump.wasReleased) {
                    anims.SetBool("footplanting", false);
                    movementEnabled = true;
                    ChangeMoveState(MoveStates.Airborne);
                    break;
                }

                DoAnyState();

                yield return null;

                continue;
            }

            curBounceTimer += Time.deltaTime;

            if(curBounceTimer < bounceTime) {
                // Moves the rider from the position at impact to the hit point over bounceTime.
                // The camera is updated by hand because DoAnyState does not run in this phase.
                if(impact && transform.position != targetImpactPos) {
                    transform.position = Vector3.Lerp( initialImpactPos, targetImpactPos, Mathf.Min(curBounceTimer/bounceTime, 1f) );
                    cc.UpdateCamera();
                }


                ApplyTwist(0.1f);

                yield return null;

                continue;
            }
            else if (curBounceTimer < bounceBufferTime) {
                //Exit condiitons
                if(vc.jump.isReleased) {
                    canBounce = false;
                    anims.SetBool("impact", false);
                    anims.SetBool("bounce", true);
                    PlayImpactFX(transform.position, Vector3.up);


                    // The new direction is the facing projected onto the impact surface, and speed
                    // takes the sign set by UpdateHeading.
                    Vector3 groundMove = Vector3.ProjectOnPlane( transform.forward, impactNormal );
                    moveDirection = groundMove.normalized;
                    UpdateHeading();
                    if(backwards) {
                        if(speed > 0) speed *= -1;
                    }
                    else if(speed < 0) speed *= -1;

                    velocity = moveDirection*speed;

                    JumpFromFootplant();

                    // The boost is added after the jump, so it affects later ground speed, not
                    // this jump's velocity.
                    speed += footplantBoost;

                    onDoFootplant?.Invoke();

                    // airtime still holds the value from the preceding airborne state, which
                    // decides between a fastplant and a plain footplant.
                    if(airtime < fastplantWindow)
                        tc.DoFastplant();
                    else
                        tc.DoFootplant();

                    movementEnabled = true;
                    GameManager.Instance.DoVibration(0, 0.6f, 0.2f);

                    // A rail near the bounce point becomes dismount, so the rider does not grind
                    // it straight away.
                    GrindSegment nearRail = GetNearbyRail();
                    if(nearRail != null) {
                        dismount = nearRail.owner;
                    }

                    ChangeMoveState(MoveStates.Airborne);
                    break;
                }
            }
            else {
                canBounce = false;
                anims.SetBool("impact", false);
                anims.SetBool("bounce", true);
                GameManager.Instance.DoVibration(0, 0.6f, 0.2f);
                speed = 0f;
                velocity = moveDirection*speed;

                onBailFootplant?.Invoke();

                ChangeMoveState( MoveStates.Bailing );
                DoAnyState();
                yield return null;
                break;
            }


            yield return null;
        }

        // The camera follows the travel direction, reversed when backwards, after any exit from
        // the footplant.
        cc.followDirection = backwards ? -moveDirection : moveDirection;
        canBounce = false;
        anims.SetBool("footplanting", false);
    }

    public void FootplantImpactOver() {
        canBounce = false;
    }

    /// Wallplanting vars
    [SerializeField]
    private float wallplantVelocityFactor;

    /// <summary>
    /// Lerps the rider onto adjustedTapPoint, reflects the facing along the wall, pushes off along
    /// the wall normal and buffers a jump. Then, for one frame, it fires the wall's trigger
    /// components and switches to Airborne, which applies the jump.
    /// </summary>
    private IEnumerator DoWalltappingState() {
        tc.canTrick = false;

        anims.SetBool("wallplanting", true);

        float curLerp = 0;
        Vector3 startPos = transform.position;
        Vector3 plantPos = adjustedTapPoint;

        float lerpLength = (startPos - plantPos).magnitude;
        // Example: 0.5 to the wall at velocity 8 uses max(10, 8) = 10, so the lerp lasts 0.05 s.
        float plantLerpTime = lerpLength / Mathf.Max(minWalltapVelocity, velocity.magnitude);

        while(curLerp < plantLerpTime) {

            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) yield return null;

            curLerp += Time.deltaTime;
            if(curLerp > plantLerpTime) curLerp = plantLerpTime;

            transform.position = Vector3.Lerp( startPos, plantPos, curLerp/plantLerpTime);

            DoAnyState();

            yield return null;
        }
        UpdateHeading();

        DoWallReflection();
        tc.DoWallplant();

        onDoWallplant?.Invoke();

        // Recorded for WalltapCheck's grace time against tapping the same wall again.
        lastTapTime = Time.timeSinceLevelLoad;

        // moveDirection is not normalized after this, so plantBounce also scales the exit
        // velocity. Example: plantBounce 0.5 on a unit direction gives length about 1.118, then
        // times |velocity| and wallplantVelocityFactor.
        moveDirection += tapNormal * plantBounce;

        Vector3 lookDir = backwards ? -moveDirection : moveDirection;
        lookDir.y = 0;
        transform.rotation = Quaternion.LookRotation(lookDir);

        velocity = moveDirection * velocity.magnitude * wallplantVelocityFactor;

        Jump();

        sfx.PlayWalltap();

        movementEnabled = true;
        GameManager.Instance.DoVibration(0, 0.6f, 0.2f);

        PlayImpactFX(tapPoint, tapNormal);

        yield return null;
        while(movState == MoveStates.Walltapping) {
            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) yield return null;

            if(tapCollider != null) {
                var wallplantTrigger = tapCollider.GetComponent<WallplantTrigger>();
                if(wallplantTrigger != null) {
                    wallplantTrigger.Trigger();
                }
                var gapCheckpoint = tapCollider.GetComponent<WallGapCheckpoint>();
                if(gapCheckpoint != null) {
                    gapCheckpoint.CheckpointTapped();
                }
                var gapTrigger = tapCollider.GetComponent<WallGapTrigger>();
                if(gapTrigger != null) {
                    gapTrigger.Fire();
                }
                var wallplantSFX = tapCollider.GetComponent<WallplantSFX>();
                if(wallplantSFX != null) {
                    wallplantSFX.Play();
                }
            }

            // A rail near the wall becomes dismount so the rider does not grind it right after the
            // tap.
            GrindSegment nearRail = GetNearbyRail();
            if(nearRail != null) {
                dismount = nearRail.owner;
            }


            ChangeMoveState(MoveStates.Airborne);
            yield return null;
        }

        // The exit speed is at least minWalltapExitSpeed, and a negative speed below that becomes
        // positive.
        if(Mathf.Abs(speed) < minWalltapExitSpeed) {
            speed = minWalltapExitSpeed;
        }

        anims.SetBool("wallplanting", false);

        cc.followDirection = velocity.normalized;
        lastTapNormal = tapNormal;

        yield return null;
    }

    private Vector3 lastTapNormal;
    private Vector3 tapNormal;
    private Vector3 adjustedTapPoint;
    private Vector3 tapPoint;
    private float lastTapTime;
    private Animator anims;
    private AnimController ac;
    private CameraController cc;
    private ComboController combo;
    private PlayerSFX sfx;
    private TrickController tc;
    private VirtualController vc;

    /// <summary>
    /// Runs only DoAnyState. No exit is coded here, so another caller must change the state.
    /// </summary>
    private IEnumerator DoStandingState() {
        yield return null;

        while(movState == MoveStates.Standing) {

            //Exit setups
            while(GameManager.Instance.gameState == GameManager.GameState.InCountdown || GameManager.Instance.gameState == GameManager.GameState.Paused) yield return null;
            DoAnyState();

            yield return null;
        }
    }

    /// <summary>
    /// Read by OnGround to shorten its ground ray. The dismount timer sets it, and Respawn clears
    /// it.
    /// </summary>
    private bool adjustDismountCollision = false;

}
