using System;

/// <summary>
/// Marks an actor member the level editor lets the player set: its key name, an optional
/// description, an optional AttributeFilter type and an advanced flag.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class BtmEditorDataAttribute : Attribute
{
    public readonly string name;
    public readonly string description;
    public readonly Type filterType;
    public readonly bool advanced;

    //////////
    public BtmEditorDataAttribute(string _name, Type _filterType = null, bool _advanced = false)
        : this(_name, null, _filterType, _advanced)
    {
    }

    //////////
    public BtmEditorDataAttribute(string _name, string _description, Type _filterType = null, bool _advanced = false)
    {
        name = _name;
        description = _description;
        filterType = _filterType;
        advanced = _advanced;
    }
}
