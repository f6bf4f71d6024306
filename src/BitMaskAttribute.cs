using System;
using UnityEngine;

/// <summary>
/// Marks an enum field to be edited as a bit mask of the given enum type.
/// </summary>
public class BitMaskAttribute : PropertyAttribute
{
    /// <summary>
    /// The enum type is not kept by this class.
    /// </summary>
    public BitMaskAttribute(Type enumType)
    {
    }
}
