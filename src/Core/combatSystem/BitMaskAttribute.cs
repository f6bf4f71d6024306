using System;
using UnityEngine;

/// <summary>
/// Marks an enum field to be edited as a bit mask of the given enum type.
/// </summary>
public class BitMaskAttribute : PropertyAttribute
{
    /// <summary>
    /// The enum type whose flags the field holds.
    /// </summary>
    public Type EnumType { get; }

    /// <summary>
    /// Marks the field with the flags of <paramref name="enumType"/>.
    /// </summary>
    public BitMaskAttribute(Type enumType)
    {
        EnumType = enumType;
    }
}
