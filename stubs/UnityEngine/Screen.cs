// Stand-in for UnityEngine.Screen (Unity engine): window size, display modes and full screen flag, set by the host or by SetResolution.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static bool fullScreen { get; set; }

        // The display's modes and its desktop mode; the host may replace them.
        public static Resolution[] resolutions { get; set; } = new Resolution[]
        {
            new Resolution(1024, 768, 60),
            new Resolution(1280, 720, 60),
            new Resolution(1280, 800, 60),
            new Resolution(1366, 768, 60),
            new Resolution(1600, 900, 60),
            new Resolution(1920, 1080, 60),
        };
        public static Resolution currentResolution { get; set; } = new Resolution(1920, 1080, 60);

        public static void SetResolution(int _width, int _height, bool _fullscreen)
        {
            width = _width;
            height = _height;
            fullScreen = _fullscreen;
        }
    }
}
