using System.Collections;
using UnityEngine;

/// <summary>
/// The home map's camera. One finger drags the map and two fingers pinch to zoom; each zoom sends
/// ZoomEvent with the zoom against the starting size (2 is twice as close). While clampOrthosize is
/// on, the size stays between MinSize and MaxSize.
/// </summary>
public class MapCamera : MonoBehaviour
{
    public struct ZoomEvent
    {
        public float zoom;
    }

    public static bool clampOrthosize = true;

    public float MinSize = 3;
    public float MaxSize = 10;
    public float LookAtTime = 0.5f;

    private Camera _camera;
    private float _baseSize;
    private Coroutine _moving;

    private void Awake()
    {
        _camera = GetComponent<Camera>();
        _baseSize = _camera.orthographicSize;
    }

    private void Update()
    {
        if (Input.touchCount == 1)
        {
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved)
            {
                // The map follows the finger: a drag of the screen's height moves it two sizes.
                transform.position -= (Vector3) (touch.deltaPosition * (2 * _camera.orthographicSize / Screen.height));
            }
        }
        else if (Input.touchCount == 2)
        {
            var a = Input.GetTouch(0);
            var b = Input.GetTouch(1);
            float now = Vector2.Distance(a.position, b.position);
            float before = Vector2.Distance(a.position - a.deltaPosition, b.position - b.deltaPosition);
            if (now > 0 && before > 0 && now != before)
            {
                Zoom(_camera.orthographicSize * before / now);
            }
        }
    }

    private void Zoom(float size)
    {
        if (clampOrthosize)
        {
            size = Mathf.Clamp(size, MinSize, MaxSize);
        }
        _camera.orthographicSize = size;
        GlobalEventBus.Send(new ZoomEvent {zoom = _baseSize / size});
    }

    /// <summary>
    /// Centres the view on the position, over LookAtTime seconds when smooth.
    /// </summary>
    public void LookAt(Vector3 position, bool smooth)
    {
        var target = new Vector3(position.x, position.y, transform.position.z);
        if (_moving != null)
        {
            StopCoroutine(_moving);
            _moving = null;
        }
        if (smooth)
        {
            _moving = StartCoroutine(Move(target));
        }
        else
        {
            transform.position = target;
        }
    }

    private IEnumerator Move(Vector3 target)
    {
        var start = transform.position;
        for (float time = 0; time < LookAtTime; time += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(start, target, time / LookAtTime);
            yield return null;
        }
        transform.position = target;
        _moving = null;
    }
}
