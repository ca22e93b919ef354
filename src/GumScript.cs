/*
 * Gum anchor that catches the player on trigger contact and holds them with a spring-like impulse
 * each physics step. A pointer drag pulls the player back, and releasing the pointer launches them
 * like a slingshot. OnTriggerEnter2D attaches the player, OnDrag sets the pull point, FixedUpdate
 * applies the pull, and OnPointerUp launches and detaches. The line renderer draws the band
 * between the gum and the player.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GumScript : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public LineRenderer line;
    public PlayerScript player;
    private Vector2 position;
    public float shootVelocity = 40f;
    private float timeOut;
    private bool draging;

    /// <summary>
    /// New contacts are ignored while a player is held, and for one second after a launch.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (player != null)
            return;

        if (Time.time < timeOut)
            return;

        if (collider.attachedRigidbody == null)
            return;

        var _player = collider.attachedRigidbody.GetComponent<PlayerScript>();

        if (_player == null)
            return;

        // Enlarges the child circle collider 100-fold and stops its body while holding;
        // OnPointerUp divides the radius back.
        var collider3 = GetComponentInChildren<CircleCollider2D>();
        collider3.radius *= 100f;
        collider3.attachedRigidbody.velocity = Vector2.zero;

        player = _player;
        _player.currentGum = this;
    }

    private void Update()
    {
        line.SetPosition(0, transform.position);

        if (player)
            line.SetPosition(1, player.transform.position);
        else
            line.SetPosition(1, transform.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (player == null)
            return;

        var rayMouse = Camera.main.ScreenPointToRay(eventData.position);
        var rayMouse2 = Camera.main.ScreenPointToRay(eventData.position - eventData.delta);
        var zeroPlane = new Plane(transform.forward, transform.position);
        var hitMouse = PlaneCast(zeroPlane, rayMouse);
        var hitMouse2 = PlaneCast(zeroPlane, rayMouse2);
        // The pull point is the pointer projected onto the plane through the gum, kept within 3
        // units of the gum.
        var clampedHit = Vector3.ClampMagnitude(transform.position - hitMouse, 3);

        position = transform.position - clampedHit;
        GestureDetector.disableUpdateOnce = true;
    }

    private void FixedUpdate()
    {
        if (player == null)
            return;

        var target = player.body;

        if (!draging)
        {
            position = transform.position;
        }

        // The impulse pulls the player toward the pull point, stiffer while dragging, and damps
        // their velocity. Example: a player at rest 2 units right of the gum, not dragged, gets an
        // impulse of (-0.6, 0).
        var spread = position - (Vector2)target.transform.position;
        var spreadNorm = spread.normalized;
        var bodyVelocity = target.GetPointVelocity(target.transform.position);
        var forward = spread * (draging ? 2f : 0.3f);
        var braking = -bodyVelocity * 0.1f;
        var torque = forward + braking;

        target.AddForce(torque, ForceMode2D.Impulse);
    }

    private static Vector3 PlaneCast(Plane plane, Ray ray)
    {
        float distance;
        plane.Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        draging = true;
        OnDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        draging = false;
        if (player == null)
            return;

        var spread = player.body.position - (Vector2)transform.position;

        // Releases shorter than 1.5 units keep the player attached.
        if (spread.magnitude <= 1.5f)
            return;

        // Fires the player back through the gum at shootVelocity and turns their controller the
        // same way horizontally.
        player.body.velocity = -spread.normalized * shootVelocity;
        player.body.angularVelocity = 0f;
        var controller = player.controller.Direction;
        controller.x = Mathf.Sign(player.body.velocity.x);
        player.controller.Direction = controller;
        player.AccDelay = 1f;
        timeOut = Time.time + 1f;
        player.currentGum = null;
        player = null;
        var collider = GetComponentInChildren<CircleCollider2D>();
        collider.radius /= 100f;
    }
}
