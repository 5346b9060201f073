// Stand-in for UnityEngine.Application (Unity engine): data folders, scene loading from the host's registered scenes, recorded OpenURL/Quit.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string m_persistentDataPath;
        static string m_dataPath;

        //////////
        // FOLDERS (set by the host; the persistent one is created on use)
        public static string persistentDataPath
        {
            // Unity's persistentDataPath is read-only and points to a platform folder, whereas
            // this stub defaults to a userdata folder under the working directory, creates it on
            // every read and lets the host set it.
            get
            {
                if (m_persistentDataPath == null)
                {
                    m_persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "userdata");
                }
                Directory.CreateDirectory(m_persistentDataPath);
                return m_persistentDataPath;
            }
            set { m_persistentDataPath = value; }
        }

        public static string dataPath
        {
            get
            {
                if (m_dataPath == null)
                {
                    m_dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
                }
                return m_dataPath;
            }
            set { m_dataPath = value; }
        }

        //////////
        // STATE
        public static bool isPlaying { get; set; } = true;
        public static int targetFrameRate { get; set; } = -1;

        //////////
        // RECORDED REQUESTS (read by the host)
        public static string LastOpenedURL { get; private set; }
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// Only records the URL, and Quit only sets a flag, where Unity opens the URL and quits the
        /// player.
        /// </summary>
        public static void OpenURL(string _url)
        {
            LastOpenedURL = _url;
        }

        public static void Quit()
        {
            QuitRequested = true;
        }

        //////////
        // SCENES
        public static int levelCount { get { return EngineHost.sceneCount; } }
        public static int loadedLevel { get; private set; } = -1;
        public static string loadedLevelName { get; private set; } = string.Empty;

        public static void LoadLevel(string _name)
        {
            load(EngineHost.sceneIndex(_name), _name, false);
        }

        public static void LoadLevel(int _index)
        {
            load(_index, _index.ToString(), false);
        }

        /// <summary>
        /// Loads at once and returns an operation that is already done, unlike Unity, which loads
        /// over later frames.
        /// </summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string _name)
        {
            load(EngineHost.sceneIndex(_name), _name, true);
            AsyncOperation operation = new AsyncOperation();
            operation.progress = 1f;
            operation.isDone = true;
            return operation;
        }

        static void load(int _index, string _label, bool _additive)
        {
            if (_index < 0 || _index >= EngineHost.sceneCount)
            {
                Debug.LogError("Level '" + _label + "' couldn't be loaded because it has not been registered");
                return;
            }
            if (!_additive)
            {
                EngineHost.DestroySceneObjects();
                loadedLevel = _index;
                loadedLevelName = EngineHost.sceneName(_index);
            }
            EngineHost.createScene(_index);
        }
    }
}
