// Stand-in for UnityEngine.Object (Unity engine): name, hideFlags, "destroyed equals null", Instantiate (tree copy with references redirected), Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int m_nextInstanceID;
        static readonly Dictionary<Type, List<FieldInfo>> m_copiedFields = new Dictionary<Type, List<FieldInfo>>();

        readonly int m_instanceID = ++m_nextInstanceID;
        string m_name = string.Empty;
        internal bool m_destroyed;

        public HideFlags hideFlags { get; set; }

        // A component's name is its object's name.
        public string name
        {
            get
            {
                Component component = this as Component;
                return (object)component != null && (object)component.m_gameObject != null ? component.m_gameObject.name : m_name;
            }
            set
            {
                Component component = this as Component;
                if ((object)component != null && (object)component.m_gameObject != null)
                    component.m_gameObject.name = value;
                else
                    m_name = value;
            }
        }

        public int GetInstanceID()
        {
            return m_instanceID;
        }

        public override string ToString()
        {
            return m_destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        //////////
        // A destroyed object equals null.
        internal static bool alive(Object _object)
        {
            return (object)_object != null && !_object.m_destroyed;
        }

        public static bool operator ==(Object _a, Object _b)
        {
            bool aliveA = alive(_a);
            bool aliveB = alive(_b);
            if (!aliveA || !aliveB)
                return aliveA == aliveB;
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b)
        {
            return !(_a == _b);
        }

        public static implicit operator bool(Object _object)
        {
            return alive(_object);
        }

        //////////
        // DESTROY
        public static void Destroy(Object _object)
        {
            EngineHost.destroyAtEndOfFrame(_object);
        }

        public static void DestroyImmediate(Object _object)
        {
            EngineHost.destroyNow(_object);
        }

        // Keeps the object's root through scene loads.
        public static void DontDestroyOnLoad(Object _target)
        {
            GameObject gameObject = _target as GameObject;
            if ((object)gameObject == null && _target is Component)
                gameObject = ((Component)_target).m_gameObject;
            if (alive(gameObject))
                gameObject.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        //////////
        // FIND: live objects on active GameObjects.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in EngineHost.gameObjects())
            {
                if (!gameObject.activeInHierarchy)
                    continue;
                if (gameObject is T)
                    found.Add((T)(Object)gameObject);
                foreach (Component component in gameObject.m_components)
                {
                    if (component is T && !component.m_destroyed)
                        found.Add((T)(Object)component);
                }
            }
            return found.ToArray();
        }

        //////////
        // INSTANTIATE
        public static T Instantiate<T>(T _original) where T : Object
        {
            return (T)clone(_original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object _original)
        {
            return clone(_original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation)
        {
            return clone(_original, true, _position, _rotation);
        }

        // A GameObject or a component copies the whole object tree as a new root and returns the matching copy;
        // a ScriptableObject copies its fields. Awake/OnEnable run on the copies.
        static Object clone(Object _original, bool _place, Vector3 _position, Quaternion _rotation)
        {
            if (!alive(_original))
                throw new ArgumentException("The Object you want to instantiate is null.");

            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject source = _original as GameObject;
            if ((object)source == null && _original is Component)
                source = ((Component)_original).m_gameObject;
            if ((object)source != null)
            {
                List<Component> components = new List<Component>();
                GameObject root = cloneTree(source, copies, components);
                foreach (Component component in components)
                    copyFields(component, copies[component], copies);
                // The copy's name gets a space before (Clone), unlike Unity, which appends it
                // directly, as in Cube(Clone).
                root.name = source.name + " (Clone)";
                // Without a given placement the copy, a new root, keeps the original's world placement.
                root.transform.position = _place ? _position : source.transform.position;
                root.transform.rotation = _place ? _rotation : source.transform.rotation;
                if (root.m_activeSelf)
                    EngineHost.hierarchyActiveChanged(root, true);
                return copies[_original];
            }

            if (_original is ScriptableObject)
            {
                Object copy = (Object)Activator.CreateInstance(_original.GetType(), true);
                copies[_original] = copy;
                copyFields(_original, copy, copies);
                // A ScriptableObject copy is named with the same space before (Clone), unlike
                // Unity's name without it.
                copy.name = _original.name + " (Clone)";
                copy.hideFlags = _original.hideFlags;
                EngineHost.enableAsset((ScriptableObject)copy);
                return copy;
            }
            // Any other kind, such as a Material or a Mesh, throws here, unlike Unity, which
            // copies such objects too.
            throw new ArgumentException("Instantiate does not copy a " + _original.GetType().Name);
        }

        static GameObject cloneTree(GameObject _source, Dictionary<Object, Object> _copies, List<Component> _components)
        {
            GameObject copy = new GameObject(_source.name);
            copy.m_activeSelf = _source.m_activeSelf;
            copy.layer = _source.layer;
            copy.tag = _source.tag;
            copy.hideFlags = _source.hideFlags;
            _copies[_source] = copy;

            Transform from = _source.transform;
            Transform to = copy.transform;
            _copies[from] = to;
            to.m_localPosition = from.m_localPosition;
            to.m_localRotation = from.m_localRotation;
            to.m_localScale = from.m_localScale;

            foreach (Component component in _source.m_components)
            {
                if (component is Transform || component.m_destroyed)
                    continue;
                Component componentCopy = EngineHost.createComponent(copy, component.GetType());
                if (component is Behaviour)
                    ((Behaviour)componentCopy).m_enabled = ((Behaviour)component).m_enabled;
                _copies[component] = componentCopy;
                _components.Add(component);
            }

            foreach (Transform child in from.m_children)
            {
                Transform childCopy = cloneTree(child.m_gameObject, _copies, _components).transform;
                childCopy.m_parent = to;
                to.m_children.Add(childCopy);
            }
            return copy;
        }

        //////////
        // FIELD COPY: the fields Unity serializes (public or [SerializeField] in game classes; every field of the
        // stand-ins' own classes), serializable classes by value, with references to copied objects pointed at their copies.
        static void copyFields(Object _source, Object _copy, Dictionary<Object, Object> _copies)
        {
            foreach (FieldInfo field in copiedFields(_source.GetType()))
                field.SetValue(_copy, copyValue(field.GetValue(_source), _copies));
        }

        /// <summary>
        /// A null value comes back as null, so a null field of a serializable class type stays null
        /// in the copy, unlike Unity, which gives that field of the copy a new instance of the
        /// class.
        /// </summary>
        static object copyValue(object _value, Dictionary<Object, Object> _copies, int _depth = 0)
        {
            Object reference = _value as Object;
            if ((object)reference != null)
            {
                Object copy;
                return _copies.TryGetValue(reference, out copy) ? copy : reference;
            }

            Array array = _value as Array;
            if (array != null)
            {
                Array arrayCopy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < arrayCopy.Length; ++i)
                        arrayCopy.SetValue(copyValue(arrayCopy.GetValue(i), _copies, _depth), i);
                }
                return arrayCopy;
            }

            if (_value != null && _value.GetType().IsGenericType && _value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList listCopy = (IList)Activator.CreateInstance(_value.GetType());
                foreach (object item in (IList)_value)
                    listCopy.Add(copyValue(item, _copies, _depth));
                return listCopy;
            }

            // A serializable class of the game is copied by value, as Unity does (to a depth of 10), its
            // references to copied objects pointed at their copies.
            if (_value != null && _depth < 10 && serializedClass(_value.GetType()))
            {
                object nested = Activator.CreateInstance(_value.GetType(), true);
                foreach (FieldInfo field in copiedFields(_value.GetType()))
                    field.SetValue(nested, copyValue(field.GetValue(_value), _copies, _depth + 1));
                return nested;
            }
            // Any other value, including one of a type Unity does not serialize such as a
            // Dictionary in a public field, is shared by the copy and the original, whereas in
            // Unity that field of the copy keeps the value it got when the copy was constructed.
            return _value;
        }

        static bool serializedClass(Type _type)
        {
            return _type.IsClass && _type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(_type) && _type.Assembly != typeof(object).Assembly
                && _type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        static List<FieldInfo> copiedFields(Type _type)
        {
            List<FieldInfo> fields;
            if (m_copiedFields.TryGetValue(_type, out fields))
                return fields;

            fields = new List<FieldInfo>();
            for (Type type = _type; type != null && !EngineHost.isEngineBase(type); type = type.BaseType)
            {
                bool standIn = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(field.FieldType))
                        continue;
                    if (standIn || field.IsPublic || field.IsDefined(typeof(SerializeField), true))
                        fields.Add(field);
                }
            }
            m_copiedFields[_type] = fields;
            return fields;
        }
    }
}
