// Plain stand-in for the engine (UnityEngine): the host's handle, naming the project's own layers.
namespace UnityEngine
{
    public static partial class Host
    {
        // Names a layer (8–31 are the project's own), as the project's tag and layer settings do.
        // Host.Reset forgets these names.
        public static void RegisterLayer(int layer, string name)
        {
            LayerMask.names[layer] = name;
        }
    }
}
