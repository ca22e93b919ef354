/*
 * Lets the pointer drag a Rigidbody2D by this point. Pointer events, received here or forwarded by
 * the DragPointEventHandler that Awake adds to the body's object, set a target on the body's
 * plane. While the point is held, each physics step applies an impulse at this point toward that
 * target. With freezPos set, the body's position is frozen except while it is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragPoint : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{

    public Rigidbody2D body;

    private void Awake()
    {
        // GetComponentInParent also searches this object. The added handler sends presses that
        // land on the body's own object back to this point.
        body = GetComponentInParent<Rigidbody2D>();
        body.gameObject.AddComponent<DragPointEventHandler>().point = this;

        if (freezPos){
            body.constraints = RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation;
        }
    }

    private bool draging;

    private Vector2 position;

    public bool freezPos;
    
    private void FixedUpdate()
    {
        if (!draging)
        {
            return;
        }

        Vector2 planeForce = position - (Vector2) transform.position;
        Vector2 pointVelocity = body.GetPointVelocity(transform.position);


        // The pull is twice the offset, capped at 5, and the damping removes 0.3 of the point's
        // velocity. For example, an offset of 4 gives a pull of 5, not 8.
        Vector2 movementForce = Vector2.ClampMagnitude(planeForce * 2f, 5f);
        Vector2 viscosityForce = -pointVelocity * 0.3f;
        
        Vector2 force = (movementForce + viscosityForce);



        body.AddForceAtPosition(force, transform.position, ForceMode2D.Impulse);

    }

    private static Vector3 PlaneCast(Plane plane, Ray ray){
            
        
        plane.Raycast(ray, out var distanceToPoint);

        var newDist = distanceToPoint ;
        return ray.GetPoint(newDist);
    }

    public void OnDrag(PointerEventData eventData)
    {
        var ray = Camera.main.ScreenPointToRay(eventData.position);
        
        // The plane faces along the body's forward axis and passes through its position, so the
        // pointer ray is projected to the body's depth.
        var plane = new Plane(body.transform.forward, body.transform.position);

        var zPoint = PlaneCast(plane, ray);
        
        position = zPoint;

        GestureDetector.disableUpdateOnce = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        draging = true;
        OnDrag(eventData);
        GestureDetector.disableUpdateOnce = true;

        if (freezPos) {
            body.constraints = RigidbodyConstraints2D.FreezeRotation;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        draging = false;
        GestureDetector.disableUpdateOnce = true;

        if (freezPos) {
            body.constraints = RigidbodyConstraints2D.FreezePosition |
                               RigidbodyConstraints2D.FreezeRotation;
        }
    }
}
