/*
 * Drives a 2D platformer character through its Rigidbody2D. Each physics step senses floor, walls
 * and ledges with raycasts and box casts, then shapes linear and angular velocity using the state
 * parameters for floor, pushing, wall or air. Input comes from a PlayerController chosen by
 * ControlsMode: its jump, down and up events lead to jumping and ledge climbing, and its Direction
 * is copied into the local direction unless a wall-jump delay is running. FixedUpdate runs in a
 * fixed order: delay countdown, direction sync, CastWorld to recount contacts, ClimbUpdate,
 * velocity shaping, a history record, and a retry of a recent jump press. Contact counters,
 * wallNormal and currentClimbPoint are the state that sensing, climbing and jumping share, while
 * pickups, death, tinted slow and ignore phases and looping sounds hang off the same component.
 */
using Assets.RaceForNuts.Objects;
using Assets.Scripts.NewSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevToDev;
using UnityEngine;
using UnityEngine.Events;

public class PlayerScript : BasePlayerScript
{
    /// <summary>
    /// Read only by InitController, so changing it at runtime takes effect only after
    /// InitController runs again.
    /// </summary>
    public ControlsMode Control = ControlsMode.Manual;

    public Rigidbody2D body;
    public PlayerController controller;
    public PlayerSettings settings;
    public Material PlayerMaterial;
    public bool Pause;

    /// <summary>
    /// True only during an IgnoreMode phase; while it is set, Kill returns early for a player who
    /// is not immortal.
    /// </summary>
    private bool undead = false;

    /// <summary>
    /// Reset to zero at the start of every CastWorld and rebuilt from that step's sensors; OnFloor,
    /// OnWall and Pushing are derived from these counts.
    /// </summary>
    int floorContacts = 0,
        wallContacts = 0,
        climbContacts = 0;

    /// <summary>
    /// Points away from the touched wall: the right sensor stores Vector2.left and the left sensor
    /// stores Vector2.right. ClimbOn copies the ledge's x into it, and a wall jump zeroes it.
    /// </summary>
    [NonSerialized]
    public Vector2 wallNormal;

    /// <summary>
    /// Set when a jump press finds no floor, no wall and no spare air jump, and cleared once the
    /// controller's Jump is no longer held; while set and airborne, falling gets extra acceleration
    /// and a speed cap.
    /// </summary>
    private bool fallClampOn;
    /// <summary>
    /// The parameter set chosen on the previous step, compared with the new choice to detect
    /// transitions that cancel spin.
    /// </summary>
    StateParams currentState;

    /// <summary>
    /// Refilled to InAirJumpCount on any floor step, zeroed on any wall step, and decreased by one
    /// per air jump.
    /// </summary>
    int airJumpLeft = 0;

    /// <summary>
    /// Offsets and sizes of the wall and floor sensor boxes, used by CastWorld and drawn by
    /// OnDrawGizmos.
    /// </summary>
    public SensorsSettings sensorsSettings;

    [NonSerialized]
    public RopeScript currentRope;

    /// <summary>
    /// Receives one record per FixedUpdate while the body is Dynamic.
    /// </summary>
    public List<PlayerStateRecord> stateHistory;

    public override UnityEngine.Vector2 FloorNormal { get; protected set; }

    public override bool OnRope { get; set; }

    public override float LookDirection
    {
        get;
        set;
    }

    public event Action<PlayerScript> OnPlayerTakeNut;
    public event Action<PlayerScript> OnPlayerTakeCoin;
    public event Action<PlayerScript> OnPlayerTakeMana;
    public event Action<PlayerScript> HeatmapAction;


    /// <summary>
    /// Set together with climbJoint by ClimbOn and cleared with it by ClimbOff; while it has a
    /// value, CastWorld stretches the floor sensor further down.
    /// </summary>
    public ClimbPoint? currentClimbPoint;

    /// <summary>
    /// Joint added at runtime to hang the body from a ledge point; whether it exists is what Climb
    /// reports and what ClimbUp, ClimbOff and OnUse test.
    /// </summary>
    public DistanceJoint2D climbJoint;
    public override bool IsDead
    {
        get;
        protected set;
    }

    public GumScript currentGum;

    [NonSerialized]
    public float AccDelay = 0.0f;
    private bool ignoreMOde;
    private bool slowMode;

    /// <summary>
    /// Body velocities as read at the start of the last FixedUpdate, before glue, acceleration or
    /// clamps change them.
    /// </summary>
    public Vector2 lVelocity;
    public float aVelocity;
    /// <summary>
    /// Last position with floor, wall or rope contact; the gizmo jump arcs start from it.
    /// </summary>
    private Vector2 lastStablePos;
    public UnityEvent OnKillEvent;

    /// <summary>
    /// Each event starts with an empty handler, so OnTakeCoin, OnTakeNut and the mana path can
    /// invoke it with no null check.
    /// </summary>
    public event System.Action<PlayerScript, CoinScript> CoinTaken = (PlayerScript p, CoinScript c) => { };

    public event System.Action<PlayerScript, NutScript> NutTaken = (PlayerScript p, NutScript n) => { };

    public event System.Action<PlayerScript, ManaScript> ManaTaken = (PlayerScript p, ManaScript n) => { };

    /// <summary>
    /// Builds the controller, allocates a fresh history and resets the tint. The completion handler
    /// stops both looping sounds and clears the immortal and flashing flags.
    /// </summary>
    private void Awake()
    {
        InitController();
        NewHistory();
        Pause = false;
        PlayerMaterial.SetColor("_Color", Color.white);
        OnComplete += () =>
        {
            SetRunSound(false);
            SetWallSlideSound(false);
            isImmortal = false;
            CR_running = false;
        };
    }
    
    /// <summary>
    /// Scales the maximum linear and angular speed and the horizontal speed of a floor jump: 0.3
    /// during SlowMode, back to 1 afterwards, or any value UpdateMaxSpeed sets.
    /// </summary>
    private float speedMultiplier = 1;

    /// <summary>
    /// Refused while either timed phase is active, so only one tint coroutine runs at a time. For
    /// example, SlowMode(red, 2) caps speed at 30% for about 2 seconds, then restores 1.
    /// </summary>
    public void SlowMode(Color color, float time)
    {
        if (ignoreMOde || slowMode)
        {
            return;
        }

        speedMultiplier = 0.3f;
        slowMode = true;
        StartCoroutine(
            ChangePlayerColor(color, time, () =>
            {
                speedMultiplier = 1f;
                slowMode = false;
            })
        );
    }

    /// <summary>
    /// Shares SlowMode's exclusivity check; for timeSec seconds the undead flag makes Kill a no-op
    /// for a player who is not immortal.
    /// </summary>
    public void IgnoreMode(Color color, float timeSec)
    {
        if (ignoreMOde || slowMode)
        {
            return;
        }

        undead = true;
        ignoreMOde = true;
        StartCoroutine(ChangePlayerColor(color, timeSec, () =>
        {
            undead = false;
            ignoreMOde = false;
        }));
    }

