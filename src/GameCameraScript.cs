using UnityEngine;

/// <summary>
/// The level camera: follows the target inside the map's CameraBounds, or shows the whole bounds
/// in ShowAllMode, and fades the screen through a full-screen overlay.
/// </summary>
public class GameCameraScript : MonoBehaviour
{
    public Transform target;

    /// <summary>
    /// Full-screen overlay whose alpha is the fade; it is switched off while fully transparent so
    /// it does not catch touches.
    /// </summary>
    public CanvasGroup fader;

    /// <summary>
    /// Share of the distance to the target covered per second of game time.
    /// </summary>
    public float followSpeed = 5f;

    /// <summary>
    /// Fade change per real second: the fade runs on unscaled time, so it also ends while the game
    /// is frozen at time scale 0.
    /// </summary>
    public float fadeSpeed = 2f;

    private Camera _camera;
    private float _defaultSize;
    private float _fade;
    private float _fadeTarget;

    public bool ShowAllMode { get; set; }

    public CameraBounds bounds { get; set; }

    /// <summary>
    /// Setting it jumps to the value and ends any running fade.
    /// </summary>
    public float Fade
    {
        get { return _fade; }
        set
        {
            _fade = value;
            _fadeTarget = value;
            ApplyFade();
        }
    }

    private void Awake()
    {
        _camera = GetComponent<Camera>();
        _defaultSize = _camera.orthographicSize;
    }

    /// <summary>
    /// Moves the fade toward the value; it lands exactly on it, so callers may wait for
    /// Fade == value.
    /// </summary>
    public void FadeTo(float value)
    {
        _fadeTarget = value;
    }

    /// <summary>
    /// Jumps to the target at once (a new spawn), still kept inside the bounds.
    /// </summary>
    public void CenterTarget()
    {
        MoveTo(target.position);
    }

    private void Update()
    {
        if (_fade != _fadeTarget)
        {
            _fade = Mathf.MoveTowards(_fade, _fadeTarget, fadeSpeed * Time.unscaledDeltaTime);
            ApplyFade();
        }
    }

    private void LateUpdate()
    {
        Vector2 position = transform.position;
        MoveTo(Vector2.Lerp(position, target.position, Mathf.Clamp01(followSpeed * Time.deltaTime)));
    }

    private void MoveTo(Vector2 position)
    {
        if (ShowAllMode && bounds)
        {
            // The box of the outline is in the bounds' local space, so its position is added.
            var box = bounds.GetBound();
            position = (Vector2)box.center + (Vector2)bounds.transform.position;
            _camera.orthographicSize = Mathf.Max(box.extents.y, box.extents.x / _camera.aspect);
        }
        else
        {
            _camera.orthographicSize = _defaultSize;
            // The circle reaches the edges of the longer side of the view, so no straight edge of
            // the outline comes into view.
            if (bounds)
                position = bounds.CorrectPosition(position, Mathf.Max(_defaultSize, _defaultSize * _camera.aspect));
        }

        transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    private void ApplyFade()
    {
        fader.alpha = _fade;
        fader.gameObject.SetActive(_fade > 0);
    }
}
