// Plain stand-in for the engine (UnityEngine): Rigidbody, a body moved by forces and gravity at the fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        // The engine's default cap on spin (radians a second).
        const float maxAngularVelocity = 7.0f;

        float m_Mass = 1.0f;
        float m_AngularDrag = 0.05f;
        Vector3 m_Velocity;
        Vector3 m_AngularVelocity;
        bool m_IsKinematic;
        bool m_CenterOfMassSet;
        Vector3 m_CenterOfMass;
        Vector3 m_Force;
        Vector3 m_Torque;

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        // World space, metres a second.
        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        // World space, radians a second.
        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; }
        }

        // A kinematic body is moved only by its transform: forces and gravity do nothing.
        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        // In the body's local space (unscaled); unless set, the volume centre of its solid boxes.
        public Vector3 centerOfMass
        {
            get
            {
                if (m_CenterOfMassSet)
                    return m_CenterOfMass;
                Vector3 center, inertia;
                MassFromBoxes(out center, out inertia);
                return center;
            }
            set
            {
                m_CenterOfMass = value;
                m_CenterOfMassSet = true;
            }
        }

        public Vector3 worldCenterOfMass
        {
            get { return position + rotation * centerOfMass; }
        }

        // Diagonal inertia in the body's local axes, about the centre of mass; worked out from its
        // boxes with the mass spread by volume.
        public Vector3 inertiaTensor
        {
            get
            {
                Vector3 center, inertia;
                MassFromBoxes(out center, out inertia);
                return inertia;
            }
        }

        public Vector3 position
        {
            get { return transform.position; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
        }

        // Forces and torques add up until the next physics step, which applies and clears them.
        public void AddTorque(Vector3 torque)
        {
            m_Torque += torque;
        }

        // A force at a world point: the force, and the torque it makes about the centre of mass.
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            m_Force += force;
            m_Torque += Vector3.Cross(position - worldCenterOfMass, force);
        }

        // Velocity of a world point moving with the body.
        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return m_Velocity + Vector3.Cross(m_AngularVelocity, worldPoint - worldCenterOfMass);
        }

        // The nearest point of the box around the body's colliders (the point itself when inside).
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            List<BoxCollider> boxes = AttachedBoxes(false);
            if (boxes.Count == 0)
                return this.position;
            Bounds bounds = boxes[0].bounds;
            foreach (BoxCollider box in boxes)
                bounds.Encapsulate(box.bounds);
            return bounds.ClosestPoint(position);
        }

        // Live box colliders whose attached rigidbody is this one; solidOnly leaves out triggers.
        internal List<BoxCollider> AttachedBoxes(bool solidOnly)
        {
            List<BoxCollider> boxes = new List<BoxCollider>();
            foreach (Collider collider in PhysicsWorld.LiveColliders())
            {
                BoxCollider box = collider as BoxCollider;
                if (box == null || (solidOnly && box.isTrigger))
                    continue;
                if (ReferenceEquals(box.attachedRigidbody, this))
                    boxes.Add(box);
            }
            return boxes;
        }

        // Centre of mass (local) and diagonal inertia of the mass spread over the solid boxes by
        // volume (all boxes when none is solid; a unit cube when there are none).
        void MassFromBoxes(out Vector3 center, out Vector3 inertia)
        {
            List<BoxCollider> boxes = AttachedBoxes(true);
            if (boxes.Count == 0)
                boxes = AttachedBoxes(false);
            Quaternion bodyRotation = rotation;
            Quaternion toLocal = Quaternion.Inverse(bodyRotation);
            Vector3 bodyPosition = position;
            Box[] world = new Box[boxes.Count];
            float totalVolume = 0.0f;
            Vector3 weighted = Vector3.zero;
            for (int i = 0; i < boxes.Count; i++)
            {
                world[i] = boxes[i].WorldBox();
                float volume = 8.0f * world[i].half.x * world[i].half.y * world[i].half.z;
                totalVolume += volume;
                weighted += world[i].center * volume;
            }
            if (boxes.Count == 0 || totalVolume <= 0.0f)
            {
                center = Vector3.zero;
                if (boxes.Count > 0)
                {
                    Vector3 sum = Vector3.zero;
                    foreach (Box box in world)
                        sum += box.center;
                    center = toLocal * (sum / boxes.Count - bodyPosition);
                }
                inertia = Vector3.one * (m_Mass / 6.0f);
                return;
            }
            Vector3 worldCenter = weighted / totalVolume;
            center = toLocal * (worldCenter - bodyPosition);
            inertia = Vector3.zero;
            for (int i = 0; i < boxes.Count; i++)
            {
                Box box = world[i];
                float m = m_Mass * (8.0f * box.half.x * box.half.y * box.half.z) / totalVolume;
                Vector3 size = box.half * 2.0f;
                // the box's own principal moments, about its own axes
                Vector3 own = new Vector3(size.y * size.y + size.z * size.z, size.x * size.x + size.z * size.z, size.x * size.x + size.y * size.y) * (m / 12.0f);
                // turned into the body's axes (diagonal terms only), then moved to the centre of mass
                Quaternion relative = toLocal * box.rotation;
                Vector3 offset = toLocal * (box.center - worldCenter);
                for (int row = 0; row < 3; row++)
                {
                    float moment = 0.0f;
                    for (int k = 0; k < 3; k++)
                    {
                        Vector3 column = k == 0 ? relative * Vector3.right : k == 1 ? relative * Vector3.up : relative * Vector3.forward;
                        moment += column[row] * column[row] * own[k];
                    }
                    float distanceSquared = offset.sqrMagnitude - offset[row] * offset[row];
                    inertia[row] += moment + m * distanceSquared;
                }
            }
        }

        // One fixed step: forces and gravity change the velocities (semi-implicit Euler), drag
        // damps them, then the body moves and turns about its centre of mass.
        internal void Integrate(float dt)
        {
            Vector3 force = m_Force, torque = m_Torque;
            m_Force = Vector3.zero;
            m_Torque = Vector3.zero;
            if (m_IsKinematic)
                return;
            Quaternion bodyRotation = rotation;
            Vector3 com = centerOfMass;
            Vector3 inertia = inertiaTensor;
            Vector3 worldCom = position + bodyRotation * com;

            Vector3 acceleration = force / m_Mass;
            acceleration += Physics.gravity;
            m_Velocity += acceleration * dt;

            Vector3 localTorque = Quaternion.Inverse(bodyRotation) * torque;
            Vector3 localChange = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (inertia[i] > 0.0f)
                    localChange[i] = localTorque[i] / inertia[i] * dt;
            }
            m_AngularVelocity += bodyRotation * localChange;
            m_AngularVelocity *= Mathf.Clamp01(1.0f - m_AngularDrag * dt);
            if (m_AngularVelocity.magnitude > maxAngularVelocity)
                m_AngularVelocity = m_AngularVelocity.normalized * maxAngularVelocity;

            float spin = m_AngularVelocity.magnitude;
            if (spin > 0.0f)
                bodyRotation = Quaternion.Normalize(Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, m_AngularVelocity / spin) * bodyRotation);
            worldCom += m_Velocity * dt;
            transform.rotation = bodyRotation;
            transform.position = worldCom - bodyRotation * com;
        }
    }
}
