using UnityEngine;

/// <summary>
/// Base of the game's own assets.
/// </summary>
public class BaseScriptableObject : ScriptableObject
{
    //////////
    /// <summary>
    /// Unity message, sent when the asset is loaded or created. Subclasses build their derived
    /// data here and chain to this one; the base holds no data of its own to set up.
    /// </summary>
    protected virtual void OnEnable()
    {
    }
}
