/*
 * Marker holding a look direction for a level's start, Right by default.
 */
using UnityEngine;

public class LevelStartPoint : MonoBehaviour
{
    public LookDirectionEnum direction = LookDirectionEnum.Right;
}