    /// <summary>
    /// Reapplies the tint every frame until the countdown ends, then restores white and runs the
    /// callback. The countdown uses Time.deltaTime, so it stands still while timeScale is zero.
    /// </summary>
    IEnumerator ChangePlayerColor(Color color, float time, Action callback = null)
    {
        while (time > 0)
        {
            PlayerMaterial.SetColor("_Color", color);
            yield return new WaitForEndOfFrame();
            time -= Time.deltaTime;
        }

        PlayerMaterial.SetColor("_Color", Color.white);
        callback.SafeInvoke();
        yield break;
    }

    /// <summary>
    /// Preallocates room for 30000 records, which at a 0.02 s fixed step covers 600 seconds before
    /// the list has to grow.
    /// </summary>
    public void NewHistory()
    {
        stateHistory = new List<PlayerStateRecord>(30000);
    }


    public override PlayerSettings GetPlayerSettings()
    {
        return settings;
    }

    /// <summary>
    /// Manual, AutoHoldRun and FullAuto each get their own controller type; every other mode gets
    /// PlayerControllerAutoRun, with its flag true only for AutoExplicitDirection.
    /// </summary>
    public void InitController()
    {
        PlayerController newController;

        switch (Control)
        {
            case ControlsMode.Manual: newController = new PlayerControllerManual(this); break;
            case ControlsMode.AutoHoldRun: newController = new PlayerControllerTapRun(this, false); break;
            case ControlsMode.FullAuto: newController = new PlayerControllerFullAuto(this); break;
            default: newController = new PlayerControllerAutoRun(this, Control == ControlsMode.AutoExplicitDirection); break;
        }

        SetController(newController);
    }

    /// <summary>
    /// The manual UI is switched off first and switched back on only for a manual controller, so
    /// passing null, as OnDestroy does, disposes the old controller and leaves the UI off. JumpDown
    /// gets OnJump and then ClimbOff, so one press both jumps and lets go of a ledge.
    /// </summary>
    public void SetController(PlayerController controller)
    {
        GlobalRequest.Request<SetManualUIStateRequest, SetManualUIStateRequest>(
            new SetManualUIStateRequest() { state = false }
        );

        if (this.controller != null)
        {
            this.controller.Dispose();
        }

        this.controller = controller;

        if (this.controller != null)
        {
            this.controller.JumpDown += OnJump;
            this.controller.Use += OnUse;
            this.controller.JumpDown += ClimbOff;
            this.controller.DownDown += ClimbOff;

            this.controller.UpDown += ClimbUp;

            GlobalRequest.Request<SetManualUIStateRequest, SetManualUIStateRequest>(
                new SetManualUIStateRequest() { state = this.controller is PlayerControllerManual }
            );
        }
    }

    /// <summary>
    /// Apex height of a floor jump, computed from gravity and JumpVelocity by GameMath.
    /// </summary>
    private float normalJumpHeight { get { return Assets.RaceForNuts.GameMath.GetJumpHeight(Physics2D.gravity, settings.JumpVelocity); } }
    public PlayerViewScript playerViewScript;

    /// <summary>
    /// Revives the player: makes every renderer under the scene's PlayerViewScript visible, clears
    /// IsDead, leaves any rope, makes the body Dynamic again and zeroes velocity, spin and the
    /// stored input direction.
    /// </summary>
    public void Init()
    {
        
        Debug.Log("Init");
        StopCoroutine("FlashDelay");
        var renderers = FindObjectOfType<PlayerViewScript>().GetComponentsInChildren<Renderer>(true);
        foreach (var renderer in renderers)
        {
            renderer.enabled = true;
        }
        IsDead = false;

        if (currentRope)
        {
            currentRope.DetachPlayer(this);
        }

        body.bodyType = RigidbodyType2D.Dynamic;

        OnRope = false;
        body.velocity = Vector2.zero;
        body.angularVelocity = 0;
        _controllerDirection = Vector2.zero;
    }

    public void UpdateMaxSpeed(float multiplier)
    {
        speedMultiplier = multiplier;
    }

    /// <summary>
    /// True while FlashDelay runs, so repeated Kill calls on an immortal player do not stack
    /// flashes.
    /// </summary>
    bool CR_running;
    /// <summary>
    /// OnKillEvent fires on every call, including immortal and already-dead players. An immortal
    /// player only flashes. Otherwise an undead player is spared, and anyone else has slow mode,
    /// speed, coroutines and tint reset before death is applied.
    /// </summary>
    public void Kill()
    {
        if (OnKillEvent != null)
            OnKillEvent.Invoke();
        if (isImmortal)
        {
            if (CR_running == false)
                StartCoroutine(FlashDelay(playerViewScript));
        }
        else
        {
            if (undead)
                return;
            
            slowMode = false;
            speedMultiplier = 1f;
            undead = false;
            // Stopping all coroutines cancels any slow or ignore phase without running its
            // callback. That is why the flags, speed and tint are reset by hand just before and after.
            StopAllCoroutines();
            PlayerMaterial.SetColor("_Color", Color.white);
            // A second Kill on a dead player still resets tint and coroutines but does not replay
            // the sound or raise Died again.
            if (IsDead)
                return;
            // A Static body stops FixedUpdate from simulating, which freezes the player where they
            // died.
            body.velocity = Vector2.zero;
            body.bodyType = RigidbodyType2D.Static;
            IsDead = true;

            if (SoundService.Instance)
            {
                SoundService.Instance.PlaySound(SimpleAudio.GetClip(ClipType.Die), 0, 1f, AudioLayer.Player);
            }

            // Releases any ledge joint so a later revive does not start out hanging.
            ClimbOff();

            if (Died != null)
                Died(this);
        }
    }

    public void StartFlashing(PlayerViewScript playerViewScript)
    {
        StartCoroutine(FlashDelay(playerViewScript));
    }

