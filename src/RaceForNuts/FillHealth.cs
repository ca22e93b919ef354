/*
 * Struct with one internal bool result, visible only within its assembly.
 */
using UnityEngine;

namespace RaceForNuts
{
    public struct FillHealth
    {
        internal bool result;
    }
}
