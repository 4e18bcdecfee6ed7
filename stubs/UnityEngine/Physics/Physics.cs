// Plain stand-in for the engine (UnityEngine): Physics (gravity, ray casts against the live box colliders) and RaycastHit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        internal static readonly Vector3 defaultGravity = new Vector3(0.0f, -9.81f, 0.0f);
        static Vector3 s_Gravity = defaultGravity;

        public static Vector3 gravity
        {
            get { return s_Gravity; }
            set { s_Gravity = value; }
        }

        // The nearest hit within distance, triggers included; a collider the ray starts inside is
        // not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
        }

        static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            RaycastHit[] hits = Cast(ray, distance, layerMask);
            if (hits.Length == 0)
            {
                hitInfo = new RaycastHit();
                return false;
            }
            hitInfo = hits[0];
            return true;
        }

        // Every hit along the ray, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return Cast(ray, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
        {
            return Cast(new Ray(origin, direction), distance, DefaultRaycastLayers);
        }

        static RaycastHit[] Cast(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider collider in PhysicsWorld.LiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                RaycastHit hit;
                if (collider.RayTest(ray, distance, out hit))
                    hits.Add(hit);
            }
            return hits.OrderBy(hit => hit.distance).ToArray();
        }
    }

    public struct RaycastHit
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;

        // Where the ray met the collider, in world space.
        public Vector3 point
        {
            get { return m_Point; }
        }

        // The surface normal there, in world space.
        public Vector3 normal
        {
            get { return m_Normal; }
        }

        // From the ray's origin to the point.
        public float distance
        {
            get { return m_Distance; }
        }

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Transform transform
        {
            get { return m_Collider != null ? m_Collider.transform : null; }
        }
    }
}
