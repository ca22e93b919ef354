using UnityEngine;
using UnityEngine.EventSystems;

public static class PointerEventUtils
{
    /// <summary>
    /// The point of the plane under the pointer, seen through cam (the main camera when null).
    /// </summary>
    public static Vector3 WorldPos(PointerEventData data, Plane plane, Camera cam)
    {
        if (cam == null)
            cam = Camera.main;
        var ray = cam.ScreenPointToRay(data.position);
        float distance;
        plane.Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }
}
