// Stand-in for Unity's orthographic Camera (looking along +z, rotation ignored) and for Physics raycasts against
// BoxColliders; there is no physics engine, only the boxes of the active colliders.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject g in EngineHost.objects)
                {
                    if (g.destroyed || g.tag != "MainCamera" || !g.activeInHierarchy) continue;
                    Camera c = g.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * w, c.y + (p.y / Screen.height * 2f - 1f) * h, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(((p.x - c.x) / w + 1f) / 2f * Screen.width, ((p.y - c.y) / h + 1f) / 2f * Screen.height, p.z - c.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }

        public Ray ViewportPointToRay(Vector3 p)
        {
            // The ray starts in the camera's own plane, while Unity starts an orthographic
            // camera's ray on the near clip plane, so boxes lying between the two are hit only
            // here.
            return new Ray(ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, 0f)), Vector3.forward);
        }

        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        // The nearest enabled BoxCollider of an active object along the ray. Its world box is the axis-aligned box
        // around the transformed collider box, so a zero size or scale on an axis makes it a plane.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            bool found = false;
            foreach (GameObject g in EngineHost.objects)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    if (!(c is BoxCollider box) || !box.enabled) continue;
                    Matrix4x4 m = g.transform.localToWorldMatrix;
                    Vector3 mid = m.MultiplyPoint3x4(box.center), h = box.size / 2f;
                    // Unity tests the rotated box itself, so a rotated collider is hit over a
                    // larger area here than in Unity.
                    Vector3 half = new Vector3(
                        Mathf.Abs(m.m00 * h.x) + Mathf.Abs(m.m01 * h.y) + Mathf.Abs(m.m02 * h.z),
                        Mathf.Abs(m.m10 * h.x) + Mathf.Abs(m.m11 * h.y) + Mathf.Abs(m.m12 * h.z),
                        Mathf.Abs(m.m20 * h.x) + Mathf.Abs(m.m21 * h.y) + Mathf.Abs(m.m22 * h.z));
                    // A box around the ray's origin is hit at distance 0, whereas Unity's Raycast
                    // does not detect a collider the ray starts inside.
                    float near = 0f, far = found ? hitInfo.distance : maxDistance;
                    if (Slab(ray.origin.x, ray.direction.x, mid.x - half.x, mid.x + half.x, ref near, ref far)
                        && Slab(ray.origin.y, ray.direction.y, mid.y - half.y, mid.y + half.y, ref near, ref far)
                        && Slab(ray.origin.z, ray.direction.z, mid.z - half.z, mid.z + half.z, ref near, ref far))
                    {
                        found = true;
                        hitInfo = new RaycastHit { collider = box, distance = near, point = ray.GetPoint(near) };
                    }
                }
            }
            return found;
        }

        static bool Slab(float origin, float dir, float min, float max, ref float near, ref float far)
        {
            if (Mathf.Abs(dir) < 1e-9f) return origin >= min && origin <= max;
            float a = (min - origin) / dir, b = (max - origin) / dir;
            if (a > b) { float t = a; a = b; b = t; }
            near = Mathf.Max(near, a);
            far = Mathf.Min(far, b);
            return near <= far;
        }
    }
}
