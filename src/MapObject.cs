/*
 * Clickable map element whose look is driven by an integer State animator parameter. A click sends
 * MapObjectClickedEvent on GlobalEventBus; SetState jumps all child animators to a state, while
 * Repair advances only the first Animator found by one state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public struct MapObjectClickedEvent {
    public MapObject target;

    public MapObjectClickedEvent(MapObject target) {
        this.target = target;
    }
}

public class MapObject : UIBehaviour, IPointerClickHandler {
    /// <summary>
    /// Serialized data saved under the old field name id loads into type.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("id")]
    public MapObjectEnum type;
    [System.NonSerialized]
    public int id = -1;
    public GameObject HighlightObject;
    public AnimatorHash stateHash = new AnimatorHash("State");

    protected override void Awake () {
        base.Awake();
        SetHighlight(false);
    }

    public static bool isGarbage(MapObjectEnum type) {
        return type == MapObjectEnum.Leaf || type == MapObjectEnum.Stick;
    }

    public void OnPointerClick (PointerEventData eventData) {
        GlobalEventBus.Send(new MapObjectClickedEvent(this));
    }

    private CachedComponent<Animator> animator = new CachedComponent<Animator>(c => c.GetComponentInChildren<Animator>());

    public void Repair () {
        GotoNextState();
    }

    public void SetState (int state) {
        var animators = GetComponentsInChildren<Animator>(true);
        foreach(var a in animators) {
            a.SetInteger(stateHash, state);
            // Ten updates of 60 seconds each run the animator through its transitions at once, so
            // the object appears already in the target state.
            for(int i = 0; i < 10; i++) {
                a.Update(60.0f);
            }
        }
    }

    void GotoNextState () {

        Animator anim = animator.Get(this);
            anim.SetInteger(stateHash, anim.GetInteger(stateHash) + 1);
    }

    public void SetHighlight (bool state) {
        HighlightObject.SetActive(state);
    }
}
