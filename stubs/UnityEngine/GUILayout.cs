// Stand-in for UnityEngine.GUILayout (Unity engine): immediate-mode controls laid out top to bottom; nobody clicks them here, so buttons give false and toggles keep their value. The texts shown this frame are kept for the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUILayout
    {
        private static readonly List<string> s_shown = new List<string>();
        private static int s_frame = -1;
        private static float s_height;

        // Texts of the controls laid out this frame, and the height they take.
        public static IList<string> shownTexts { get { startFrame(); return s_shown.AsReadOnly(); } }
        public static float layoutHeight { get { startFrame(); return s_height; } }

        //////////
        public static bool Button(string _text)
        {
            place(_text);
            return false;
        }

        //////////
        public static bool Toggle(bool _value, string _text)
        {
            place(_text);
            return _value;
        }

        //////////
        public static void Label(string _text)
        {
            place(_text);
        }

        //////////
        public static void Space(float _pixels)
        {
            startFrame();
            s_height += _pixels;
        }

        //////////
        private static void place(string _text)
        {
            startFrame();
            s_shown.Add(_text);
            s_height += 20f * (_text ?? "").Split('\n').Length;
        }

        //////////
        private static void startFrame()
        {
            if (s_frame == Time.frameCount)
                return;
            s_frame = Time.frameCount;
            s_shown.Clear();
            s_height = 0f;
        }
    }
}
