// Stand-in for UnityEngine.Camera (Unity engine): view settings and real world/viewport/screen conversions from the camera's transform, Screen size and projection; ScreenText prints the view as text for the host.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float m_aspect = -1f;

        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
        public int cullingMask = -1;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // Width over height of the camera's screen area, unless a value was set.
        public float aspect
        {
            get { return m_aspect > 0f ? m_aspect : (pixelHeight > 0f ? pixelWidth / pixelHeight : 1f); }
            set { m_aspect = value; }
        }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        public float pixelWidth { get { return rect.width * Screen.width; } }
        public float pixelHeight { get { return rect.height * Screen.height; } }

        // Enabled cameras on active objects, lowest depth first.
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> result = new List<Camera>();
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.activeInHierarchy)
                        result.Add(camera);
                }
                result.Sort((_a, _b) => _a.depth.CompareTo(_b.depth));
                return result.ToArray();
            }
        }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in allCameras)
                {
                    if (camera.gameObject.tag == "MainCamera")
                        return camera;
                }
                return null;
            }
        }

        //////////
        // The colour the screen shows where nothing is drawn: the background of the deepest camera that clears to a colour.
        internal static Color clearedScreenColor()
        {
            foreach (Camera camera in allCameras)
            {
                if (camera.clearFlags == CameraClearFlags.SolidColor || camera.clearFlags == CameraClearFlags.Skybox)
                    return camera.backgroundColor;
            }
            return Color.black;
        }

        //////////
        // Half the view's height at distance _z in front of the camera.
        private float halfHeightAt(float _z)
        {
            return orthographic ? orthographicSize : _z * (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
        }

        //////////
        public Vector3 WorldToViewportPoint(Vector3 _position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (_position - transform.position);
            float halfHeight = halfHeightAt(local.z);
            float halfWidth = halfHeight * aspect;
            return new Vector3(local.x / (2f * halfWidth) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
        }

        //////////
        public Vector3 ViewportToWorldPoint(Vector3 _position)
        {
            float halfHeight = halfHeightAt(_position.z);
            float halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3((_position.x - 0.5f) * 2f * halfWidth, (_position.y - 0.5f) * 2f * halfHeight, _position.z);
            return transform.position + transform.rotation * local;
        }

        //////////
        public Vector3 ViewportToScreenPoint(Vector3 _position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + _position.x * r.width, r.y + _position.y * r.height, _position.z);
        }

        //////////
        public Vector3 ScreenToViewportPoint(Vector3 _position)
        {
            Rect r = pixelRect;
            return new Vector3((_position.x - r.x) / r.width, (_position.y - r.y) / r.height, _position.z);
        }

        //////////
        public Vector3 WorldToScreenPoint(Vector3 _position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(_position));
        }

        //////////
        public Vector3 ScreenToWorldPoint(Vector3 _position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(_position));
        }

        //////////
        // The orthographic view in cells of _cellSize world units, a line per row from the top: each cell
        // shows the first letter of the name ('?' if it has none) of the topmost (smallest z) active object
        // with an enabled renderer whose bounds hold the cell's centre, or '.'.
        public string ScreenText(float _cellSize)
        {
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            int rows = Math.Max(1, (int)Math.Ceiling(2f * halfHeight / _cellSize - 1e-4f));
            int columns = Math.Max(1, (int)Math.Ceiling(2f * halfWidth / _cellSize - 1e-4f));

            List<Renderer> shown = new List<Renderer>();
            List<Bounds> boxes = new List<Bounds>();
            foreach (Renderer renderer in Object.FindObjectsOfType<Renderer>())
            {
                GameObject owner = renderer.gameObject;
                if (!renderer.enabled || !owner.activeInHierarchy || (cullingMask & (1 << owner.layer)) == 0)
                    continue;
                shown.Add(renderer);
                boxes.Add(renderer.bounds);
            }

            Vector3 origin = transform.position;
            Quaternion rotation = transform.rotation;
            StringBuilder text = new StringBuilder();
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    Vector3 local = new Vector3(-halfWidth + (column + 0.5f) * _cellSize, halfHeight - (row + 0.5f) * _cellSize, 0f);
                    Vector3 centre = origin + rotation * local;
                    char cell = '.';
                    float topZ = float.PositiveInfinity;
                    for (int i = 0; i < shown.Count; i++)
                    {
                        Vector3 lo = boxes[i].min;
                        Vector3 hi = boxes[i].max;
                        if (centre.x < lo.x || centre.x > hi.x || centre.y < lo.y || centre.y > hi.y || boxes[i].center.z >= topZ)
                            continue;
                        topZ = boxes[i].center.z;
                        string name = shown[i].gameObject.name;
                        cell = string.IsNullOrEmpty(name) ? '?' : name[0];
                    }
                    text.Append(cell);
                }
                text.Append('\n');
            }
            return text.ToString();
        }
    }
}
