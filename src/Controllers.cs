/*
 * Turns player input into a movement direction, a jump flag and action events for a player object.
 * The abstract PlayerController stores the direction and the delegates. Each subclass fills them
 * from its own source. PlayerControllerManual reads the keyboard each frame, plus touch strips on
 * the left half of the screen and gestures on the right half. PlayerControllerTapRun and
 * PlayerControllerAutoRun drive everything from gestures. PlayerControllerFullAuto only sets a
 * fixed rightward direction. Controllers that subscribe to UnityEvents.OnUpdate or a
 * GestureDetector must be disposed to unsubscribe.
 */
using UnityEngine;

public abstract class PlayerController : System.IDisposable
{
    /// <summary>
    /// Subclasses raise these through SafeInvoke when a gesture or key maps to the action;
    /// listeners attach here.
    /// </summary>
    public System.Action JumpDown;
    public System.Action LeftDown;
    public System.Action RightDown;
    public System.Action UpDown;
    public System.Action DownDown;
    public System.Action Use;
    /// <summary>
    /// PlayerControllerAutoRun ignores every gesture while this is set; the other controllers in
    /// this file do not read it.
    /// </summary>
    public bool disabled = false;

    /// <summary>
    /// Backing store for Direction; overrides of the property may filter what they return but write
    /// through to this field.
    /// </summary>
    protected Vector2 rawDirection;

    public PlayerController(PlayerScript player)
    {
        this.player = player;
    }

    /// <summary>
    /// Virtual so a subclass can hide the stored direction without losing it, as
    /// PlayerControllerTapRun does.
    /// </summary>
    public virtual Vector2 Direction
    {
        get
        {
            return rawDirection;
        }
        set
        {
            rawDirection = value;
        }
    }

    public bool Jump { get; protected set; }

    public PlayerScript player { get; private set; }

    /// <summary>
    /// Goes through the virtual setter, so any override sees the reset.
    /// </summary>
    internal void Stop()
    {
        Direction = new Vector2(0, 0);
    }

    /// <summary>
    /// The base clears only JumpDown and Use; subclasses clear the rest and remove their own
    /// subscriptions.
    /// </summary>
    public virtual void Dispose()
    {
        JumpDown = null;
        Use = null;
    }

    /// <summary>
    /// Replaces x with the clamped argument and keeps y; the current x is not added to. From (1,
    /// 0.5), AddDirX(-1) gives (-1, 0.5), and AddDirX(3) gives x = 1.
    /// </summary>
    protected void AddDirX(float x)
    {
        float newDirX = 0;

        newDirX += x;

        Vector2 d = Direction;
        d.x = Mathf.Clamp(newDirX, -1, 1);
        Direction = d;
    }

    /// <summary>
    /// Reads and writes through the virtual property, so an override's getter decides which value
    /// gets negated and stored.
    /// </summary>
    public virtual void Flip()
    {
        Vector2 d = Direction;
        d.x = -d.x;
        Direction = d;
    }
}

public class PlayerControllerManual : PlayerController
{
    /// <summary>
    /// Converts between centimetres and the dpi units used in the screen maths.
    /// </summary>
    private const float CM = 0.39f;

    /// <summary>
    /// Screen.dpi, or 160 where the device reports 0, which would make the sizes infinite or NaN.
    /// </summary>
    float Dpi
    {
        get { return Screen.dpi > 0 ? Screen.dpi : 160f; }
    }

    /// <summary>
    /// Covers the right half of the screen; the left half is read as touch strips in Update.
    /// </summary>
    private GestureDetector gestures;

    /// <summary>
    /// Hooks Update into UnityEvents.OnUpdate; only Dispose removes it, so the controller keeps
    /// polling until disposed.
    /// </summary>
    public PlayerControllerManual(PlayerScript player) : base(player)
    {
        var events = Singleton<UnityEvents>.instance;
        UnityEvents.OnUpdate += Update;

        gestures = new GestureDetector(new Rect(Screen.width / 2f, 0, Screen.width / 2f, Screen.height), 0.25f);
        gestures.GestureDetected += OnGestureDetected;
    }

