// Stand-in for UnityEngine.Graphics (Unity engine): DrawMesh checks its arguments and counts the draw requests; nothing is drawn.
using System;

namespace UnityEngine
{
    public static class Graphics
    {
        // Draw requests made so far, for the host.
        public static int drawMeshCount { get; private set; }

        //////////
        public static void DrawMesh(Mesh _mesh, Matrix4x4 _matrix, Material _material, int _layer)
        {
            if (_mesh == null)
                throw new ArgumentNullException("mesh");
            drawMeshCount++;
        }

        //////////
        public static void DrawMesh(Mesh _mesh, Vector3 _position, Quaternion _rotation, Material _material, int _layer)
        {
            DrawMesh(_mesh, Matrix4x4.TRS(_position, _rotation, Vector3.one), _material, _layer);
        }
    }
}
