// Plain stand-in for the engine (UnityEngine): the physics step of the frame loop (drives, integration, trigger and collision events).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Host
    {
        // Nothing moves while time is stopped (timeScale 0).
        static partial void StepPhysics()
        {
            if (Time.timeScale > 0.0f)
                PhysicsWorld.Step(Time.fixedDeltaTime);
        }

        static partial void ResetPhysics()
        {
            PhysicsWorld.Reset();
        }
    }

    internal static class PhysicsWorld
    {
        // A pair of colliders in either order, compared by reference.
        struct Pair : IEquatable<Pair>
        {
            public Collider a, b;
            public bool trigger;

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b)) || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }

        // Pairs that overlapped at the end of the last step.
        static List<Pair> s_Touching = new List<Pair>();

        internal static void Reset()
        {
            s_Touching = new List<Pair>();
            Physics.gravity = Physics.defaultGravity;
        }

        // Enabled colliders of active objects, in creation order.
        internal static List<Collider> LiveColliders()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Component component in Host.LiveBehaviours)
            {
                Collider collider = component as Collider;
                if ((object)collider != null && collider.IsLive)
                    colliders.Add(collider);
            }
            return colliders;
        }

        // Joint drives add their forces, every body integrates, then the boxes that began to
        // overlap get OnTriggerEnter or OnCollisionEnter, and trigger pairs that parted get
        // OnTriggerExit (not when a collider was disabled or destroyed, as in the engine).
        internal static void Step(float dt)
        {
            List<Joint> joints = new List<Joint>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (Component component in Host.LiveBehaviours)
            {
                if (!Object.IsAlive(component) || !component.gameObject.active)
                    continue;
                if (component is ConfigurableJoint)
                    joints.Add((Joint)component);
                else if (component is Rigidbody)
                    bodies.Add((Rigidbody)component);
            }
            foreach (ConfigurableJoint joint in joints)
                joint.Drive(dt);
            foreach (Rigidbody body in bodies)
                body.Integrate(dt);
            FireContacts();
        }

        static void FireContacts()
        {
            List<Collider> colliders = LiveColliders();
            Rigidbody[] attached = new Rigidbody[colliders.Count];
            Box[] boxes = new Box[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                attached[i] = colliders[i].attachedRigidbody;
                BoxCollider box = colliders[i] as BoxCollider;
                if ((object)box != null)
                    boxes[i] = box.WorldBox();
            }

            List<Pair> touching = new List<Pair>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = attached[i], bodyB = attached[j];
                    // nothing between two static colliders, two parts of one body, or two triggers
                    if ((object)bodyA == null && (object)bodyB == null)
                        continue;
                    if (ReferenceEquals(bodyA, bodyB))
                        continue;
                    if (a.isTrigger && b.isTrigger)
                        continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // collisions need a body that forces move
                    if (!trigger && !(((object)bodyA != null && !bodyA.isKinematic) || ((object)bodyB != null && !bodyB.isKinematic)))
                        continue;
                    if (!(a is BoxCollider) || !(b is BoxCollider) || !Box.Overlap(boxes[i], boxes[j]))
                        continue;
                    touching.Add(new Pair { a = a, b = b, trigger = trigger });
                }
            }

            List<Pair> previous = s_Touching;
            s_Touching = touching;
            foreach (Pair pair in touching)
            {
                if (previous.Contains(pair))
                    continue;
                if (pair.trigger)
                {
                    Send(pair.a, "OnTriggerEnter", pair.b);
                    Send(pair.b, "OnTriggerEnter", pair.a);
                }
                else
                {
                    Send(pair.a, "OnCollisionEnter", new Collision());
                    Send(pair.b, "OnCollisionEnter", new Collision());
                }
            }
            foreach (Pair pair in previous)
            {
                if (!pair.trigger || touching.Contains(pair) || !pair.a.IsLive || !pair.b.IsLive)
                    continue;
                Send(pair.a, "OnTriggerExit", pair.b);
                Send(pair.b, "OnTriggerExit", pair.a);
            }
        }

        // To the collider's object, and to its rigidbody's object when that is another one.
        static void Send(Collider receiver, string message, object argument)
        {
            if (!Object.IsAlive(receiver))
                return;
            Rigidbody body = receiver.attachedRigidbody;
            receiver.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            if (body != null && !ReferenceEquals(body.gameObject, receiver.gameObject))
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
        }
    }
}
