// The host's part: the race mode, track and vehicle select screens.
using Impossible.Game.Racing;
using Impossible.UI;
using UnityEngine;

namespace Player
{
    public static partial class Levels
    {
        static partial void RegisterSelect()
        {
            Host.RegisterLevel("UI - Race Mode Select", () =>
                Select<NOSUIRaceModeSelectScene>(3, "Practice", "Matchup", "Career").lockIcon = LockIcon());
            // The track and vehicle items are the scenes' own billboards, added as they load the data.
            Host.RegisterLevel("UI - Track Select", () =>
                Select<NOSUITrackSelectScene>(Tracks.GetInfoList().Count).lockIcon = LockIcon());
            Host.RegisterLevel("UI - Vehicle Select", () =>
                Select<NOSUIVehicleSelectScene>(Vehicles.GetInfoList().Count).lockIcon = LockIcon());
        }

        /// <summary>A select screen: the camera, the carousel, the scene with its previewer and carousel art, and a back button.</summary>
        static T Select<T>(int sections, params string[] labels) where T : NOSUISelectScene
        {
            var camera = Camera();
            // GraphicBillboard finds its camera by this name.
            camera.name = "Camera";
            Carousel(camera, labels).sections = sections;
            var scene = new GameObject("Select Scene").AddComponent<T>();
            scene.previewer = new GameObject("Previewer").transform;
            scene.previewer.position = new Vector3(0f, 3f, 20f);
            scene.carouselShader = Shader.Find("Transparent/Diffuse");
            scene.carouselHighlightTexture = new Texture2D(512, 128) { name = "Carousel Highlight" };
            scene.carouselGraphicScale = 0.008f;
            scene.carouselHighlightScale = 0.009f;
            var back = new GameObject("Back Button");
            back.transform.position = new Vector3(-6f, -4f, 10f);
            back.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 0.1f);
            back.AddComponent<ActionButton>().pairs.Add(new ActionButton.Pair { target = scene.gameObject, action = ScriptableObject.CreateInstance<NOSUIRetreatAction>() });
            return scene;
        }

        /// <summary>The lock icon over the centre item, hidden until the scene shows it.</summary>
        static GameObject LockIcon()
        {
            var icon = new GameObject("Lock Icon");
            icon.transform.position = new Vector3(0f, 0f, 9f);
            icon.AddComponent<MeshRenderer>().enabled = false;
            icon.AddComponent<TextMesh>().text = "Locked";
            return icon;
        }
    }
}
