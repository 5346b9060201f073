using System;

/// <summary>
/// Inspector hint: the field is shown only while the named bool member of the same object is true
/// (false for VisibleOnNot).
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class VisibleOnAttribute : Attribute
{
    public readonly string member;
    public readonly bool indent;
    public readonly bool inverted;

    //////////
    public VisibleOnAttribute(string _member, bool _indent = true)
        : this(_member, _indent, false)
    {
    }

    //////////
    protected VisibleOnAttribute(string _member, bool _indent, bool _inverted)
    {
        member = _member;
        indent = _indent;
        inverted = _inverted;
    }
}
