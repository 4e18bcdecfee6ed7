// Plain stand-in for the engine (UnityEngine): Collision, what OnCollisionEnter is told about the other box.
namespace UnityEngine
{
    public class Collision
    {
        internal Collider m_Collider;

        // The other collider.
        public Collider collider
        {
            get { return m_Collider; }
        }

        public Rigidbody rigidbody
        {
            get { return m_Collider != null ? m_Collider.attachedRigidbody : null; }
        }

        public Transform transform
        {
            get { return m_Collider != null ? m_Collider.transform : null; }
        }

        public GameObject gameObject
        {
            get { return m_Collider != null ? m_Collider.gameObject : null; }
        }
    }
}
