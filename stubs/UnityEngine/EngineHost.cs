// Stand-in for the Unity engine's player loop (Unity engine): tracks live objects, sends Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy, runs coroutines and end-of-frame destroys; the host drives it one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>
        /// The message list has no FixedUpdate or OnGUI, so this stub never calls those methods,
        /// unlike Unity, which calls FixedUpdate on its physics step and OnGUI for immediate-mode
        /// GUI.
        /// </summary>
        internal enum Message { Awake, OnEnable, OnDisable, Start, Update, LateUpdate, OnDestroy, OnApplicationQuit }

        static readonly string[] m_messageNames = Enum.GetNames(typeof(Message));
        static readonly Dictionary<Type, MethodInfo[]> m_messages = new Dictionary<Type, MethodInfo[]>();
        static readonly List<GameObject> m_gameObjects = new List<GameObject>();
        static readonly List<Component> m_components = new List<Component>();
        static readonly List<Component> m_pendingStarts = new List<Component>();
        static readonly List<Object> m_pendingDestroys = new List<Object>();
        static readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        // Counts coroutine passes, so that a coroutine yielding during a pass waits for a later one.
        static int m_coroutinePass;

        //////////
        // HOST SURFACE
        // Runs one frame of _deltaTime real seconds.
        public static void RunFrame(float _deltaTime)
        {
            Time.advance(_deltaTime);
            runStarts();
            sendToEnabled(Message.Update);
            runCoroutines(false);
            sendToEnabled(Message.LateUpdate);
            runCoroutines(true);
            while (m_pendingDestroys.Count > 0)
            {
                Object[] destroys = m_pendingDestroys.ToArray();
                m_pendingDestroys.Clear();
                foreach (Object destroyed in destroys)
                    destroyNow(destroyed);
            }
            Input.EndFrame();

            m_gameObjects.RemoveAll(_o => _o.m_destroyed);
            m_components.RemoveAll(_c => _c.m_destroyed);
            m_coroutines.RemoveAll(_c => _c.m_done);
        }

        // OnApplicationQuit on every component of an active object.
        public static void Quit()
        {
            // Only OnApplicationQuit is sent, and nothing is disabled or destroyed afterwards,
            // unlike Unity, which follows it with OnDisable and OnDestroy as it unloads objects on
            // quitting.
            foreach (Component component in m_components.ToArray())
            {
                if (!component.m_destroyed && component.m_gameObject.activeInHierarchy)
                    send(component, Message.OnApplicationQuit);
            }
        }

        // Destroys every object at once, forgets the registered scenes and starts time over.
        public static void Reset()
        {
            foreach (GameObject gameObject in m_gameObjects.ToArray())
            {
                if (!gameObject.m_destroyed && (object)gameObject.transform.m_parent == null)
                    destroyNow(gameObject);
            }
            m_gameObjects.Clear();
            m_components.Clear();
            m_pendingStarts.Clear();
            m_pendingDestroys.Clear();
            m_coroutines.Clear();
            m_coroutinePass = 0;
            m_sceneNames.Clear();
            m_sceneCreators.Clear();
            Time.reset();
        }

        //////////
        // For Application.LoadLevel: destroys every root object not kept by DontDestroyOnLoad.
        internal static void DestroySceneObjects()
        {
            foreach (GameObject gameObject in m_gameObjects.ToArray())
            {
                if (!gameObject.m_destroyed && (object)gameObject.transform.m_parent == null && !gameObject.m_dontDestroyOnLoad)
                    destroyNow(gameObject);
            }
        }

        // Live GameObjects, in creation order.
        internal static List<GameObject> gameObjects()
        {
            return m_gameObjects.FindAll(_o => !_o.m_destroyed);
        }

        // The stand-in's base classes, whose own fields Instantiate does not copy.
        internal static bool isEngineBase(Type _type)
        {
            return _type == typeof(Object) || _type == typeof(Component) || _type == typeof(Behaviour) || _type == typeof(MonoBehaviour)
                || _type == typeof(ScriptableObject) || _type == typeof(Transform) || _type == typeof(GameObject);
        }

        //////////
        // MESSAGES: found on the runtime type, any access level, the most derived declaration first.
        static MethodInfo[] messages(Type _type)
        {
            MethodInfo[] methods;
            if (m_messages.TryGetValue(_type, out methods))
                return methods;
            methods = new MethodInfo[m_messageNames.Length];
            for (int i = 0; i < methods.Length; ++i)
            {
                for (Type type = _type; type != null && methods[i] == null; type = type.BaseType)
                    methods[i] = type.GetMethod(m_messageNames[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            m_messages[_type] = methods;
            return methods;
        }

        // An exception in a message is logged and the frame goes on, as in Unity.
        static void send(Object _target, Message _message)
        {
            MethodInfo method = messages(_target.GetType())[(int)_message];
            if (method == null)
                return;
            try
            {
                // The value the method returns is dropped, so a Start or other message declared to
                // return IEnumerator does not run as a coroutine in this stub, unlike Unity, which
                // starts it as one.
                method.Invoke(_target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, _target);
            }
        }

        static void sendToEnabled(Message _message)
        {
            int count = m_components.Count;
            for (int i = 0; i < count && i < m_components.Count; ++i)
            {
                Component component = m_components[i];
                if (component.m_started && component.m_enabledCalled && !component.m_destroyed)
                    send(component, _message);
            }
        }

        // Start before the first Update, for every component enabled since; Starts that create objects start them too.
        static void runStarts()
        {
            while (m_pendingStarts.Count > 0)
            {
                Component[] starts = m_pendingStarts.ToArray();
                m_pendingStarts.Clear();
                foreach (Component component in starts)
                {
                    component.m_startQueued = false;
                    if (component.m_started || component.m_destroyed || !component.m_enabledCalled)
                        continue;
                    component.m_started = true;
                    send(component, Message.Start);
                }
            }
        }

        //////////
        // OBJECTS AND COMPONENTS
        internal static void register(GameObject _gameObject)
        {
            m_gameObjects.Add(_gameObject);
        }

        // A tracked component on _gameObject, without messages.
        internal static Component createComponent(GameObject _gameObject, Type _type)
        {
            Component component = (Component)Activator.CreateInstance(_type, true);
            component.m_gameObject = _gameObject;
            _gameObject.m_components.Add(component);
            m_components.Add(component);
            return component;
        }

        // AddComponent: the components its [RequireComponent] names first, then Awake/OnEnable if the object is active.
        internal static Component addComponent(GameObject _gameObject, Type _type)
        {
            if (!typeof(Component).IsAssignableFrom(_type) || _type.IsAbstract || _type == typeof(Transform))
            {
                Debug.LogError("AddComponent can't add a " + _type.Name);
                return null;
            }
            foreach (RequireComponent require in _type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && _gameObject.GetComponent(required) == null)
                        addComponent(_gameObject, required);
                }
            }
            Component component = createComponent(_gameObject, _type);
            activate(component);
            return component;
        }

        // Awake once, then OnEnable if enabled, while the object is active in the hierarchy.
        static void activate(Component _component)
        {
            if (_component.m_destroyed || !_component.m_gameObject.activeInHierarchy)
                return;
            if (!_component.m_awake)
            {
                _component.m_awake = true;
                send(_component, Message.Awake);
            }
            if (!_component.m_destroyed && _component.m_gameObject.activeInHierarchy)
                sendEnable(_component);
        }

        static void sendEnable(Component _component)
        {
            if (!_component.isEnabled || _component.m_enabledCalled)
                return;
            _component.m_enabledCalled = true;
            if (!_component.m_started && !_component.m_startQueued)
            {
                _component.m_startQueued = true;
                m_pendingStarts.Add(_component);
            }
            send(_component, Message.OnEnable);
        }

        static void sendDisable(Component _component)
        {
            if (!_component.m_enabledCalled)
                return;
            _component.m_enabledCalled = false;
            send(_component, Message.OnDisable);
        }

        internal static void enabledChanged(Behaviour _behaviour)
        {
            if (!_behaviour.m_awake || _behaviour.m_destroyed || !_behaviour.m_gameObject.activeInHierarchy)
                return;
            if (_behaviour.m_enabled)
                sendEnable(_behaviour);
            else
                sendDisable(_behaviour);
        }

        // The object became active or inactive in the hierarchy: so did every descendant that is active itself.
        // Deactivation stops the coroutines of its MonoBehaviours.
        internal static void hierarchyActiveChanged(GameObject _gameObject, bool _active)
        {
            foreach (Component component in _gameObject.m_components.ToArray())
            {
                if (_active)
                {
                    activate(component);
                }
                else
                {
                    sendDisable(component);
                    stopCoroutines(component);
                }
            }
            foreach (Transform child in _gameObject.transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_activeSelf && !child.m_gameObject.m_destroyed)
                    hierarchyActiveChanged(child.m_gameObject, _active);
            }
        }

        // ScriptableObject creation and copy.
        internal static void enableAsset(ScriptableObject _asset)
        {
            send(_asset, Message.Awake);
            send(_asset, Message.OnEnable);
        }

        //////////
        // DESTROY
        internal static void destroyAtEndOfFrame(Object _object)
        {
            if (Object.alive(_object) && !m_pendingDestroys.Contains(_object))
                m_pendingDestroys.Add(_object);
        }

        internal static void destroyNow(Object _object)
        {
            if (!Object.alive(_object))
                return;
            if (_object is GameObject)
            {
                GameObject gameObject = (GameObject)_object;
                if (gameObject.activeInHierarchy)
                    hierarchyActiveChanged(gameObject, false);
                destroyTree(gameObject);
                Transform parent = gameObject.transform.m_parent;
                if ((object)parent != null)
                    parent.m_children.Remove(gameObject.transform);
            }
            else if (_object is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            }
            else if (_object is Component)
            {
                Component component = (Component)_object;
                sendDisable(component);
                if (component.m_awake)
                    send(component, Message.OnDestroy);
                stopCoroutines(component);
                component.m_gameObject.m_components.Remove(component);
                component.m_destroyed = true;
            }
            else
            {
                if (_object is ScriptableObject)
                {
                    send(_object, Message.OnDisable);
                    send(_object, Message.OnDestroy);
                }
                _object.m_destroyed = true;
            }
        }

        // OnDestroy on the object's components that woke, then on its children's; all are marked destroyed.
        static void destroyTree(GameObject _gameObject)
        {
            Component[] components = _gameObject.m_components.ToArray();
            foreach (Component component in components)
            {
                if (component.m_awake && !component.m_destroyed)
                    send(component, Message.OnDestroy);
            }
            foreach (Component component in components)
            {
                stopCoroutines(component);
                component.m_destroyed = true;
            }
            _gameObject.m_destroyed = true;
            foreach (Transform child in _gameObject.transform.m_children.ToArray())
            {
                if (!child.m_gameObject.m_destroyed)
                    destroyTree(child.m_gameObject);
            }
        }

        //////////
        // COROUTINES
        internal static Coroutine startCoroutine(MonoBehaviour _owner, IEnumerator _routine, string _methodName)
        {
            if (_routine == null)
                throw new ArgumentNullException("routine");
            if (!Object.alive(_owner) || !_owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + _owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(_owner, _routine, _methodName);
            m_coroutines.Add(coroutine);
            _owner.m_coroutines.Add(coroutine);
            step(coroutine);
            return coroutine;
        }

        internal static void stopCoroutine(Coroutine _coroutine)
        {
            if (_coroutine.m_done)
                return;
            _coroutine.m_done = true;
            _coroutine.m_stack.Clear();
            _coroutine.m_owner.m_coroutines.Remove(_coroutine);
        }

        static void stopCoroutines(Component _component)
        {
            MonoBehaviour behaviour = _component as MonoBehaviour;
            if ((object)behaviour != null)
                behaviour.StopAllCoroutines();
        }

        // Runs the coroutine up to its next wait. A yielded IEnumerator runs nested at once; when it ends the one
        // below goes on.
        static void step(Coroutine _coroutine)
        {
            while (!_coroutine.m_done)
            {
                IEnumerator routine = _coroutine.m_stack.Peek();
                bool running;
                try
                {
                    running = routine.MoveNext();
                }
                catch (Exception e)
                {
                    // As in Unity, the exception is logged and the coroutine ends.
                    Debug.LogException(e, _coroutine.m_owner);
                    stopCoroutine(_coroutine);
                    return;
                }
                if (_coroutine.m_done)
                    return;
                if (!running)
                {
                    _coroutine.m_stack.Pop();
                    if (_coroutine.m_stack.Count == 0)
                    {
                        finish(_coroutine);
                        return;
                    }
                    continue;
                }
                object wait = routine.Current;
                if (wait is IEnumerator)
                {
                    _coroutine.m_stack.Push((IEnumerator)wait);
                    continue;
                }
                _coroutine.m_wait = wait;
                _coroutine.m_waitFrame = Time.frameCount;
                _coroutine.m_waitPass = m_coroutinePass;
                if (wait is WaitForSeconds)
                    _coroutine.m_resumeTime = Time.time + ((WaitForSeconds)wait).m_seconds;
                return;
            }
        }

        // Coroutines waiting on the finished one go on at once.
        static void finish(Coroutine _coroutine)
        {
            stopCoroutine(_coroutine);
            foreach (Coroutine waiting in m_coroutines.ToArray())
            {
                if (!waiting.m_done && waiting.m_wait == (object)_coroutine)
                {
                    waiting.m_wait = null;
                    step(waiting);
                }
            }
        }

        // After Update: yield null and other values the next frame, WaitForSeconds once its scaled time has passed,
        // a Coroutine once it ended, an AsyncOperation once done. After LateUpdate (_endOfFrame): WaitForEndOfFrame.
        static void runCoroutines(bool _endOfFrame)
        {
            int pass = ++m_coroutinePass;
            int count = m_coroutines.Count;
            for (int i = 0; i < count; ++i)
            {
                Coroutine coroutine = m_coroutines[i];
                if (coroutine.m_done || coroutine.m_waitPass >= pass)
                    continue;
                object wait = coroutine.m_wait;
                bool due;
                if (wait is WaitForEndOfFrame)
                    due = _endOfFrame;
                else if (_endOfFrame || Time.frameCount <= coroutine.m_waitFrame)
                    due = false;
                else if (wait is WaitForSeconds)
                    due = Time.time >= coroutine.m_resumeTime;
                else if (wait is Coroutine)
                    due = ((Coroutine)wait).m_done;
                else if (wait is AsyncOperation)
                    due = ((AsyncOperation)wait).isDone;
                else
                    due = true;
                if (due)
                    step(coroutine);
            }
        }
    }
}