    /// <summary>
    /// Toggles visibility every 0.1 s. The post-increment test breaks on the 13th toggle, so
    /// flashing lasts about 1.3 s and, starting from hidden, ends with the renderers visible; then
    /// immortality ends.
    /// </summary>
    IEnumerator FlashDelay(PlayerViewScript playerViewScript)
    {
        CR_running = true;
        bool isVisible = false;
        int flashingCount = 0;
        var renderers = playerViewScript.GetComponentsInChildren<Renderer>(true);

        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            isVisible = !isVisible;

            foreach (var renderer in renderers)
            {
                renderer.enabled = isVisible;
            }

            if (flashingCount++ >= 12)
            {
                break;
            }
        }
        StopCoroutine("FlashDelay");
        isImmortal = false;
        CR_running = false;

    }


    /// <summary>
    /// Raises OnPlayerTakeNut only when FindObjectOfType finds no active NutScript left in the
    /// scene.
    /// </summary>
    internal void OnReachedHollow()
    {
        if (FindObjectOfType<NutScript>())
            return;

        if (OnPlayerTakeNut != null)
            OnPlayerTakeNut(this);
    }

    private void UpdateHeatmap()
    {
        if (HeatmapAction != null)
            HeatmapAction(this);
    }

    /// <summary>
    /// Adds dt but will not push a value further past ±max. With max 10: 8+1 gives 9; 9.5+1 is
    /// clamped to 10; 12−1 gives 11, since slowing down is allowed; 12+1 stays 12; 10+1 stays 10,
    /// because a value exactly at max fits none of the first three branches.
    /// </summary>
    public float AccelerateValue(float value, float dt, float max)
    {
        var updatedValue = value + dt;
        var valOver = Mathf.Abs(value);
        var updateOver = Mathf.Abs(updatedValue);

        if (updateOver <= max)
            return updatedValue;
        else if (updateOver > max && valOver > max && updateOver < valOver)
            return updatedValue;
        else if (updateOver > max && valOver < max)
            return max * Mathf.Sign(updatedValue);
        else return value;
    }

    /// <summary>
    /// The setter writes both the local copy and controller.Direction, so the next
    /// UpdateCurrentControllerDirection does not bring back the old input.
    /// </summary>
    public Vector2 controllerDirection
    {
        get
        {
            return _controllerDirection;
        }
        set
        {
            controller.Direction = _controllerDirection = value;
        }
    }

    /// <summary>
    /// While AccDelay is positive the controller's input is ignored, keeping the direction a wall
    /// jump set.
    /// </summary>
    void UpdateCurrentControllerDirection()
    {
        if (AccDelay <= 0)
        {
            _controllerDirection = controller.Direction;
        }
    }

    /// <summary>
    /// Reused buffers for the NonAlloc and Cast queries; hits beyond a buffer's length are dropped.
    /// castResult is shared by every query in CastWorld and FindClimbPoint, so its contents are
    /// only valid until the next query.
    /// </summary>
    Collider2D[] overlapResult = new Collider2D[10];
    ContactPoint2D[] currentContacts = new ContactPoint2D[30];

    RaycastHit2D[] castResult = new RaycastHit2D[10];
    RaycastHit2D[] castResult2 = new RaycastHit2D[10];

    private Vector2 _controllerDirection;
    private int currentContactsCount;
    private float climbOfTimeout;
    float JumpFloorDistanceThreshold = 2.5f;
    /// <summary>
    /// Stop callback returned by PlayLoop; non-null exactly while the run loop is considered
    /// playing.
    /// </summary>
    System.Action runSoundInterupter;

    /// <summary>
    /// Rebuilds all contact state in order: floor distance by ray, wall distances forward and
    /// backward by body sweeps, side wall sensors, a floor sensor, ledge probes, then landing and
    /// touch events based on how contact changed.
    /// </summary>
    void CastWorld()
    {
        if (controllerDirection.x != 0)
        {
            SendUserIteracion();
        }

        // The previous contact flags are captured before the counters reset, so touch events fire
        // only on the step where contact starts; pushing here means the player touched neither
        // floor nor wall last step.
        var wasFloor = OnFloor;
        var wasWall = OnWall;
        var pushing = !wasWall && !wasFloor;
        floorContacts = 0;
        wallContacts = 0;
        climbContacts = 0;

        // Acceptance threshold for floor normals, starting at a 0.5 dot with up. Each accepted hit
        // raises it to that hit's dot, so later hits count only if flatter. For dots 0.6, 0.9, 0.8
        // in order, floorContacts becomes 2 and FloorNormal is the 0.9 normal.
        var floorNormal = 0.5f;

        FloorNormal = Vector2.zero;

        // The ray has no length limit; with no upward-facing solid hit, DistanceToFloor stays
        // float.MaxValue.
        int count = Physics2D.RaycastNonAlloc(body.position, Vector2.down, castResult);
        _DistanceToFloor = float.MaxValue;

        for (int i = 0; i < count; i++)
        {
            var hit = castResult[i];
            if (!IsFloorNormal(hit.normal))
                continue;
            if (hit.collider.isTrigger || hit.collider.attachedRigidbody == body)
                continue;

            _DistanceToFloor = Mathf.Min(DistanceToFloor, (hit.point - body.position).magnitude);
        }

        Debug.DrawRay(body.position, Vector2.down * DistanceToFloor, Color.magenta, 0.1f);

        _DistanceToWallForward = float.MaxValue;
        float closestWall = float.MaxValue;

        // Sweeps every collider of the body along the facing direction and records the horizontal
        // offset to the nearest wall-like hit; the second sweep does the same backwards.
        count = body.Cast(Vector2.right * LookDirection, castResult);
        for (int i = 0; i < count; i++)
        {
            var hit = castResult[i];
            if (hit.collider.isTrigger)
                continue;

            var offset = hit.point.x - body.position.x;
            if (!IsWallNormal(hit.normal))
                continue;

            if (Mathf.Abs(offset) < closestWall)
            {
                closestWall = Mathf.Abs(offset);
                _DistanceToWallForward = Mathf.Min(DistanceToWallForward, closestWall);
            }
        }

        _DistanceToWallBackward = float.MaxValue;
        closestWall = float.MaxValue;

        count = body.Cast(Vector2.right * -LookDirection, castResult);
        for (int i = 0; i < count; i++)
        {
            var hit = castResult[i];
            if (hit.collider.isTrigger)
                continue;

            var offset = hit.point.x - body.position.x;
            if (!IsWallNormal(hit.normal))
                continue;

            if (Mathf.Abs(offset) < closestWall)
            {
                closestWall = Mathf.Abs(offset);
                _DistanceToWallBackward = Mathf.Min(DistanceToWallBackward, closestWall);
            }
        }

        // A zero direction keeps the box cast in place, so it reports solid colliders touching the
        // right-hand sensor box; the sensors are skipped on a rope. If both sides touch, the left
        // sensor runs last and wallNormal ends as Vector2.right.
        if (!OnRope)
        {
            count = Physics2D.BoxCastNonAlloc((Vector2)transform.position + sensorsSettings.WallRightOffset, sensorsSettings.WallSize, 0, Vector2.zero, castResult);

            for (int i = 0; i < count; i++)
            {
                var hit = castResult[i];
                var c = hit.collider;
                if (c.attachedRigidbody == body || c.isTrigger)
                    continue;

                if (IsWallNormal(hit.normal))
                {
                    wallContacts++;
                    wallNormal = Vector2.left;
                }
            }
        }

        if (!OnRope)
        {
            count = Physics2D.BoxCastNonAlloc((Vector2)transform.position + sensorsSettings.WallLeftOffset, sensorsSettings.WallSize, 0, Vector2.zero, castResult);

            for (int i = 0; i < count; i++)
            {
                var hit = castResult[i];
                var c = hit.collider;
                if (c.attachedRigidbody == body || c.isTrigger)
                    continue;

                if (IsWallNormal(hit.normal))
                {
                    wallContacts++;
                    wallNormal = Vector2.right;
                }
            }
        }

        // Touching a wall moves the floor box 0.25 lower and makes it 0.5 taller; hanging from a
        // ledge moves it 2 lower and 3 taller. Each hit is then checked by sweeping the body
        // toward the hit point and keeping only surfaces steep-free enough to pass the threshold.
        count = Physics2D.BoxCastNonAlloc((Vector2)transform.position + sensorsSettings.FloorOffset + Vector2.down * (wallContacts > 0 ? 0.25f : 
            currentClimbPoint.HasValue ? 2f : 0), 
            
            sensorsSettings.FloorSize + Vector2.up * (wallContacts > 0 ? 0.5f : currentClimbPoint.HasValue ? 3 : 0),
                0, -Vector2.up, castResult, 0f);

        for (int i = 0; i < count; i++)
        {
            var c = castResult[i].collider;
            if (c.attachedRigidbody == body || c.isTrigger)
                continue;

            var point = castResult[i].point;
            var normal = (point - body.position);
            
            var distance = normal.magnitude;

            var castCount = body.Cast(normal, castResult2, distance);
            for (int j = 0; j < castCount; j++)
            {
                Vector2 n = castResult2[j].normal;
                var dot = Vector2.Dot(n, Vector2.up);
                if (dot > floorNormal)
                {
                    floorContacts++;
                    FloorNormal = n;
                    floorNormal = dot;
                }
            }
        }

        // Ledges are probed only when the nearest floor below is more than one unit away.
        if (DistanceToFloor > 1)
        {
            FindClimbPoint(Vector2.right);
            FindClimbPoint(Vector2.left);
        }

        if (wasFloor != OnFloor || wasWall != OnWall)
            UpdateHeatmap();

        // The landing sound plays only after a step with neither floor nor wall; a fall faster
        // than 33 units per second picks the heavy landing clip.
        if (pushing && !wasFloor && OnFloor)
        {
            if (SoundService.Instance)
            {
                SoundService.Instance.PlaySound(SimpleAudio.GetClip(body.velocity.y < -33 ? ClipType.Land_High : ClipType.Land), 0, 1f, AudioLayer.Player);
            }
        }

        // A fresh wall touch cancels any remaining wall-jump delay so input steers again at once.
        if (!wasWall && OnWall)
        {
            OnWallTouch();
            AccDelay = 0;
        }

        if (!wasFloor && OnFloor)
        {
            OnFloorTouch();
        }
    }

    Action slildeSoundInterupter;
    private float wallStopTimer;
    private float JumpTime;

    /// <summary>
    /// A wall is a surface within about 45.6° of vertical; a floor is one under 60° from flat, so
    /// slopes between roughly 45.6° and 60° count as both.
    /// </summary>
    private bool IsWallNormal(Vector2 normal)
    {
        return Mathf.Abs(Vector2.Dot(normal, Vector2.up)) < 0.7f;
    }

    private bool IsFloorNormal(Vector2 normal)
    {
        return Vector2.Dot(normal, Vector2.up) > 0.5f;
    }

    /// <summary>
    /// Finds a ledge corner in one direction. First the nearest solid face within 5 units is found.
    /// Then a thin box cast drops from one unit past that face and 0.5 up, keeping only hits on the
    /// same collider. The face and top lines are intersected, and the corner is accepted only if
    /// they are near-perpendicular, the top faces up and the space just above is clear.
    /// </summary>
    private ClimbPoint? FindClimbPoint(Vector2 dir)
    {
        var count = Physics2D.BoxCastNonAlloc(transform.position, new Vector2(0.9f, 0.9f), 0f, dir, castResult, 5f);

        RaycastHit2D hit = default(RaycastHit2D);
        hit.fraction = float.MaxValue;

        for (int i = 0; i < count; i++)
        {
            var c = castResult[i];
            if (c.collider == null || c.collider.attachedRigidbody == body || c.collider.isTrigger)
                continue;

            if (hit.fraction > c.fraction)
            {
                hit = c;
            }
        }

        if (hit.fraction == float.MaxValue)
        {
            return null;
        }

        Vector2 position = hit.point;
        Vector2 wallNormal = hit.normal;
        Collider2D hitCollider = hit.collider;

        Debug.DrawRay(hit.point, hit.normal * 5, Color.cyan);
        count = Physics2D.BoxCastNonAlloc((Vector2)transform.position + dir * (hit.distance + 1) + Vector2.up * 0.5f, new Vector2(0.5f, 0.01f), 0f, Vector2.down, castResult, 5f);
        DrawBox((Vector2)transform.position + dir * (hit.distance + 1) + Vector2.up * 0.5f, new Vector2(0.5f, 0.01f));

        // If the downward cast misses the wall's collider, hit stays default with a zero normal,
        // which fails the upward-facing test below, so no ledge is returned.
        hit = default(RaycastHit2D);
        hit.fraction = float.MaxValue;

        for (int i = 0; i < count; i++)
        {
            var c = castResult[i];
            if (c.collider != hitCollider)
                continue;

            if (hit.fraction > c.fraction)
            {
                hit = c;
            }
            Debug.DrawRay(c.point, c.normal * 5, Color.red);
        }

        Vector2 floorPosition = hit.point;
        Vector2 floorNormal = hit.normal;
        Debug.DrawRay(hit.point, hit.normal * 5, Color.red);

        Vector2? climbPosition = Assets.RaceForNuts.GameMath.LineIntersectionPointByNormals(position, wallNormal, floorPosition, floorNormal);

        if (climbPosition.HasValue && Mathf.Abs(Vector2.Dot(wallNormal, floorNormal)) < 0.1f && Vector2.Dot(Vector2.up, floorNormal) > 0)
        {
            // The overlap box sits 0.3 above the corner; hitting only the player's own body still
            // counts as free space.
            var checkOverlap = Physics2D.OverlapBox(climbPosition.Value + Vector2.up * 0.3f, new Vector2(0.25f, 0.25f) * 0.5f, 0);
            if (checkOverlap == null || checkOverlap.attachedRigidbody == body)
            {
                DrawBox(climbPosition.Value, new Vector2(0.5f, 0.5f));
                // initialMatrix stores the ledge collider's transform at detection time.
                return new ClimbPoint()
                {
                    position = climbPosition.Value,
                    collider = hitCollider,
                    wallNormal = wallNormal,
                    floorNormal = floorNormal,
                    initialMatrix = hitCollider.transform.localToWorldMatrix
                };
            }
        }
        return null;
    }

    /// <summary>
    /// Treats size as half-extents: corners sit at position ± size, so the drawn box is twice the
    /// given size.
    /// </summary>
    public void DrawBox(Vector2 position, Vector2 size)
    {
        var a = size;
        a.x = -a.x;
        a.y = -a.y;
        var b = size;
        b.x = -b.x;
        var c = size;
        var d = size;
        d.y = -d.y;
        Debug.DrawLine(position + a, position + d);
        Debug.DrawLine(position + d, position + c);
        Debug.DrawLine(position + a, position + b);
        Debug.DrawLine(position + b, position + c);
    }
    public void OnUse()
    {
        if (climbJoint != null)
            return;
    }

    /// <summary>
    /// Coins raise only CoinTaken, with no sound.
    /// </summary>
    public void OnTakeCoin(CoinScript coin)
    {
        CoinTaken(this, coin);
    }

    /// <summary>
    /// Plays the pickup sound, raises NutTaken with the nut, then the general OnPlayerTakeNut.
    /// </summary>
    public void OnTakeNut(NutScript nut)
    {
        if (SoundService.Instance)
        {
            SoundService.Instance.PlaySound(SimpleAudio.GetClip(ClipType.NutCollect), 0, 1f, AudioLayer.Fx);
        }

        NutTaken(this, nut);
        if (OnPlayerTakeNut != null)
            OnPlayerTakeNut(this);
    }

    public void OnTakeMana(ManaScript mana)
    {
        if (SoundService.Instance)
        {
            SoundService.Instance.PlaySound(SimpleAudio.GetClip(ClipType.ManaCollect), 0, 1f, AudioLayer.Fx);
        }
        OnPlayerTakeMana.SafeInvoke(this);
    }

    /// <summary>
    /// Both sides are probed every step, but a ledge is grabbed only in the air with no joint yet,
    /// right before left. The timeout counts down on every step.
    /// </summary>
    void ClimbUpdate()
    {
        if (!settings.AllowClimb || IsDead)
            return;

        var right = FindClimbPoint(Vector2.right);
        var left = FindClimbPoint(Vector2.left);

        if (climbJoint == null)
        {
            if (!OnFloor && climbJoint == null)
            {
                if (right.HasValue)
                {
                    if (ClimbOn(right.Value))
                        return;
                }

                if (left.HasValue)
                {
                    if (ClimbOn(left.Value))
                        return;
                }
            }
        }

        climbOfTimeout -= Time.deltaTime;

        // Lets go when the timeout expires, on landing, when the ledge collider is gone, when
        // input points away from the wall (same sign as wallNormal.x), or when the ledge's current
        // floor normal has a dot below 0.9 with up.
        if (climbOfTimeout < 0 || OnFloor || currentClimbPoint != null && (currentClimbPoint.Value.collider == null ||
            controllerDirection.x * currentClimbPoint.Value.wallNormal.x > 0 || Vector2.Dot(currentClimbPoint.Value.currentFloorNormal, Vector2.up) < 0.9f))
        {
            ClimbOff();
        }

    }

    /// <summary>
    /// Faces the wall, launches upward at ClimbVelocity and switches the joint to limit only the
    /// maximum distance, at 0.7, so the body can rise over the corner.
    /// </summary>
    void ClimbUp()
    {
        if (climbJoint == null)
            return;

        var p = currentClimbPoint.Value;

        controllerDirection = new Vector2(Mathf.Sign(-p.wallNormal.x), controllerDirection.y);

        body.velocity = Vector2.up * settings.ClimbVelocity;

        climbJoint.maxDistanceOnly = true;
        climbJoint.distance = 0.7f;

        UpdateHeatmap();
    }

    /// <summary>
    /// Before the joint is removed, the input direction is set toward the wall that was held.
    /// </summary>
    void ClimbOff()
    {
        if (climbJoint == null)
            return;

        var p = currentClimbPoint.Value;

        controllerDirection = new Vector2(Mathf.Sign(-p.wallNormal.x), controllerDirection.y);
        Destroy(climbJoint);
        climbJoint.enabled = false;
        climbJoint = null;
        currentClimbPoint = null;

        UpdateHeatmap();
    }

    /// <summary>
    /// Grabs only when the corner is within 0.8 units, input does not point away from the wall, and
    /// the body is not rising at full jump speed. Horizontal speed is halved. A 1.1 joint holds the
    /// body rigidly below a corner or loosely above one, with its anchor in the ledge body's local
    /// space so it follows a moving platform.
    /// </summary>
    bool ClimbOn(ClimbPoint point)
    {
        if (Vector2.Distance(point.position, body.position) < 0.8f)
        {
            if ((controllerDirection.x * point.wallNormal.x) <= 0)
            {
                if (body.velocity.y < settings.JumpVelocity)
                {
                    var needVelocity = body.velocity;
                    body.velocity = new Vector2(body.velocity.x * 0.5f, body.velocity.y);

                    climbJoint = gameObject.AddComponent<DistanceJoint2D>();
                    climbJoint.connectedBody = point.collider.attachedRigidbody;
                    climbJoint.autoConfigureDistance = false;

                    climbJoint.autoConfigureConnectedAnchor = false;

                    climbJoint.distance = 1.1f;
                    climbJoint.maxDistanceOnly = point.position.y > body.position.y;

                    climbJoint.anchor = Vector2.zero;
                    climbJoint.connectedAnchor = climbJoint.connectedBody == null ? point.position : (Vector2)climbJoint.connectedBody.transform.InverseTransformPoint(point.position);

                    climbJoint.enableCollision = true;

                    currentClimbPoint = point;

                    wallNormal.x = currentClimbPoint.Value.wallNormal.x;

                    UpdateHeatmap();

                    // Climbs straight over when rising faster than 6, or when the corner is below
                    // the body and either rising slower than ClimbVelocity or moving into the wall
                    // faster than 3. For example, with the wall on the right, wallNormal.x is −1
                    // and a speed of 4 gives −4.
                    if (needVelocity.y > 6 || (point.position.y < body.position.y && ((needVelocity.y > 0 && needVelocity.y < settings.ClimbVelocity) || point.wallNormal.x * needVelocity.x < -3)))
                    {
                        ClimbUp();
                    }
                    climbOfTimeout = settings.ClimbOffTimeout;

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Switches the looping sounds every frame: running needs floor and a horizontal speed above 3,
    /// sliding needs a wall and a fall faster than 1. Both stop while time is paused, after death
    /// or when the body is not Dynamic.
    /// </summary>
    public void Update()
    {
        SetRunSound(Time.timeScale > 0 && OnFloor && Mathf.Abs(body.velocity.x) > 3 && !IsDead && body.bodyType == RigidbodyType2D.Dynamic);
        SetWallSlideSound(Time.timeScale > 0 && OnWall && body.velocity.y < -1 && !IsDead && body.bodyType == RigidbodyType2D.Dynamic);
    }

    public void FixedUpdate()
    {
        // After Kill the body is Static, so all simulation and history recording stop until Init.
        if (body.bodyType != RigidbodyType2D.Dynamic)
            return;

        AccDelay -= Time.deltaTime;
        UpdateCurrentControllerDirection();

        CastWorld();
        ClimbUpdate();

        // Floor contact refills air jumps and clears the wall-jump delay; wall contact empties air
        // jumps until the next landing.
        if (OnFloor)
        {
            airJumpLeft = settings.InAirJumpCount;
            AccDelay = 0;
        }

        if (OnWall)
            airJumpLeft = 0;

        // A snapshot of the input direction, taken after ClimbUpdate so a direction set by
        // grabbing or releasing a ledge is included.
        Vector2 controllerDirection = this.controllerDirection;

        UpdateLookDirection();

        float delta = 0;
        float aDelta = 0;

        float angularVelocity = body.angularVelocity;
        Vector2 velocity = body.velocity;
        lVelocity = velocity;
        aVelocity = angularVelocity;

        // Glue velocities press the body into the floor along gravity, and into the wall unless
        // input points away from it.
        if (OnFloor)
        {
            velocity += Physics2D.gravity.normalized * settings.FloorGlueVelocity;
        }
        if (OnWall)
        {
            if (wallNormal.x * controllerDirection.x <= 0)
            {
                velocity += -wallNormal * settings.WallGlueVelocity;
            }
        }

        // Floor wins over wall: on a floor the Pushing or OnFloor set applies, otherwise OnWall,
        // otherwise InAir.
        StateParams newState = OnFloor ? (Pushing ? settings.Pushing : settings.OnFloor) : OnWall ? settings.OnWall : settings.InAir;

        // Moving from wall to floor or pushing, from floor to pushing or wall, or from pushing to
        // wall cancels spin so the rolling body does not carry rotation into the new contact; the
        // new state's inertia is applied next.
        if (((newState == settings.OnFloor || newState == settings.Pushing) && currentState == settings.OnWall)
            || ((newState == settings.Pushing || newState == settings.OnWall) && currentState == settings.OnFloor)
            || (currentState == settings.Pushing && newState == settings.OnWall))
        {
            body.angularVelocity = 0;
            body.inertia = 0;
        }

        // The timer builds up off the wall, to about WallJumpStopTime, and is spent on the wall to
        // damp downward speed.
        if (!OnWall && wallStopTimer < settings.WallJumpStopTime)
        {
            wallStopTimer += Time.deltaTime;
        }
        currentState = newState;

        body.inertia = currentState.inertia;

        // On a ring or rope, horizontal control, braking and the Inertia factor are all skipped.
        if (!OnRing && !OnRope)
        {
            // Accelerates when there is input and the body is not moving against it faster than
            // 0.1, or when the state has no brake. Spin is driven opposite to the input sign and
            // then hard-clamped to the scaled maximum. On gum, no acceleration is applied at all.
            if (controllerDirection.x != 0 &&
                (velocity.x * controllerDirection.x >= -0.1f || currentState.linear.Brake == 0))
            {
                if (!OnGum)
                {
                    delta += controllerDirection.x * (currentState.linear.Acceleration) * Time.deltaTime;
                    aDelta += -controllerDirection.x * currentState.angular.Acceleration * Time.deltaTime;

                    angularVelocity = AccelerateValue(angularVelocity, aDelta, currentState.angular.Max * speedMultiplier);

                    if (Mathf.Abs(angularVelocity) > (currentState.angular.Max * speedMultiplier))
                    {
                        angularVelocity = ((currentState.angular.Max * Mathf.Sign(angularVelocity)) * speedMultiplier);
                    }

                    if (AccDelay <= 0)
                    {
                        velocity.x = AccelerateValue(velocity.x, delta, currentState.linear.Max * speedMultiplier);
                    }
                }
            }
            else
            {
                // Braking is clamped to the current speed so it stops at zero without reversing.
                // For example, vx 0.3 with brake 20 and dt 0.02 gives −0.4, clamped to −0.3, so vx
                // becomes 0.
                delta += Mathf.Clamp(-Math.Sign(velocity.x) * currentState.linear.Brake * Time.deltaTime, -Math.Abs(velocity.x), Math.Abs(velocity.x));
                aDelta += Mathf.Clamp(-Math.Sign(angularVelocity) * currentState.angular.Brake * Time.deltaTime, -Math.Abs(angularVelocity), Math.Abs(angularVelocity));

                if (AccDelay <= 0)
                {
                    velocity.x += delta;
                }

                angularVelocity += aDelta;
            }

            // Multiplies horizontal speed every step, so a value below 1 acts as per-step drag.
            velocity.x *= settings.Inertia;
        }

        // Unless input points away from the wall: cap the fall at WallFallClamp, multiply downward
        // speed by 0.7 while the stop timer lasts, then add WallFallAcc when falling faster than
        // 0.5.
        if (OnWall)
        {
            if (wallNormal.x * controllerDirection.x <= 0)
            {
                if (velocity.y < -settings.WallFallClamp)
                    velocity.y = -settings.WallFallClamp;

                if (velocity.y < 0 && wallStopTimer > 0)
                {
                    wallStopTimer -= Time.deltaTime;
                    velocity.y *= 0.7f;
                }

                if (velocity.y < -0.5f)
                    velocity.y += settings.WallFallAcc * Time.deltaTime;
            }
        }

        // Applies only after a jump press with nothing to push off and while the button stays
        // held.
        if (fallClampOn && !OnFloor && !OnWall)
        {
            velocity.y += settings.FallClampAcc * Time.deltaTime;

            if (velocity.y < -settings.FallClamp)
                velocity.y = -settings.FallClamp;
        }
        body.angularVelocity = angularVelocity;
        body.velocity = velocity;

        if (!this.controller.Jump)
            fallClampOn = false;

        // Only positions with floor, wall or rope contact feed lastStablePos.
        if (OnFloor || OnWall || OnRope)
            lastStablePos = body.position;

        SaveState();

        DebugDraw();

        //delayed jump
        if (Time.realtimeSinceStartup - JumpTime < 0.3f)
        {
            // JumpTime is set by OnJump and zeroed by any successful floor, wall or air jump, so a
            // press that found no footing is retried on each step for 0.3 s of real time,
            // unaffected by timeScale.
            Jump(); //Jump again
        }
    }

    /// <summary>
    /// Keeps at most one slide loop: stopping runs the stored stop callback, and starting is
    /// skipped while a loop exists or when no SoundService is present, in which case a later call
    /// tries again.
    /// </summary>
    private void SetWallSlideSound(bool state)
    {
        if (!state)
        {
            ActionExtention.SafeInvoke(slildeSoundInterupter);
            slildeSoundInterupter = null;
        }
        else
        {
            if (slildeSoundInterupter != null)
                return;

            if (SoundService.Instance)
            {
                slildeSoundInterupter = SoundService.Instance.PlayLoop(SimpleAudio.GetClip(ClipType.WallSlide), 0.3f, 1f, AudioLayer.Player);
            }
        }
    }

    private void SetRunSound(bool state)
    {
        if (!state)
        {
            ActionExtention.SafeInvoke(runSoundInterupter);
            runSoundInterupter = null;
        }
        else
        {
            if (runSoundInterupter != null)
                return;

            if (SoundService.Instance)
            {
                runSoundInterupter = SoundService.Instance.PlayLoop(SimpleAudio.GetClip(ClipType.Run), 0, 1f, AudioLayer.Player);
            }
        }
    }

    /// <summary>
    /// Chosen by priority: pushing faces the wall when input presses into it; ring or rope follows
    /// input; on a floor with spin faster than 150 and some input, the player faces opposite the
    /// spin sign; a wall faces away; gum faces the gum point; otherwise the player faces horizontal
    /// speed above 1.
    /// </summary>
    private void UpdateLookDirection()
    {
        if(Pushing)
        {
            if ((-wallNormal.x) * controllerDirection.x > 0)
                SetLookDirection(-wallNormal.x);
        }
        else if(OnRing || OnRope)
        {
            if (controllerDirection.x != 0)
                SetLookDirection(controllerDirection.x);
        }
        else if (OnFloor || OnRope)
        {
            if (Mathf.Abs(body.angularVelocity) > 150)
            {
                if (controllerDirection.x != 0)
                    SetLookDirection(-body.angularVelocity);
            }
        }
        else if (OnWall)
            SetLookDirection(-wallNormal.x);
        else if (OnGum)
            SetLookDirection(GumPointPosition.Value.x - Position.x);
        else if (Mathf.Abs(body.velocity.x) > 1)
            SetLookDirection(Mathf.Abs(body.velocity.x) < 1 ? controllerDirection.x : body.velocity.x);
    }

    /// <summary>
    /// A zero value is ignored, so LookDirection stays at its last sign.
    /// </summary>
    void SetLookDirection(float value)
    {
        if (value == 0)
            return;

        LookDirection = Mathf.Sign(value);
    }

    void SaveState()
    {
        PlayerStateRecord currentState = GetState();
        stateHistory.Add(currentState);
    }

    /// <summary>
    /// Disposes the controller, which also turns the manual UI off, and stops both looping sounds.
    /// </summary>
    void OnDestroy()
    {
        SetController(null);
        SetRunSound(false);
        SetWallSlideSound(false);
    }


    void DebugDraw()
    {
        float k = 0.1f;
        Debug.DrawLine(transform.position - Vector3.up * k, transform.position + Vector3.up * k, Color.yellow, 2);
        Debug.DrawLine(transform.position - Vector3.right * k, transform.position + Vector3.right * k, Color.yellow, 2);
    }

    /// <summary>
    /// Counts floor or wall only; spare air jumps are not included.
    /// </summary>
    public bool CanJump()
    {
        return OnFloor || OnWall;
    }

    /// <summary>
    /// Stamps the press time so FixedUpdate can retry the jump for a short window if it fails now.
    /// </summary>
    void OnJump()
    {
        JumpTime = Time.realtimeSinceStartup;
        Jump();
    }

    /// <summary>
    /// Pause blocks every jump. A floor jump uses the fixed jump speed. A wall jump is refused
    /// while rising faster than WallJumpSpeedLimit. In the air, a spare air jump is spent if any
    /// remain; either way the fall clamp is armed.
    /// </summary>
    void Jump()
    {
        if (Pause)
            return;

        UpdateHeatmap();

        if (OnFloor)
        {
            ApplyJumpVelocity(false);

            ConsumeQueuedJump();

            if (SoundService.Instance)
            {
                SoundService.Instance.PlaySound(SimpleAudio.GetClip(ClipType.Jump), 0f, 1f, AudioLayer.Player);
            }
            Jumped();
        }
        else if (OnWall && settings.WallJump)
        {
            if (body.velocity.y > settings.WallJumpSpeedLimit)
                return;

            // The floor jump sets vertical speed, then horizontal speed is replaced by
            // WallJumpVelocityX pointing away from the wall.
            ApplyJumpVelocity(false);
            ConsumeQueuedJump();
            var newJumpVelocity = body.velocity;

            newJumpVelocity = body.velocity;
            newJumpVelocity.x = Mathf.Sign(wallNormal.x) * settings.WallJumpVelocityX;
            body.velocity = newJumpVelocity;

            // The player faces away from the wall, the controller is flipped, and the wall state
            // is cleared so OnWall stays false until the next CastWorld.
            LookDirection = wallNormal.x;
            controller.Flip();
            controllerDirection = wallNormal;
            wallNormal = Vector2.zero;
            wallContacts = 0;

            if (SoundService.Instance)
            {
                SoundService.Instance.PlaySound(SimpleAudio.GetClip(ClipType.Jump), 0f, 1f, AudioLayer.Player);
            }

            // Keeps input from steering back toward the wall for WallJumpAccDelay seconds.
            AccDelay = settings.WallJumpAccDelay;

            ActionExtention.SafeInvoke(WallJump);
            wallContacts = 0;
        }
        else
        {
            if (airJumpLeft > 0)
            {
                airJumpLeft--;
                ApplyJumpVelocity(true);
                ConsumeQueuedJump();
            }

            fallClampOn = true;
        }
    }

    private void ConsumeQueuedJump()
    {
        JumpTime = 0;
    }

    /// <summary>
    /// Raises the jump apex by addHeight: upward speed is turned into height via GameMath, the
    /// extra height is added and the total converted back; a falling body counts as zero height,
    /// and a non-positive value changes nothing.
    /// </summary>
    public void ApplyJumpVelocity(float addHeight)
    {
        if (addHeight <= 0)
            return;

        Vector2 velocity = body.velocity;
        var currentHeight = Assets.RaceForNuts.GameMath.GetJumpHeight(Physics2D.gravity, Mathf.Max(velocity.y, 0f));
        var endHeight = currentHeight + addHeight;

        velocity.y = Assets.RaceForNuts.GameMath.GetJumpVelocity(Physics2D.gravity, endHeight);
        body.velocity = velocity;
    }

    /// <summary>
    /// A floor jump sets vertical speed to JumpVelocity and horizontal speed to the full floor
    /// maximum, along the facing or the input direction. An air jump adds the height of
    /// JumpVelocitySecondary to whatever height the current upward speed still carries, so it
    /// reaches higher when made while rising.
    /// </summary>
    public void ApplyJumpVelocity(bool airJump)
    {
        Vector2 velocity = body.velocity;

        if (!airJump)
        {
            velocity.y = settings.JumpVelocity;
        }
        else
        {
            var currentHeight = Assets.RaceForNuts.GameMath.GetJumpHeight(Physics2D.gravity, Mathf.Max(velocity.y, 0f));
            var jumpHeight = Assets.RaceForNuts.GameMath.GetJumpHeight(Physics2D.gravity, settings.JumpVelocitySecondary);
            var endHeight = currentHeight + jumpHeight;

            velocity.y = Assets.RaceForNuts.GameMath.GetJumpVelocity(Physics2D.gravity, endHeight);
        }

        if (!airJump)
        {
            if (settings.ForceForwardJump)
            {
                velocity.x = LookDirection * settings.OnFloor.linear.Max * speedMultiplier;
            }
            else
            {
                velocity.x = controller.Direction.x * settings.OnFloor.linear.Max * speedMultiplier;
            }
        }

        body.velocity = velocity;
    }

    /// <summary>
    /// Editor preview drawn from lastStablePos: sensor boxes, a vertical jump arc to its apex, an
    /// arc with the current horizontal speed, full-speed jump arcs mirrored to both sides, and
    /// mirrored wall-jump arcs. Each arc steps gravity at the fixed timestep for up to 1000 steps.
    /// </summary>
    public void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.position, transform.position + transform.up);
        Gizmos.DrawWireCube((Vector2)transform.position + sensorsSettings.WallLeftOffset, sensorsSettings.WallSize);
        Gizmos.DrawWireCube((Vector2)transform.position + sensorsSettings.WallRightOffset, sensorsSettings.WallSize);
        Gizmos.DrawWireCube((Vector2)transform.position + sensorsSettings.FloorOffset, sensorsSettings.FloorSize);

        var s = lastStablePos;

        Gizmos.color = Color.green;
        //dirty
        Vector2 position = Vector2.zero;
        Vector2 velocity = Vector2.zero + Vector2.up * settings.JumpVelocity;
        float d = Time.fixedDeltaTime;
        var g = Physics2D.gravity;

        for (int i = 0; i < 1000; i++)
        {
            var prevPosition = position;
            velocity = velocity + g * d;
            position += velocity * d;

            // The vertical arc ends at its apex, the first step where vertical speed turns
            // negative.
            if (velocity.y < 0)
                break;

            Gizmos.DrawLine(s + prevPosition, s + position);
        }
        Gizmos.DrawWireSphere(s + position, 0.5f);

        Gizmos.color = Color.magenta;
        //dirty
        position = Vector2.zero;
        velocity = Vector2.up * settings.JumpVelocity + Vector2.right * body.velocity.x;
        d = Time.fixedDeltaTime;
        g = Physics2D.gravity;
        var doneInVector = false;

        for (int i = 0; i < 1000; i++)
        {
            var prevPosition = position;
            velocity = velocity + g * d;
            position += velocity * d;

            // Marks the apex with a sphere, then keeps going until the arc drops below its start
            // height.
            if (doneInVector == false && velocity.y < 0)
            {
                Gizmos.DrawWireSphere(s + position, 0.5f);
                doneInVector = true;
            }

            if (position.y < 0)
                break;

            Gizmos.DrawLine(s + prevPosition, s + position);
        }
        Gizmos.DrawWireSphere(s + position, 0.5f);

        Gizmos.color = Color.magenta;
        //dirty
        position = Vector2.zero;
        velocity = Vector2.up * settings.JumpVelocity + Vector2.right * (settings.OnFloor.linear.Max * speedMultiplier);
        d = Time.fixedDeltaTime;
        g = Physics2D.gravity;
        doneInVector = false;

        for (int i = 0; i < 1000; i++)
        {
            var prevPosition = position;
            velocity = velocity + g * d;
            position += velocity * d;

            if (doneInVector == false && velocity.y < 0)
            {
                Gizmos.DrawWireSphere(s + position, 0.5f);
                position.x = -position.x;
                Gizmos.DrawWireSphere(s + position, 0.5f);
                position.x = -position.x;
                doneInVector = true;
            }

            if (position.y < 0)
                break;

            Gizmos.DrawLine(s + prevPosition, s + position);
            // Each segment is also drawn with x negated, giving the same arc toward the other
            // side.
            prevPosition.x = -prevPosition.x;
            position.x = -position.x;
            Gizmos.DrawLine(s + prevPosition, s + position);
            position.x = -position.x;
        }
        Gizmos.DrawWireSphere(s + position, 0.5f);
        position.x = -position.x;
        Gizmos.DrawWireSphere(s + position, 0.5f);
        position.x = -position.x;

        Gizmos.color = Color.red;
        //dirty
        position = Vector2.zero;
        velocity = Vector2.up * settings.WallJumpVelocityY + Vector2.right * settings.WallJumpVelocityX;
        d = Time.fixedDeltaTime;
        g = Physics2D.gravity;
        doneInVector = false;

        for (int i = 0; i < 1000; i++)
        {
            var prevPosition = position;
            velocity = velocity + g * d;
            position += velocity * d;

            if (doneInVector == false && velocity.y < 0)
            {
                Gizmos.DrawWireSphere(s + position, 0.5f);
                position.x = -position.x;
                Gizmos.DrawWireSphere(s + position, 0.5f);
                position.x = -position.x;
                doneInVector = true;
            }

            if (position.y < 0)
                break;

            Gizmos.DrawLine(s + prevPosition, s + position);
            prevPosition.x = -prevPosition.x;
            position.x = -position.x;
            Gizmos.DrawLine(s + prevPosition, s + position);
            position.x = -position.x;
        }
        Gizmos.DrawWireSphere(s + position, 0.5f);
        position.x = -position.x;
        Gizmos.DrawWireSphere(s + position, 0.5f);
        position.x = -position.x;
    }

    public void Draw(Vector2 startVelocity)
    {

    }

    /// <summary>
    /// Requires WallJump to be enabled, so with it off, wall sliding and wall glue never apply; a
    /// floor or ring contact also overrides a wall.
    /// </summary>
    public override bool OnWall
    {
        get
        {
            return settings.WallJump && wallContacts > 0 && !OnFloor && !OnRing;
        }
    }

    public override bool OnFloor
    {
        get
        {
            return floorContacts > 0;
        }
    }

    /// <summary>
    /// Needs both wall and floor contact with input pressing into the wall, meaning input opposite
    /// wallNormal.
    /// </summary>
    public override bool Pushing
    {
        get
        {
            return wallContacts > 0 && floorContacts > 0 && wallNormal.x * controllerDirection.x < 0;
        }
    }

    public override UnityEngine.Vector2 Position
    {
        get
        {
            return body.position;
        }
    }

    public override UnityEngine.Vector2 Velocity
    {
        get
        {
            return body.velocity;
        }
    }

    public override float AngularVelocity
    {
        get
        {
            return body.angularVelocity;
        }
    }

    public override UnityEngine.Vector2 ControllerDirection
    {
        get
        {
            return controllerDirection;
        }
    }

    public override Vector2? RopePointPosition
    {
        get
        {
            return currentRope ? (Vector2?)(Vector2)currentRope.transform.position : null;
        }
    }

    public override bool Climb
    {
        get
        {
            return climbJoint != null;
        }
    }

    public override Vector2? GumPointPosition
    {
        get
        {
            return currentGum ? (Vector2?)(Vector2)currentGum.transform.position : null;
        }
    }

    public override bool OnRing { get; set; }
    /// <summary>
    /// Returns the hanging point's position, or zero when not hanging.
    /// </summary>
    public override Vector2 ClimbPoint
    {
        get
        {
            if (Climb)
            {
                return currentClimbPoint.Value.position;
            }

            return Vector2.zero;
        }
    }

    private float _DistanceToFloor;
    private float _DistanceToWallForward;
    public override float DistanceToFloor
    {
        get
        {
            return _DistanceToFloor;
        }
    }

    /// <summary>
    /// float.MaxValue when the backward sweep finds no wall-like surface.
    /// </summary>
    public float _DistanceToWallBackward;

    public override float DistanceToWallForward
    {
        get
        {
            return _DistanceToWallForward;
        }
    }
    public override float DistanceToWallBackward
    {
        get
        {
            return _DistanceToWallBackward;
        }
    }

    /// <summary>
    /// Draws a red line from each contact point to the player for one second, for debugging only.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        foreach (var contact in collision.contacts)
        {
            Debug.DrawLine(contact.point, transform.position, Color.red, 1);
        }
    }

    /// <summary>
    /// Inspector context-menu action that serialises settings to JSON and copies it to the system
    /// clipboard through a TextEditor.
    /// </summary>
    [ContextMenu("Copy settings")]
    private void CopySettings()
    {
        string str = JsonUtility.ToJson(settings);
        TextEditor te = new TextEditor();
        te.text = str;
        te.SelectAll();
        te.Copy();
    }
}
