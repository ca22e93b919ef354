/*
 * Stores a climb contact; currentFloorNormal removes initialMatrix's rotation and scale, then
 * applies the collider's current ones, so the normal follows a turning collider.
 */
using UnityEngine;

public struct ClimbPoint {
    public Vector2 position;
    public Vector2 wallNormal;
    public Vector2 floorNormal;
    public Collider2D collider;
    public Matrix4x4 initialMatrix;

    public Vector3 currentFloorNormal
    {
        get
        {
            var v = initialMatrix.inverse.MultiplyVector(floorNormal);
            return collider.transform.localToWorldMatrix.MultiplyVector(v);
        }
    }
}
