// Stand-in for UnityEngine.QualitySettings (Unity engine): current quality level and the graphics options the game sets.
namespace UnityEngine
{
    public static class QualitySettings
    {
        static int m_level;

        /// <summary>
        /// Settable in this stub; in Unity names is read-only.
        /// </summary>
        public static string[] names { get; set; } = new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

        public static int vSyncCount { get; set; }
        public static int masterTextureLimit { get; set; }
        public static int antiAliasing { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }

        public static int GetQualityLevel()
        {
            return m_level;
        }

        public static void SetQualityLevel(int _index)
        {
            if (_index < 0) _index = 0;
            if (_index >= names.Length) _index = names.Length - 1;
            m_level = _index;
        }
    }
}