    /// <summary>
    /// A HoldDown on the floor, or on a wall while not climbing, is handled as a Tap. A Tap sets
    /// Jump and is then ignored until HoldUp clears it, so one press yields one jump. While
    /// climbing, a Tap raises UpDown instead of JumpDown.
    /// </summary>
    public virtual void OnGestureDetected(GestureDetector.GestureType type)
    {
        switch (type)
        {
            case GestureDetector.GestureType.HoldDown:
                if (player.OnFloor || (player.OnWall && !player.Climb))
                {
                    OnGestureDetected(GestureDetector.GestureType.Tap);
                }
                break;
            case GestureDetector.GestureType.Tap:
                if (Jump)
                    break;
                Jump = true;
                if (player.Climb)
                {
                    UpDown.SafeInvoke();
                }
                else
                {
                    JumpDown.SafeInvoke();
                }
                break;
            // An upward swipe raises both Use and UpDown, in that order.
            case GestureDetector.GestureType.Up:
                Use.SafeInvoke();
                UpDown.SafeInvoke();
                break;
            case GestureDetector.GestureType.Down:
                DownDown.SafeInvoke();
                break;
            case GestureDetector.GestureType.HoldUp:
                Jump = false;
                break;

        }
    }

    /// <summary>
    /// Pixels divided by dpi give inches; dividing by 0.39 gives centimetres. 1920 px at 480 dpi is
    /// 4 in, about 10.26 cm.
    /// </summary>
    Vector2 ScreenSizeCM
    {
        get
        {
            return new Vector2(Screen.width, Screen.height) / Dpi / CM;
        }
    }

    Rect ToScreen(Rect cm)
    {
        return new Rect(ToScreen(cm.position), ToScreen(cm.size));
    }

    /// <summary>
    /// Centimetres times 0.39 give inches; times dpi give pixels. 1.5 cm at 160 dpi is 1.5 × 0.39 ×
    /// 160 = 93.6 px.
    /// </summary>
    Vector2 ToScreen(Vector2 cm)
    {
        return cm * CM * Dpi;
    }

    Vector2 ScreenToCm(Vector2 screen)
    {
        return screen / (CM * Dpi);
    }

    /// <summary>
    /// A touch counts if it is in the Began, Moved or Stationary phase and inside the rect; Ended
    /// and Canceled touches are skipped. With touch emulation on, a held left mouse button at a
    /// point inside the rect also counts.
    /// </summary>
    bool HasTouchAt(Rect screenRect)
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            var touch = Input.GetTouch(i);

            if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Began)
            {
                if (screenRect.Contains(touch.position))
                    return true;
            }
        }

        if (GestureDetector.EmulateTouches && Input.GetMouseButton(0))
        {
            if (screenRect.Contains(Input.mousePosition))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The direction is rebuilt from zero every frame, so letting go stops movement at once.
    /// Holding A and D together, or touching both strips, sums to 0.
    /// </summary>
    void Update(float time)
    {
        Vector2 dir = Vector2.zero;

        // The left strip is the first 1.5 cm from the screen's left edge; on a 1080 px wide screen
        // at 160 dpi that is 0 to 93.6 px.
        if (Input.GetKey(KeyCode.A) || HasTouchAt(ToScreen(new Rect(0, 0, 1.5f, ScreenSizeCM.y))))
            dir.x += -1;

        // The right-move zone runs from 1.5 cm to the middle of the screen, ending where the
        // gesture rect begins; at 1080 px and 160 dpi that is 93.6 to 540 px.
        if (Input.GetKey(KeyCode.D) || HasTouchAt(ToScreen(new Rect(1.5f, 0, ScreenSizeCM.x / 2f - 1.5f, ScreenSizeCM.y))))
            dir.x += 1;

        if (Input.GetKey(KeyCode.W))
            dir.y += 1;
        if (Input.GetKey(KeyCode.S))
            dir.y += -1;

        // GetKeyDown is true only on the frame of the press, so holding Shift fires Use once.
        if (Input.GetKeyDown(KeyCode.LeftShift))
            Use.SafeInvoke();

        // Assigns the whole vector, which overwrites anything AddDirX or Flip stored since the
        // last frame.
        Direction = dir;
    }

    public override void Dispose()
    {
        base.Dispose();
        UnityEvents.OnUpdate -= Update;
        JumpDown = null;
        UpDown = null;
        LeftDown = null;
        RightDown = null;
        DownDown = null;
        Use = null;
        gestures.Dispose();
    }
}

