// Stand-in for Unity's scene files (Unity engine): the host registers, by name, the code that creates a scene's objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // Registration order gives the scene's build index.
        static readonly List<string> m_sceneNames = new List<string>();
        static readonly List<Action> m_sceneCreators = new List<Action>();

        //////////
        public static void RegisterScene(string _name, Action _create)
        {
            int index = m_sceneNames.IndexOf(_name);
            if (index != -1)
            {
                m_sceneCreators[index] = _create;
                return;
            }
            m_sceneNames.Add(_name);
            m_sceneCreators.Add(_create);
        }

        //////////
        internal static int sceneCount { get { return m_sceneNames.Count; } }

        internal static int sceneIndex(string _name) { return m_sceneNames.IndexOf(_name); }

        internal static string sceneName(int _index) { return m_sceneNames[_index]; }

        internal static void createScene(int _index) { m_sceneCreators[_index](); }
    }
}
