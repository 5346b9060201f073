// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject, with its lifecycle state kept by EngineHost.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awake;
        internal bool m_enabledCalled;
        internal bool m_started;
        internal bool m_startQueued;

        /// <summary>
        /// Unity's Component also offers tag, CompareTag, SendMessage and BroadcastMessage, which
        /// this stub lacks.
        /// </summary>
        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }

        // Unity's shortcut properties: the sibling component of that type, or null.
        public Renderer renderer { get { return m_gameObject.renderer; } }
        public Animation animation { get { return m_gameObject.GetComponent<Animation>(); } }

        // Whether the component counts as enabled for OnEnable/Update (Behaviour has a flag).
        internal virtual bool isEnabled { get { return true; } }

        //////////
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type _type) { return m_gameObject.GetComponent(_type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type _type) { return m_gameObject.GetComponents(_type); }

        public T GetComponentInChildren<T>(bool _includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(_includeInactive); }
        public Component GetComponentInChildren(Type _type, bool _includeInactive = false) { return m_gameObject.GetComponentInChildren(_type, _includeInactive); }
        public T[] GetComponentsInChildren<T>(bool _includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(_includeInactive); }
        public Component[] GetComponentsInChildren(Type _type, bool _includeInactive = false) { return m_gameObject.GetComponentsInChildren(_type, _includeInactive); }

        public T GetComponentInParent<T>(bool _includeInactive = false) { return m_gameObject.GetComponentInParent<T>(_includeInactive); }
        public Component GetComponentInParent(Type _type, bool _includeInactive = false) { return m_gameObject.GetComponentInParent(_type, _includeInactive); }
        public T[] GetComponentsInParent<T>(bool _includeInactive = false) { return m_gameObject.GetComponentsInParent<T>(_includeInactive); }
        public Component[] GetComponentsInParent(Type _type, bool _includeInactive = false) { return m_gameObject.GetComponentsInParent(_type, _includeInactive); }
    }
}