public class PlayerControllerTapRun : PlayerController
{
    bool explicitDerection = false;

    /// <summary>
    /// Unscaled time of the last counted release, so a timeScale of 0 does not stall the timing
    /// windows below.
    /// </summary>
    float upTime = 0;
    /// <summary>
    /// isHold is true while a finger is down; keepRuning holds the direction visible until the
    /// player is back on the floor.
    /// </summary>
    bool isHold = false;
    bool keepRuning = false;
    GestureDetector.GestureType prevGesture = GestureDetector.GestureType.Up;

    float upTimeElapsed
    {
        get
        {
            return Time.unscaledTime - upTime;
        }
    }

    GestureDetector gestures = new GestureDetector(null, 0.25f);

    public PlayerControllerTapRun(PlayerScript player, bool explicitDirection) : base(player)
    {
        explicitDerection = explicitDirection;
        UnityEvents.OnUpdate += Update;
        gestures.GestureDetected += OnGestureDetected;
        Direction = new Vector2(0, 0);
    }

    /// <summary>
    /// The stored direction is reported only while held, within 0.1 s after release, or while
    /// keepRuning is set; otherwise zero is returned, but the stored value is kept for the next
    /// hold. After a release at t = 5.00, t = 5.05 still moves and t = 5.11 reads zero.
    /// </summary>
    public override Vector2 Direction
    {
        get
        {
            if (isHold || upTimeElapsed < 0.1f || keepRuning)
            {
                return base.Direction;
            }
            else return default(Vector2);
        }
        set
        {
            base.Direction = value;
        }
    }

    /// <summary>
    /// While climbing, a Tap or secondary hold raises UpDown and starts running. On the floor, a
    /// plain Tap at least 0.5 s after the last release starts running without a jump. Any other
    /// case jumps.
    /// </summary>
    public void OnGestureDetected(GestureDetector.GestureType type)
    {
        switch (type)
        {
            case GestureDetector.GestureType.Tap:
            case GestureDetector.GestureType.SecondaryHoldDown:
                if (player.Climb)
                {
                    isHold = true;
                    keepRuning = true;
                    UpDown.SafeInvoke();
                }
                else if (upTimeElapsed >= 0.5f && player.OnFloor && type != GestureDetector.GestureType.SecondaryHoldDown)
                {
                    isHold = true;
                    keepRuning = true;
                }
                else
                {
                    JumpDown.SafeInvoke();
                    isHold = true;
                }
                break;
            // While climbing, a swipe the same way as the wall normal jumps off the wall instead
            // of steering.
            case GestureDetector.GestureType.Left:
                if (player.Climb)
                {
                    var wallNormal = player.currentClimbPoint.Value.wallNormal;
                    if (wallNormal.x < 0)
                    {
                        JumpDown.SafeInvoke();
                        break;
                    }
                }
                AddDirX(-1);
                LeftDown.SafeInvoke();
                isHold = true;
                keepRuning = true;
                break;
            case GestureDetector.GestureType.Right:
                if (player.Climb)
                {
                    var wallNormal = player.currentClimbPoint.Value.wallNormal;
                    if (wallNormal.x > 0)
                    {
                        JumpDown.SafeInvoke();
                        break;
                    }
                }
                AddDirX(1);
                RightDown.SafeInvoke();
                isHold = true;
                keepRuning = true;
                break;
            case GestureDetector.GestureType.Up:
                UpDown.SafeInvoke();
                break;
            case GestureDetector.GestureType.Down:
                DownDown.SafeInvoke();
                break;
            // A release that follows an Up swipe does not restart upTime, so the 0.1 s and 0.5 s
            // windows keep counting from the earlier release.
            case GestureDetector.GestureType.HoldUp:
                Jump = false;
                if (prevGesture != GestureDetector.GestureType.Up)
                    upTime = Time.unscaledTime;
                isHold = false;
                break;
            case GestureDetector.GestureType.HoldDown:
                break;
        }
        prevGesture = type;
    }

