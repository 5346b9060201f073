// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script base with coroutines, run by EngineHost's frame loop.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        //////////
        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            return EngineHost.startCoroutine(this, _routine, null);
        }

        // Runs the parameterless IEnumerator method of that name; StopCoroutine with the name stops it.
        public Coroutine StartCoroutine(string _methodName)
        {
            for (System.Type type = GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                if (method != null && typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
                    return EngineHost.startCoroutine(this, (IEnumerator)method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null), _methodName);
            }
            Debug.LogError("Coroutine '" + _methodName + "' couldn't be started!");
            return null;
        }

        public void StopCoroutine(string _methodName)
        {
            foreach (Coroutine coroutine in m_coroutines.ToArray())
            {
                if (coroutine.m_methodName == _methodName)
                    EngineHost.stopCoroutine(coroutine);
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in m_coroutines.ToArray())
                EngineHost.stopCoroutine(coroutine);
        }
    }
}
