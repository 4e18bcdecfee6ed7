// Plain stand-in for the engine (UnityEngine): joints (Joint, ConfigurableJoint with its drives) and WheelFrictionCurve.
using System;

namespace UnityEngine
{
    public class Joint : Component
    {
        Rigidbody m_ConnectedBody;
        internal Vector3 m_ConnectedAnchor;
        internal bool m_Tracking;
        internal Vector3 m_LastPosition;
        internal Quaternion m_LastRotation;

        // The body the joint holds. Where the joint's object is now is kept as the point of that
        // body the drives pull toward the joint (as the engine fixes the connected anchor when
        // the body is connected).
        public Rigidbody connectedBody
        {
            get { return m_ConnectedBody; }
            set
            {
                m_ConnectedBody = value;
                m_Tracking = false;
                if (value != null)
                    m_ConnectedAnchor = Quaternion.Inverse(value.rotation) * (transform.position - value.position);
            }
        }
    }

    // A joint whose drives act as springs with dampers between its own object (taken as moved by
    // its transform) and the connected body: xDrive and zDrive along the joint's right and forward
    // axes pull the connected anchor toward the joint and match its velocity; angularYZDrive turns
    // the body about the joint's up and forward axes toward the joint's rotation × targetRotation.
    public class ConfigurableJoint : Joint
    {
        JointDrive m_XDrive;
        JointDrive m_ZDrive;
        JointDrive m_AngularYZDrive;
        Quaternion m_TargetRotation = Quaternion.identity;

        public JointDrive xDrive
        {
            get { return m_XDrive; }
            set { m_XDrive = value; }
        }

        public JointDrive zDrive
        {
            get { return m_ZDrive; }
            set { m_ZDrive = value; }
        }

        public JointDrive angularYZDrive
        {
            get { return m_AngularYZDrive; }
            set { m_AngularYZDrive = value; }
        }

        // The connected body's rotation wanted relative to the joint's object.
        public Quaternion targetRotation
        {
            get { return m_TargetRotation; }
            set { m_TargetRotation = value; }
        }

        // Adds this step's drive forces and torques to the connected body. The first step after
        // connecting only records where the joint is, so its speed is known from the next.
        internal void Drive(float dt)
        {
            Rigidbody body = connectedBody;
            if (body == null || body.isKinematic || !body.gameObject.active)
            {
                m_Tracking = false;
                return;
            }
            Vector3 anchorPosition = transform.position;
            Quaternion anchorRotation = transform.rotation;
            if (!m_Tracking)
            {
                m_Tracking = true;
                m_LastPosition = anchorPosition;
                m_LastRotation = anchorRotation;
                return;
            }
            Vector3 anchorVelocity = (anchorPosition - m_LastPosition) / dt;
            Vector3 anchorAngularVelocity = RotationVector(anchorRotation * Quaternion.Inverse(m_LastRotation)) / dt;
            m_LastPosition = anchorPosition;
            m_LastRotation = anchorRotation;

            Quaternion bodyRotation = body.rotation;
            Vector3 point = body.position + bodyRotation * m_ConnectedAnchor;
            Vector3 offset = anchorPosition - point;
            Vector3 relativeVelocity = anchorVelocity - body.GetPointVelocity(point);
            Vector3 linear = DriveAlong(m_XDrive, anchorRotation * Vector3.right, offset, relativeVelocity, body.mass, dt)
                + DriveAlong(m_ZDrive, anchorRotation * Vector3.forward, offset, relativeVelocity, body.mass, dt);
            body.AddForceAtPosition(linear, point);

            Vector3 error = RotationVector(anchorRotation * m_TargetRotation * Quaternion.Inverse(bodyRotation));
            Vector3 relativeSpin = anchorAngularVelocity - body.angularVelocity;
            Vector3 inertia = body.inertiaTensor;
            Quaternion toLocal = Quaternion.Inverse(bodyRotation);
            Vector3 torque = Vector3.zero;
            foreach (Vector3 axis in new Vector3[] { anchorRotation * Vector3.up, anchorRotation * Vector3.forward })
            {
                Vector3 local = toLocal * axis;
                float moment = local.x * local.x * inertia.x + local.y * local.y * inertia.y + local.z * local.z * inertia.z;
                torque += DriveAlong(m_AngularYZDrive, axis, error, relativeSpin, moment, dt);
            }
            body.AddTorque(torque);
        }

        // Spring and damper along one axis, softened so that one step never overshoots
        // (k x + c v) / (1 + (c dt + k dt²) / m).
        static Vector3 DriveAlong(JointDrive drive, Vector3 axis, Vector3 offset, Vector3 velocity, float mass, float dt)
        {
            float k = drive.positionSpring, c = drive.positionDamper;
            if (mass <= 0.0f || (k == 0.0f && c == 0.0f))
                return Vector3.zero;
            float force = (k * Vector3.Dot(offset, axis) + c * Vector3.Dot(velocity, axis)) * mass / (mass + c * dt + k * dt * dt);
            return axis * force;
        }

        // Axis × angle (radians) of a rotation, the short way round.
        static Vector3 RotationVector(Quaternion q)
        {
            if (q.w < 0.0f)
                q = new Quaternion(-q.x, -q.y, -q.z, -q.w);
            float sinHalf = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z);
            if (sinHalf < 1e-6f)
                return new Vector3(q.x, q.y, q.z) * 2.0f;
            float angle = 2.0f * (float)Math.Atan2(sinHalf, q.w);
            return new Vector3(q.x, q.y, q.z) * (angle / sinHalf);
        }
    }

    // Spring (per metre or per radian) and damper (per metre or radian a second) of a joint drive.
    public struct JointDrive
    {
        float m_PositionSpring;
        float m_PositionDamper;

        public float positionSpring
        {
            get { return m_PositionSpring; }
            set { m_PositionSpring = value; }
        }

        public float positionDamper
        {
            get { return m_PositionDamper; }
            set { m_PositionDamper = value; }
        }
    }

    // A tyre friction curve's values, held as given.
    public struct WheelFrictionCurve
    {
        float m_ExtremumSlip;
        float m_ExtremumValue;
        float m_AsymptoteSlip;
        float m_AsymptoteValue;
        float m_Stiffness;

        public float extremumSlip
        {
            get { return m_ExtremumSlip; }
            set { m_ExtremumSlip = value; }
        }

        public float extremumValue
        {
            get { return m_ExtremumValue; }
            set { m_ExtremumValue = value; }
        }

        public float asymptoteSlip
        {
            get { return m_AsymptoteSlip; }
            set { m_AsymptoteSlip = value; }
        }

        public float asymptoteValue
        {
            get { return m_AsymptoteValue; }
            set { m_AsymptoteValue = value; }
        }

        public float stiffness
        {
            get { return m_Stiffness; }
            set { m_Stiffness = value; }
        }
    }
}
