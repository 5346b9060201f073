using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the game's own behaviours: coroutine wait helpers and angle constants.
/// </summary>
public class BaseMonoBehaviour : MonoBehaviour
{
    public const float DEG2RAD = (float)(Math.PI / 180.0);

    //////////
    /// <summary>
    /// The first T on the parents of this object, nearest first, or null.
    /// </summary>
    protected T getComponentInAncestors<T>() where T : Component
    {
        for (Transform ancestor = transform.parent; ancestor != null; ancestor = ancestor.parent)
        {
            T component = ancestor.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }
        return null;
    }

    //////////
    /// <summary>
    /// The T on this object, else the first on its parents, nearest first, or null.
    /// </summary>
    protected T getComponentInAncestorsOrSelf<T>() where T : Component
    {
        T component = GetComponent<T>();
        return component != null ? component : getComponentInAncestors<T>();
    }

    //////////
    protected WaitForSeconds waitForSeconds(float _seconds)
    {
        return new WaitForSeconds(_seconds);
    }

    //////////
    /// <summary>
    /// Starts every routine at once on this behaviour; the returned coroutine ends when the last
    /// of them has ended.
    /// </summary>
    protected Coroutine waitForSimultaneous(IEnumerator[] _routines)
    {
        Coroutine[] running = new Coroutine[_routines.Length];
        for (int i = 0; i < _routines.Length; ++i)
        {
            running[i] = StartCoroutine(_routines[i]);
        }
        return StartCoroutine(waitAllCoroutine(running));
    }

    //////////
    private IEnumerator waitAllCoroutine(Coroutine[] _running)
    {
        // All are already running, so waiting on each in turn ends with the longest one.
        for (int i = 0; i < _running.Length; ++i)
        {
            yield return _running[i];
        }
    }
}
