using UnityEngine;

/// <summary>
/// Creation and destruction of the meshes that components build at run time.
/// </summary>
public static class MeshUtility
{
    //////////
    /// <summary>
    /// A new empty mesh named after its owner, so it can be traced back to it.
    /// </summary>
    public static Mesh create(object _owner)
    {
        Mesh mesh = new Mesh();
        Object ownerObject = _owner as Object;
        mesh.name = ownerObject != null ? ownerObject.name + " (" + _owner.GetType().Name + ")" : _owner.GetType().Name;
        return mesh;
    }

    //////////
    /// <summary>
    /// Destroys the mesh, at once outside play mode, and clears the reference.
    /// </summary>
    public static void destroy(ref Mesh _mesh)
    {
        if (_mesh != null)
        {
            if (Application.isPlaying)
            {
                Object.Destroy(_mesh);
            }
            else
            {
                Object.DestroyImmediate(_mesh);
            }
        }
        _mesh = null;
    }
}
