/*
 * Nut collectable that a pointer can drag in full-auto mode. Pinning makes its body kinematic and
 * turns off its solid colliders while it is held. Releasing the pointer or ending the drag unpins
 * it so physics resumes. Taking it plays the take animation and pins it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NutScript : Collectable, IBeginDragHandler, IEndDragHandler, IPointerUpHandler
{
    public Animator animator;
    private PointerEventData currentPointer;

    public override void Take(PlayerScript player)
    {
        animator.SetBool("Take", true);
        player.OnTakeNut(this);
        Pin();
    }

    private void Update()
    {
        if (currentPointer == null)
            return;

        // Follows the dragging pointer on a plane through the nut and keeps the nut's own z.
        var position = PointerEventUtils.WorldPos(currentPointer, new Plane(Vector3.forward, transform.position), null);
        transform.position = VectorUtils.SetZ(position, transform.position.z);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (!IsFullAutoMode)
            return;

        Pin();
        currentPointer = eventData;
        GestureDetector.disableUpdateOnce = true;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        Unpin();
    }

    public void Pin()
    {
        // A taken nut is left unchanged.
        if (taken)
            return;
       
        var body = GetComponent<Rigidbody2D>();
        body.bodyType = RigidbodyType2D.Kinematic;
        body.velocity = Vector2.zero;
        var colliders = GetComponents<Collider2D>();

        // Only solid colliders are switched off; triggers keep working.
        foreach (var _collider in colliders)
        {
            if (!_collider.isTrigger)
                _collider.enabled = false;
        }
    }

    public void Unpin()
    {
        if (taken)
            return;
      
        // Outside full-auto mode the nut is never unpinned here, so once pinned it stays
        // kinematic.
        if (!IsFullAutoMode)
            return;

        var body = GetComponent<Rigidbody2D>();
        body.bodyType = RigidbodyType2D.Dynamic;
        var colliders = GetComponents<Collider2D>();

        foreach (var _collider in colliders)
        {
            if (!_collider.isTrigger)
                _collider.enabled = true;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!IsFullAutoMode)
            return;

        Pin();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Unpin();
        // Stops Update from following the pointer.
        currentPointer = null;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Unpin();
    }
}
