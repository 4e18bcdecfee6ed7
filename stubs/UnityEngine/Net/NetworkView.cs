// Plain stand-in for the engine (UnityEngine): NetworkView, an object's handle in the session (RPCs, state of an observed transform).
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// RPC reaches the [RPC] methods of the scripts on the object whose view has the same viewID on
    /// the other side. The owner of a view sends the position and rotation of the observed
    /// component's transform whenever they change; the other side puts them on its copy.
    /// </summary>
    public sealed class NetworkView : Behaviour
    {
        public Component observed;

        NetworkViewID m_ViewID;

        // What was last sent of the observed transform, so only changes go out.
        internal bool m_StateSent;
        internal Vector3 m_SentPosition;
        internal Quaternion m_SentRotation;

        public NetworkViewID viewID
        {
            get { return m_ViewID.key != null ? m_ViewID : SceneViewID(); }
            set { m_ViewID = value; }
        }

        public bool isMine
        {
            get { return viewID.isMine; }
        }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            Network.SendRPC(this, name, mode, args);
        }

        // A scene view is named by its object's path from the root and its place among the views on
        // that object; the server owns it.
        NetworkViewID SceneViewID()
        {
            StringBuilder path = new StringBuilder();
            for (Transform t = transform; t != null; t = t.parent)
                path.Insert(0, "/" + t.name);
            NetworkView[] views = gameObject.GetComponents<NetworkView>();
            int place = System.Array.IndexOf(views, this);
            return new NetworkViewID("scene:" + path + "#" + place, 0);
        }
    }
}
