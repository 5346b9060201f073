// Stand-in for UnityEngine.Time (Unity engine): frame time, advanced by the host's frame loop (EngineHost.RunFrame).
namespace UnityEngine
{
    public static class Time
    {
        static float m_timeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        public static float timeScale
        {
            get { return m_timeScale; }
            set { m_timeScale = value < 0f ? 0f : value; }
        }

        //////////
        // Starts a frame of _deltaTime real seconds.
        internal static void advance(float _deltaTime)
        {
            ++frameCount;
            deltaTime = _deltaTime * m_timeScale;
            time += deltaTime;
            realtimeSinceStartup += _deltaTime;
        }

        //////////
        internal static void reset()
        {
            m_timeScale = 1f;
            deltaTime = 0f;
            time = 0f;
            frameCount = 0;
            realtimeSinceStartup = 0f;
        }
    }
}
