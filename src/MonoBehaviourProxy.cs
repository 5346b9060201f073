using UnityEngine;

/// <summary>
/// A hidden behaviour that lives across scene loads and runs coroutines for code that is not a
/// MonoBehaviour.
/// </summary>
public class MonoBehaviourProxy : MonoBehaviour
{
    public static MonoBehaviourProxy instance { get; private set; }

    //////////
    /// <summary>
    /// Creates the proxy object once; calling it again while the proxy is alive does nothing.
    /// </summary>
    public static void init()
    {
        if (instance)
        {
            return;
        }

        GameObject proxyObject = new GameObject("MonoBehaviourProxy");
        proxyObject.hideFlags = HideFlags.HideAndDontSave;
        Object.DontDestroyOnLoad(proxyObject);
        instance = proxyObject.AddComponent<MonoBehaviourProxy>();
    }
}
