using System;

/// <summary>
/// Inspector hint: the float field holds an angle in radians, shown in degrees.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class AngleAttribute : Attribute
{
}
