/*
 * Builds a new vector that keeps x and y but takes the given z.
 */
using UnityEngine;

public static class VectorUtils
{
    public static Vector3 SetZ(Vector3 vector, float z)
    {
        return new Vector3(vector.x, vector.y, z);
    }
}