    public override void Dispose()
    {
        base.Dispose();
        UnityEvents.OnUpdate -= Update;
        gestures.Dispose();
    }

    /// <summary>
    /// A run started on the floor is cleared on the next update, so it lasts only while held plus
    /// the 0.1 s grace; one started in the air lasts until landing.
    /// </summary>
    void Update(float time)
    {
        if (player.OnFloor && keepRuning)
        {
            keepRuning = false;
        }
    }
}

public class PlayerControllerFullAuto : PlayerController
{
    public PlayerControllerFullAuto(PlayerScript player) : base(player)
    {
        // Always runs right; no gestures or events are wired up.
        Direction = new Vector2(1, 0);
    }
}

public class PlayerControllerAutoRun : PlayerController
{
    bool explicitDerection = false;
    GestureDetector.GestureType prevGesture = GestureDetector.GestureType.Up;

    GestureDetector gestures = new GestureDetector(null, 0.25f);

    public PlayerControllerAutoRun(PlayerScript player, bool explicitDirection) : base(player)
    {
        explicitDerection = explicitDirection;
        gestures.GestureDetected += OnGestureDetected;
        Direction = new Vector2(0, 0);
    }

    /// <summary>
    /// While disabled, the gesture is dropped before prevGesture is recorded.
    /// </summary>
    public void OnGestureDetected(GestureDetector.GestureType type)
    {
        if (disabled)
            return;

        switch (type)
        {
            // In explicit mode a long press jumps if already moving; if standing, it starts moving
            // in the look direction. Outside explicit mode it does nothing.
            case GestureDetector.GestureType.HoldDown:
                if (explicitDerection)
                {
                    if (Direction.x != 0)
                    {
                        JumpDown.SafeInvoke();
                        break;
                    }
                    else if (explicitDerection)
                    {
                        AddDirX(player.LookDirection);
                    }
                }
                break;
            // In explicit mode a Tap only starts movement when stopped, and returns early, which
            // also skips the prevGesture update. Otherwise it sets Jump and raises JumpDown, or
            // UpDown while climbing.
            case GestureDetector.GestureType.Tap:
                if (explicitDerection)
                {
                    if (Direction.x == 0)
                    {
                        AddDirX(player.LookDirection);
                        return;
                    }
                }

                if (explicitDerection)
                {
                    return;
                }

                Jump = true;

                if (player.Climb)
                {
                    UpDown.SafeInvoke();
                }
                else
                {
                    JumpDown.SafeInvoke();
                }
                break;
            // Apart from the wall jump-off, explicit mode ignores sideways swipes; otherwise they
            // set x to -1 or 1.
            case GestureDetector.GestureType.Left:
                if (player.Climb)
                {
                    var wallNormal = player.currentClimbPoint.Value.wallNormal;
                    if (wallNormal.x < 0)
                    {
                        JumpDown.SafeInvoke();
                        break;
                    }
                }

                if (explicitDerection)
                {
                    break;
                }
                AddDirX(-1);
                LeftDown.SafeInvoke();
                break;
            case GestureDetector.GestureType.Right:
                if (player.Climb)
                {
                    var wallNormal = player.currentClimbPoint.Value.wallNormal;
                    if (wallNormal.x > 0)
                    {
                        JumpDown.SafeInvoke();
                        break;
                    }
                }
                if (explicitDerection)
                {
                    break;
                }
                AddDirX(1);
                RightDown.SafeInvoke();
                break;
            case GestureDetector.GestureType.Up:
                UpDown.SafeInvoke();
                break;
            case GestureDetector.GestureType.Down:
                DownDown.SafeInvoke();
                break;
            case GestureDetector.GestureType.HoldUp:
                Jump = false;
                break;
        }
        prevGesture = type;
    }

    /// <summary>
    /// This class has no OnUpdate subscription, so only the detector needs disposing.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        gestures.Dispose();
    }
}
