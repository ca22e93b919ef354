/*
 * Base for pickups that can be taken once, either by a living player's rigidbody entering the
 * trigger or by a pointer press when the player's controller is PlayerControllerFullAuto. Both
 * paths mark the item taken, disable all its Collider2D components, post a CollectableTaked event
 * unless SkipTakeAnimation is set, and then call the subclass's Take.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class Collectable : MonoBehaviour, IPointerDownHandler, IDragHandler {
    
    public bool SkipTakeAnimation;

    [HideInInspector]
    [SerializeField]
    public bool taken;

    private void OnTriggerEnter2D(Collider2D collider) {
        if (taken)
            return;

        if (collider.attachedRigidbody == null)
            return;

        var player = collider.attachedRigidbody.GetComponent<PlayerScript>();
        if (player == null)
            return;
        if (player.IsDead)
            return;
        
        // taken is set before Take runs, so a second trigger or press arriving during Take returns
        // early.
        taken = true;
        DisableColliders();
        
        SendCollectEvent();
        
        Take(player);
    }

    private void SendCollectEvent() {
        if (SkipTakeAnimation)
            return;
        
        GlobalEventBus.Send(new CollectableTaked(){ current = this });
    }

    /// <summary>
    /// Searches the scene for the PlayerScript each time it is read.
    /// </summary>
    protected bool IsFullAutoMode => FindObjectOfType<PlayerScript>().controller is PlayerControllerFullAuto;


    // for full auto control
    public virtual void OnPointerDown(PointerEventData eventData) {
        if (taken)
            return;
        
        if (IsFullAutoMode) {
            DisableColliders();
            taken = true;
            SendCollectEvent();
            Take(FindObjectOfType<PlayerScript>());
        }
    }

    public void DisableColliders() {
        foreach (var collider2D in GetComponents<Collider2D>()) {
            collider2D.enabled = false;
        }
    }

    public virtual void OnDrag(PointerEventData eventData) {

    }

    public struct CollectableTaked {
        public Collectable current;
    }

    public abstract void Take(PlayerScript player);

}
