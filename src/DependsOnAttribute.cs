using System;

/// <summary>
/// Inspector hint: the field only applies while the named bool member of the same object is true.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class DependsOnAttribute : Attribute
{
    /// <summary>
    /// What the inspector does with the field while the member is false.
    /// </summary>
    public enum Mode
    {
        Hide,
        Disable,
    }

    public readonly string member;
    public readonly Mode mode;
    public readonly bool indent;
    public readonly bool inverted;

    //////////
    public DependsOnAttribute(string _member, Mode _mode = Mode.Hide, bool _indent = true, bool _inverted = false)
    {
        member = _member;
        mode = _mode;
        indent = _indent;
        inverted = _inverted;
    }
}
