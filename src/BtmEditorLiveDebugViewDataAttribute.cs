using System;

/// <summary>
/// Marks an actor member the editor shows, read only, while the game runs: its label and an
/// optional AttributeFilter type.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class BtmEditorLiveDebugViewDataAttribute : Attribute
{
    public readonly string name;
    public readonly Type filterType;

    //////////
    public BtmEditorLiveDebugViewDataAttribute(string _name, Type _filterType)
    {
        name = _name;
        filterType = _filterType;
    }
}
