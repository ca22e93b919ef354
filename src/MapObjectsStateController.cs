/*
 * Keeps the state that map objects ask for through a global request. Garbage piles read whether
 * they have been cleared, and other objects read how many repairs of their type have happened.
 * Cleared garbage is persisted as a list of flags indexed by object id, and clearing a pile takes
 * one from the garbage resource. Each state query for garbage first lets some cleared piles
 * reappear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RaceForNuts;

public class MapObjectsStateController
{
    /// <summary>
    /// Repair counts per object type, held in memory only: they are not saved and start empty for
    /// each instance.
    /// </summary>
    Dictionary<MapObjectEnum, int> states = new Dictionary<MapObjectEnum, int>();
    public MapObjectsStateController()
    {
        GlobalRequest.SetHandler<MapObjectCurrentStateRequest>(HandleStateRequest);
        GlobalEventBus.Subscribe<RepairMapObjectEvent>(HandleRepairMapObjectEvent);
        GlobalEventBus.Subscribe<RemoveGarbageEvent>(HandleRemoveGarbageEvent);
    }

    void HandleRemoveGarbageEvent(RemoveGarbageEvent obj)
    {
        // ElementAtOrDefault yields false for ids past the end, so an unseen id counts as not
        // removed, and a repeated event for an already removed id changes nothing.
        bool isRemoved = PersistentStorage.data.RemovedGargabe.ElementAtOrDefault(obj.target.id);
        if (!isRemoved)
        {
            // Pads the list with false up to the id; e.g. id 4 on a list of length 2 adds three
            // entries, reaching length 5.
            while (PersistentStorage.data.RemovedGargabe.Count < obj.target.id + 1)
                PersistentStorage.data.RemovedGargabe.Add(false);
            PersistentStorage.data.RemovedGargabe[obj.target.id] = true;
            RaceForNuts.DataBase.instance.ResourcesData.Garbage.Value = RaceForNuts.DataBase.instance.ResourcesData.Garbage.Value.RemoveOne();
            PersistentStorage.Save();
        }
    }

    void HandleRepairMapObjectEvent(RepairMapObjectEvent obj)
    {
        if (!states.ContainsKey(obj.type)) 
            states[obj.type] = 0;
        states[obj.type]++;
    }

    /// <summary>
    /// Each pass flips one removed entry back to false so its garbage reappears. It stops once no
    /// garbage is left, more than five entries are false, the false count reaches the garbage
    /// count, or no entry is removed.
    /// </summary>
    void UpdateGarbageAppearance()
    {
        while (true)
        {
            var garbage = RaceForNuts.DataBase.instance.ResourcesData.Garbage.Value.CurrentCount;
            if (garbage == 0)
                return;
            var closedAreasCount = PersistentStorage.data.RemovedGargabe.Count(b => !b);
            if (closedAreasCount > 5)
                return;
            if (closedAreasCount >= garbage || closedAreasCount == PersistentStorage.data.RemovedGargabe.Count)
                return;
            // UnityEngine.Random.Range is [min,max): an index among the removed entries
            var newIndex = UnityEngine.Random.Range(0, PersistentStorage.data.RemovedGargabe.Count - closedAreasCount);
            // Walks the removed entries, skipping newIndex of them; e.g. with flags
            // [true,false,true] and newIndex 1, index 0 is skipped and index 2 is restored.
            for (int i = 0; i < PersistentStorage.data.RemovedGargabe.Count; i++)
            {
                if (PersistentStorage.data.RemovedGargabe[i])
                {
                    if (newIndex == 0)
                    {
                        PersistentStorage.data.RemovedGargabe[i] = false;
                        PersistentStorage.Save();
                        Debug.LogWarning("Garbage added");
                        break;
                    }
                    newIndex--;
                }
            }
        }
    }

    MapObjectCurrentStateRequest HandleStateRequest(MapObjectCurrentStateRequest request)
    {
        if (MapObject.isGarbage(request.target.type))
        {
            UpdateGarbageAppearance();
            request.result = PersistentStorage.data.RemovedGargabe.ElementAtOrDefault(request.target.id) ? 1 : 0;
        }
        // Checked after the garbage flag, so a repair count for the type overrides the 0/1 garbage
        // result.
        if (states.ContainsKey(request.target.type))
        {
            request.result = states[request.target.type];
        }           
        return request;
    }
}
