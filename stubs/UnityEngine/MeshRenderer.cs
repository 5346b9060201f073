// Stand-in for UnityEngine.MeshRenderer (Unity engine): the renderer that shows the mesh of the object's MeshFilter.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
