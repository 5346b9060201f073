// Stand-in for UnityEngine.Input (Unity engine): key, mouse and touch state that the host sets each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> m_keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> m_keysLastFrame = new HashSet<KeyCode>();
        static int m_touchCount;

        //////////
        // HOST
        public static void SetKey(KeyCode _key, bool _down)
        {
            // Unity has no such setters. Here only the host changes key state, so a key set down
            // and then up before EndFrame never reports Down.
            if (_down) m_keys.Add(_key);
            else m_keys.Remove(_key);
        }

        public static void SetMouseButton(int _button, bool _down)
        {
            SetKey(KeyCode.Mouse0 + _button, _down);
        }

        public static void SetMousePosition(Vector3 _position)
        {
            mousePosition = _position;
        }

        public static void SetTouchCount(int _count)
        {
            m_touchCount = _count;
        }

        // Called by the frame loop at the end of each frame: Down/Up compare against this snapshot.
        internal static void EndFrame()
        {
            m_keysLastFrame.Clear();
            m_keysLastFrame.UnionWith(m_keys);
        }

        //////////
        // KEYS
        public static bool GetKey(KeyCode _key) { return m_keys.Contains(_key); }
        public static bool GetKeyDown(KeyCode _key) { return m_keys.Contains(_key) && !m_keysLastFrame.Contains(_key); }
        public static bool GetKeyUp(KeyCode _key) { return !m_keys.Contains(_key) && m_keysLastFrame.Contains(_key); }

        //////////
        // MOUSE
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int _button) { return GetKey(KeyCode.Mouse0 + _button); }
        public static bool GetMouseButtonDown(int _button) { return GetKeyDown(KeyCode.Mouse0 + _button); }
        public static bool GetMouseButtonUp(int _button) { return GetKeyUp(KeyCode.Mouse0 + _button); }

        //////////
        // TOUCH
        public static int touchCount { get { return m_touchCount; } }
    }
}
