// Stand-in for Unity's Camera, colliders and Physics raycasts (not Unity). One orthographic camera model:
// world (0,0) relative to the camera is the centre of the 480x800 screen; orthographicSize is half the visible world height.
// Rays go straight along +z and hit active BoxColliders' world boxes (position and scale; rotation ignored).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Nothing = 4 }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Defaults to 400, so Unit is 400 / 400 = 1 world unit per screen pixel; Unity's default
        /// is 5.
        /// </summary>
        public float orthographicSize = 400f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                // Unity returns null when no active camera is tagged MainCamera; this stub makes
                // and returns a new one at z -10.
                foreach (var r in Engine.roots.ToList())
                    foreach (var t in r.transform.Descendants())
                        if (t.gameObject.tag == "MainCamera" && t.gameObject.activeInHierarchy) return t.gameObject.camera;
                var go = new GameObject("Main Camera") { tag = "MainCamera" };
                go.transform.position = new Vector3(0f, 0f, -10f);
                return go.AddComponent<Camera>();
            }
        }

        float Unit { get { return orthographicSize / (Screen.height / 2f); } }

        /// <summary>
        /// Always an orthographic mapping that ignores the camera's rotation, with z simply added
        /// to the camera's; Unity uses the camera's projection. With size 400 at the origin, screen
        /// (480, 400) gives world x 240.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / Unit + Screen.width / 2f, (p.y - c.y) / Unit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward);
        }
    }

    public struct Ray
    {
        Vector3 o, d;
        public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
        public Vector3 origin { get { return o; } set { o = value; } }
        public Vector3 direction { get { return d; } set { d = value.normalized; } }
        public Vector3 GetPoint(float distance) { return o + d * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = default(RaycastHit);
            return enabled && gameObject.activeInHierarchy && Hit(ray, distance, ref hitInfo);
        }

        internal virtual bool Hit(Ray ray, float maxDistance, ref RaycastHit hit) { return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // Slab test against the axis-aligned world box; a ray starting inside the box does not hit it (as in Unity).
        internal override bool Hit(Ray ray, float maxDistance, ref RaycastHit hit)
        {
            var c = transform.TransformPoint(center);
            var s = Vector3.Scale(size, transform.lossyScale);
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { c.x - System.Math.Abs(s.x) / 2, c.y - System.Math.Abs(s.y) / 2, c.z - System.Math.Abs(s.z) / 2 };
            float[] hi = { c.x + System.Math.Abs(s.x) / 2, c.y + System.Math.Abs(s.y) / 2, c.z + System.Math.Abs(s.z) / 2 };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) { var tt = t1; t1 = t2; t2 = tt; }
                if (t1 > tmin) tmin = t1;
                if (t2 < tmax) tmax = t2;
            }
            if (tmin > tmax || tmin < 0f || tmin > maxDistance) return false;
            hit = new RaycastHit { collider = this, distance = tmin };
            return true;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            var all = RaycastAll(ray, distance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : default(RaycastHit);
            return all.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var r in Engine.roots.ToList())
                foreach (var t in r.transform.Descendants())
                {
                    var go = t.gameObject;
                    if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                    foreach (var col in go.GetComponents<Collider>())
                    {
                        RaycastHit h;
                        if (col.Raycast(ray, out h, distance)) hits.Add(h);
                    }
                }
            // Sorted nearest first, whereas Unity's RaycastAll gives no set order.
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
