/*
 * Drives the map scene's objects through GlobalEventBus events. Awake numbers garbage objects and
 * applies each object's current state, then the handlers highlight, repair or react to clicks on
 * child MapObjects found by type. A click on uncollected garbage, when allowed, requests 20 coins
 * and advances the object, which stays locked against further clicks until its coin animation
 * completes.
 */
using Object = UnityEngine.Object;
using System;
using System.Collections.Generic;
using System.Linq;
using Utils;
using UnityEngine;
using RaceForNuts;
using System.Collections;


public class MapController : MonoBehaviour {
    public static MapController Instance;
    public MapCamera camera;
    public Action disposeAction;

    public List<MapObject> objectsReadyToRepair = new List<MapObject>();

    List<MapObject> lockedObjects = new List<MapObject>();

    void Awake () {
        disposeAction += GlobalEventBus.Subscribe<RepairMapObjectEvent>(HandleRepairObjectEvent);
        disposeAction += GlobalEventBus.Subscribe<MapObjectClickedEvent>(HandleObjectClickedEvent);
        disposeAction += GlobalEventBus.Subscribe<HilightMapObjectEvent>(HandleHilightMapObjectEvent);
        Application.targetFrameRate = 60;
        SetUpObjects();

        // Only the first controller becomes Instance; later ones still subscribe.
        if(Instance == null) {
            Instance = this;
        }
    }

    public void SetUpObjects() {
        var objects = this.GetComponentsInChildren<MapObject>();
        int garbageCounter = 0;
        foreach(var o in objects) {
            // Garbage objects get ids 0, 1, 2 and so on in child order, and RemovedGargabe is
            // padded with false so each id has an entry: three garbage children give ids 0 to 2
            // and a list of at least three.
            if(MapObject.isGarbage(o.type)) {
                o.id = garbageCounter++;
                while(PersistentStorage.data.RemovedGargabe.Count < o.id+1) {
                    PersistentStorage.data.RemovedGargabe.Add(false);
                }
            }
        }

        foreach(var o in objects) {
            // Each object's state comes from the handler of MapObjectCurrentStateRequest and is
            // applied instantly through SetState.
            var result = GlobalRequest.Request<MapObjectCurrentStateRequest>(new MapObjectCurrentStateRequest() {
                target = o
            });
            o.SetState(result.result);
        }
    }

    void HandleHilightMapObjectEvent (HilightMapObjectEvent e) {
        var objects = FindObjects(e.type).ToArray();
        foreach(var o in objects) {
            o.SetHighlight(e.state);
        }
    }

    void OnDestroy () {
        disposeAction.SafeInvoke();
    }

    void HandleRepairObjectEvent (RepairMapObjectEvent e) {
        var objects = FindObjects(e.type).ToArray();
        if(objects.Length == 0) return;
        camera.LookAt(objects [0].transform.position, true);
        int processingCounter = 0;
        foreach(var o in objects) {
            // Repairs are staggered: the first at 0.5 s, the second at 1 s, and so on.
            YieldUtils.DelayedCall(o.Repair, 0.5f * (++processingCounter));
        }
    }

    void HandleObjectClickedEvent (MapObjectClickedEvent e) {
        // Locked objects are waiting for their coin animation, so repeated clicks cannot award
        // coins twice.
        if(lockedObjects.Contains(e.target)) return;

        var result = GlobalRequest.Request<CanRemoveGarbageRequest>();
        // ElementAtOrDefault gives false for an id outside the list, which counts as not yet
        // removed.
        if(result.result && MapObject.isGarbage(e.target.type) && !PersistentStorage.data.RemovedGargabe.ElementAtOrDefault(e.target.id)) {
            GlobalEventBus.Send<RemoveGarbageEvent>(new RemoveGarbageEvent() {
                target = e.target
            });

            lockedObjects.Add(e.target);
            GlobalRequest.Request<EarnCoins>(new EarnCoins() {
                amount = 20,
                reason = CoinsEarnReason.RemoveGarbage
            });
            e.target.Repair();
            e.target.SetHighlight(false);
            SimpleAudio.Play(ClipType.GarbageRemove);
            GlobalRequest.Request<AniamateCoinsEarn>(new AniamateCoinsEarn() {
                amount = 20,
                from = Camera.main.WorldToScreenPoint(e.target.transform.position),
                bulkSize = 10,
                onComplete = () => lockedObjects.Remove(e.target)
            });
        }
    }

    public IEnumerable<MapObject> FindObjects (MapObjectEnum type) {
        // Rescans children on every call, and the result is evaluated lazily.
        var objects = this.GetComponentsInChildren<MapObject>();
        return objects.Where(m => m.type == type);
    }
}
