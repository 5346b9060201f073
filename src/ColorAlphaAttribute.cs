using System;

/// <summary>
/// Inspector hint: the colour field's alpha is edited along with its rgb.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class ColorAlphaAttribute : Attribute
{
}
