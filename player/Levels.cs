// The host's part: a builder for each level the code loads, and the templates it loads from Resources.
// Each group of levels lives in its own file under Levels/.
using System.IO;
using Impossible.Engine.Json;
using Impossible.UI;
using UnityEngine;

namespace Player
{
    public static partial class Levels
    {
        // The shipped data (on Android Application.dataPath is the package instead).
        static string dataFolder;

        public static void Register(Options options)
        {
            dataFolder = options.DataFolder();
            Host.RegisterLevel("UI - Start", BuildStart);
            RegisterVehicles();
            RegisterMenus();
            RegisterPromo();
            RegisterSelect();
            RegisterRace();
            RegisterResults();
            RegisterCareer();
            RegisterMatchup();
            RegisterFeatures();
        }

        static partial void RegisterVehicles();
        static partial void RegisterMenus();
        static partial void RegisterPromo();
        static partial void RegisterSelect();
        static partial void RegisterRace();
        static partial void RegisterResults();
        static partial void RegisterCareer();
        static partial void RegisterMatchup();
        static partial void RegisterFeatures();

        /// <summary>The start: the globals with the UI flow from its data file, the sounds, the start scene, a camera.</summary>
        static void BuildStart()
        {
            var globals = new GameObject("Globals");
            var global = globals.AddComponent<MITETORGlobal>();
            string flowFile = Path.Combine(dataFolder, "ui-flow.json");
            global.uiFlow = Host.CreateAsset<Flow>(flow => flow.roots = JsonMapper.ToObject<System.Collections.Generic.List<Flow.Node>>(File.ReadAllText(flowFile)));
            // The sounds live under the globals, so they are kept with them across levels.
            var sounds = new GameObject("Sounds");
            sounds.transform.parent = globals.transform;
            sounds.AddComponent<Impossible.Audio.Sounds>();
            new GameObject("Start Scene").AddComponent<NOSUIStartScene>();
            Camera();
        }

        /// <summary>A carousel in front of the camera, one item a label (a quad and its text), and the UI manager.</summary>
        public static Carousel Carousel(Camera camera, params string[] labels)
        {
            var carousel = new GameObject("Carousel").AddComponent<Carousel>();
            carousel.transform.position = new Vector3(0f, 0f, 15f);
            carousel.sections = labels.Length;
            carousel.targetCamera = camera;
            foreach (var label in labels)
            {
                var graphic = new GameObject(label);
                graphic.AddComponent<MeshFilter>().mesh = Impossible.Graphics.Meshes.CreateQuad(4, 2);
                graphic.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse"));
                graphic.AddComponent<TextMesh>().text = label;
                carousel.AddItem(graphic.transform, null);
            }
            new GameObject("UI Manager").AddComponent<Manager>();
            return carousel;
        }

        /// <summary>A camera at the origin looking along +z, as each UI level has.</summary>
        public static Camera Camera()
        {
            return new GameObject("Main Camera").AddComponent<Camera>();
        }
    }
}
