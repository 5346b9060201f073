// Stand-in for UnityEngine.GameObject (Unity engine): components, active flags, layer and tag, component lookup and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        readonly Transform m_transform;

        /// <summary>
        /// Any int is stored, unlike Unity, which rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored, unlike Unity, where setting a tag that is not defined in the tag
        /// manager throws.
        /// </summary>
        public string tag { get; set; }

        //////////
        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string _name, params Type[] _components)
        {
            name = _name;
            tag = "Untagged";
            m_transform = (Transform)EngineHost.createComponent(this, typeof(Transform));
            EngineHost.register(this);
            foreach (Type type in _components)
                AddComponent(type);
        }

        //////////
        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        //////////
        // ACTIVE
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; (object)t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                        return false;
                }
                return true;
            }
        }

        public void SetActive(bool _value)
        {
            if (m_activeSelf == _value || m_destroyed)
                return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = _value;
            if (activeInHierarchy != wasActive)
                EngineHost.hierarchyActiveChanged(this, !wasActive);
        }

        //////////
        // ADD
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type _type)
        {
            return EngineHost.addComponent(this, _type);
        }

        //////////
        // GET
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type _type)
        {
            foreach (Component component in m_components)
            {
                if (!component.m_destroyed && _type.IsInstanceOfType(component))
                    return component;
            }
            return null;
        }

        public T[] GetComponents<T>() { return cast<T>(find(typeof(T), 0, true)); }
        public Component[] GetComponents(Type _type) { return find(_type, 0, true).ToArray(); }

        public T GetComponentInChildren<T>(bool _includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), _includeInactive); }
        public Component GetComponentInChildren(Type _type, bool _includeInactive = false) { return first(find(_type, 1, _includeInactive)); }
        public T[] GetComponentsInChildren<T>(bool _includeInactive = false) { return cast<T>(find(typeof(T), 1, _includeInactive)); }
        public Component[] GetComponentsInChildren(Type _type, bool _includeInactive = false) { return find(_type, 1, _includeInactive).ToArray(); }

        public T GetComponentInParent<T>(bool _includeInactive = false) { return (T)(object)GetComponentInParent(typeof(T), _includeInactive); }
        public Component GetComponentInParent(Type _type, bool _includeInactive = false) { return first(find(_type, 2, _includeInactive)); }
        public T[] GetComponentsInParent<T>(bool _includeInactive = false) { return cast<T>(find(typeof(T), 2, _includeInactive)); }
        public Component[] GetComponentsInParent(Type _type, bool _includeInactive = false) { return find(_type, 2, _includeInactive).ToArray(); }

        // _scope: 0 this object, 1 this object and its descendants (depth first), 2 this object and its ancestors.
        List<Component> find(Type _type, int _scope, bool _includeInactive)
        {
            List<Component> found = new List<Component>();
            if (_scope == 2)
            {
                for (Transform t = m_transform; (object)t != null; t = t.m_parent)
                {
                    if (_includeInactive || t.m_gameObject.activeInHierarchy)
                        t.m_gameObject.collect(_type, found);
                }
            }
            else if (_scope == 1)
            {
                if (_includeInactive || activeInHierarchy)
                    collectInChildren(_type, _includeInactive, found);
            }
            else
            {
                collect(_type, found);
            }
            return found;
        }

        void collect(Type _type, List<Component> _found)
        {
            foreach (Component component in m_components)
            {
                if (!component.m_destroyed && _type.IsInstanceOfType(component))
                    _found.Add(component);
            }
        }

        void collectInChildren(Type _type, bool _includeInactive, List<Component> _found)
        {
            collect(_type, _found);
            foreach (Transform child in m_transform.m_children)
            {
                if (_includeInactive || child.m_gameObject.m_activeSelf)
                    child.m_gameObject.collectInChildren(_type, _includeInactive, _found);
            }
        }

        static Component first(List<Component> _found)
        {
            return _found.Count > 0 ? _found[0] : null;
        }

        static T[] cast<T>(List<Component> _found)
        {
            T[] result = new T[_found.Count];
            for (int i = 0; i < result.Length; ++i)
                result[i] = (T)(object)_found[i];
            return result;
        }

        //////////
        // FIND: an active object by name, or by a path of names ("a/b", "/root/b").
        public static GameObject Find(string _name)
        {
            bool fromRoot = _name.StartsWith("/");
            string[] names = _name.Trim('/').Split('/');
            foreach (GameObject gameObject in EngineHost.gameObjects())
            {
                if (!gameObject.activeInHierarchy)
                    continue;
                Transform t = gameObject.m_transform;
                int i = names.Length - 1;
                while (i >= 0 && (object)t != null && t.m_gameObject.name == names[i])
                {
                    t = t.m_parent;
                    --i;
                }
                if (i < 0 && (!fromRoot || (object)t == null))
                    return gameObject;
            }
            return null;
        }
    }
}
