using System;

/// <summary>
/// Inspector hint: the field is shown only while the named bool member of the same object is false.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class VisibleOnNotAttribute : VisibleOnAttribute
{
    //////////
    public VisibleOnNotAttribute(string _member, bool _indent = true)
        : base(_member, _indent, true)
    {
    }
}
