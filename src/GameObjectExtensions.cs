using UnityEngine;

/// <summary>
/// GameObject and component helpers over a whole hierarchy.
/// </summary>
public static class GameObjectExtensions
{
    //////////
    public static void setLayerRecursively(this GameObject _gameObject, int _layer)
    {
        _gameObject.layer = _layer;
        foreach (Transform child in _gameObject.transform)
        {
            setLayerRecursively(child.gameObject, _layer);
        }
    }

    //////////
    /// <summary>
    /// Components of type T on the object and its descendants, typed.
    /// </summary>
    public static T[] getComponentsInChildren<T>(this GameObject _gameObject, bool _includeInactive = false)
    {
        return _gameObject.GetComponentsInChildren<T>(_includeInactive);
    }

    //////////
    public static T[] getComponentsInChildren<T>(this Component _component, bool _includeInactive = false)
    {
        return _component.gameObject.GetComponentsInChildren<T>(_includeInactive);
    }
}
