// Stand-in for UnityEngine.TextMesh (Unity engine): holds the text and colour a 3D text shows.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
