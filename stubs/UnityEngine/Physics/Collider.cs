// Plain stand-in for the engine (UnityEngine): Collider and BoxCollider, oriented boxes that rays hit and that overlap.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;

        /// <summary>
        /// Read-only in this stub, unlike Unity, where Collider.enabled can also be set to switch
        /// the collider on or off.
        /// </summary>
        public bool enabled
        {
            get { return m_Enabled; }
        }

        // A trigger reports overlaps (OnTriggerEnter/Exit) and is still hit by rays.
        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        // The collider's own Rigidbody, else the nearest parent's; null on a static collider.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        // World axis-aligned box around the collider.
        public virtual Bounds bounds
        {
            // For any collider that is not a BoxCollider, this stub gives a zero-size box at the
            // object's position, while Unity gives the world bounds of the collider's real shape.
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // Casts the ray against this collider only, whatever its layer; a ray that starts inside
        // misses.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return RayTest(ray, distance, out hitInfo);
        }

        /// <summary>
        /// A collider that is not a BoxCollider is never hit by rays in this stub and never
        /// overlaps anything in the contact pass, while Unity tests every collider shape.
        /// </summary>
        internal virtual bool RayTest(Ray ray, float distance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        // Enabled on an active object, alive: seen by rays and overlaps.
        internal bool IsLive
        {
            get { return Object.IsAlive(this) && m_Enabled && gameObject.active; }
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Size = Vector3.one;

        // Box size in the object's local space (scaled by the object's scale).
        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public override Bounds bounds
        {
            get
            {
                Box box = WorldBox();
                Vector3 extents = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 axis = box.Axis(i) * box.half[i];
                    extents += new Vector3(Math.Abs(axis.x), Math.Abs(axis.y), Math.Abs(axis.z));
                }
                return new Bounds(box.center, extents * 2.0f);
            }
        }

        internal override bool RayTest(Ray ray, float distance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Box box = WorldBox();
            Quaternion inverse = Quaternion.Inverse(box.rotation);
            Vector3 origin = inverse * (ray.origin - box.center);
            Vector3 direction = inverse * ray.direction;
            if (Math.Abs(origin.x) <= box.half.x && Math.Abs(origin.y) <= box.half.y && Math.Abs(origin.z) <= box.half.z)
                return false;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int nearAxis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(direction[i]) < 1e-12f)
                {
                    if (Math.Abs(origin[i]) > box.half[i])
                        return false;
                    continue;
                }
                float t1 = (-box.half[i] - origin[i]) / direction[i];
                float t2 = (box.half[i] - origin[i]) / direction[i];
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > near)
                {
                    near = t1;
                    nearAxis = i;
                }
                if (t2 < far)
                    far = t2;
            }
            if (nearAxis < 0 || near > far || near < 0.0f || near > distance)
                return false;
            Vector3 normal = Vector3.zero;
            normal[nearAxis] = direction[nearAxis] > 0.0f ? -1.0f : 1.0f;
            hitInfo.m_Point = ray.GetPoint(near);
            hitInfo.m_Normal = box.rotation * normal;
            hitInfo.m_Distance = near;
            hitInfo.m_Collider = this;
            return true;
        }

        // The box in world space: centre, rotation and half sizes (scaled by the lossy scale).
        internal Box WorldBox()
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            Box box;
            box.center = t.TransformPoint(Vector3.zero);
            box.rotation = t.rotation;
            box.half = new Vector3(Math.Abs(m_Size.x * scale.x), Math.Abs(m_Size.y * scale.y), Math.Abs(m_Size.z * scale.z)) * 0.5f;
            return box;
        }
    }

    // An oriented box in world space.
    internal struct Box
    {
        public Vector3 center;
        public Quaternion rotation;
        public Vector3 half;

        public Vector3 Axis(int i)
        {
            return i == 0 ? rotation * Vector3.right : i == 1 ? rotation * Vector3.up : rotation * Vector3.forward;
        }

        // Separating-axis test over the 15 axes of two boxes; touching counts as overlapping.
        public static bool Overlap(Box a, Box b)
        {
            Vector3[] axesA = { a.Axis(0), a.Axis(1), a.Axis(2) };
            Vector3[] axesB = { b.Axis(0), b.Axis(1), b.Axis(2) };
            Vector3 between = b.center - a.center;
            for (int i = 0; i < 3; i++)
            {
                if (Separates(axesA[i], between, a, axesA, b, axesB))
                    return false;
                if (Separates(axesB[i], between, a, axesA, b, axesB))
                    return false;
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    Vector3 axis = Vector3.Cross(axesA[i], axesB[j]);
                    if (axis.sqrMagnitude < 1e-10f)
                        continue;
                    if (Separates(axis, between, a, axesA, b, axesB))
                        return false;
                }
            }
            return true;
        }

        static bool Separates(Vector3 axis, Vector3 between, Box a, Vector3[] axesA, Box b, Vector3[] axesB)
        {
            float ra = 0.0f, rb = 0.0f;
            for (int i = 0; i < 3; i++)
            {
                ra += a.half[i] * Math.Abs(Vector3.Dot(axesA[i], axis));
                rb += b.half[i] * Math.Abs(Vector3.Dot(axesB[i], axis));
            }
            return Math.Abs(Vector3.Dot(between, axis)) > ra + rb;
        }
    }
}
