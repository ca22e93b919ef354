/*
 * Hashes an animator parameter name lazily on the first read and converts implicitly to int.
 */
using UnityEngine;

public struct AnimatorHash
{
    private readonly string name;
    private int? _value;

    public AnimatorHash(string name)
    {
        this.name = name;
        _value = default;
    }

    /// <summary>
    /// Copies of the struct made before the first read each hash separately.
    /// </summary>
    public int value => _value ?? (int)(_value = Animator.StringToHash(name));

    public static implicit operator int(AnimatorHash @this) => @this.value;
}
