using System;

/// <summary>
/// Marks a gameplay or visual setting the editor's tweak mode can change while the game runs: its
/// key name, an optional description and an optional AttributeFilter type.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class BtmEditorLiveTweakDataAttribute : Attribute
{
    public readonly string name;
    public readonly string description;
    public readonly Type filterType;

    //////////
    public BtmEditorLiveTweakDataAttribute(string _name, Type _filterType = null)
        : this(_name, null, _filterType)
    {
    }

    //////////
    public BtmEditorLiveTweakDataAttribute(string _name, string _description, Type _filterType = null)
    {
        name = _name;
        description = _description;
        filterType = _filterType;
    }
}
