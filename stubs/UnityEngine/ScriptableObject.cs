// Stand-in for UnityEngine.ScriptableObject (Unity engine): data assets; CreateInstance raises Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type _type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(_type, true);
            EngineHost.enableAsset(instance);
            return instance;
        }
    }
}
