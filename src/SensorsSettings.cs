/*
 * Serializable sizes and offsets for the wall, floor and climb sensor areas; the climb fields
 * start at zero, unlike the wall and floor fields.
 */
using System;
using UnityEngine;

[Serializable]
public class SensorsSettings {
    /// <summary>
    /// The left and right wall offsets mirror each other on x by default.
    /// </summary>
    public Vector2 WallLeftOffset = new Vector2(-.5f, 0);
    public Vector2 WallRightOffset = new Vector2(.5f, 0);
    public Vector2 WallSize = new Vector2(.2f, .1f);
    public Vector2 FloorOffset = new Vector2(0, .5f);
    public Vector2 FloorSize = new Vector2(.3f, .7f);
    public Vector2 ClimbLeftOffset;
    public Vector2 ClimbRightOffset;
    public Vector2 ClimbSize;
}
