using System;

/// <summary>
/// Inspector hint: the enum field holds a combination of flags, edited as a mask.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class EnumMaskAttribute : Attribute
{
}
