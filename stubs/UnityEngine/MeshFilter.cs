// Stand-in for UnityEngine.MeshFilter (Unity engine): holds the mesh the object's renderer shows.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }
}
