// The host's part: the GUI Features level, which holds the GUI demo and the small components that no other level does.
using System.Linq;
using Impossible.General;
using Impossible.Graphics;
using UnityEngine;

namespace Player
{
    public static partial class Levels
    {
        /// <summary>
        /// Registers one level whose whole content is built by the lambda each time it loads.
        /// </summary>
        static partial void RegisterFeatures()
        {
            Host.RegisterLevel("GUI Features", () =>
            {
                var camera = Camera();
                camera.gameObject.AddComponent<MITETORScreenScaler>();
                new GameObject("Layout").AddComponent<GUILayout2>();
                var skin = ScriptableObject.CreateInstance<GUISkin>();
                // Only the names are set; each style is otherwise a default GUIStyle, so anything
                // that looks a style up by name finds one.
                skin.customStyles = new[] { "ButtonTiny", "ButtonBig", "RadioButton", "SliderLabel", "onOffSlider", "onOffSliderThumb",
                    "musicSlider", "musicSliderThumb", "soundSliderThumb", "PopupWindow", "xButton" }.Select(n => new GUIStyle { name = n }).ToArray();
                // Drawn first, so its two sliders are the unlabelled ones.
                new GameObject("Vertical Slider").AddComponent<VerticalSlider>().skin = skin;
                // The demo shares the slider's skin, so both see the same named styles.
                var features = new GameObject("GUI Features").AddComponent<GUIFeatures>();
                features.mySkin = skin;
                features.myStyle = new GUIStyle { name = "Title" };
                // Blank textures of a fixed size stand where the demo's logo and backgrounds are
                // drawn.
                features.logo = Blank("logo", 256, 128);
                features.bgImgs = new[] { Blank("background 1", 512, 512), Blank("background 2", 512, 512), Blank("background 3", 512, 512) };
                features.screenTitle = new[] { "Logo", "Buttons", "Sliders", "Box and Window", "Popup", "Moving Controls", "Fading Backgrounds", "Links" };
                new GameObject("Auto Rotation").AddComponent<DisableAutoRotation>();
                new GameObject("Race Test").AddComponent<MITETORDriftRaceTest>();

                // A labelled box in front of the camera, 4 wide and 1 high. Its collider gives the
                // Main Menu object a shape that can be hit.
                var menu = new GameObject("Main Menu");
                menu.transform.position = new Vector3(0f, -4f, 12f);
                menu.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 0.1f);
                menu.AddComponent<TextMesh>().text = "Main Menu";
                menu.AddComponent<TempGoToMain>();

                var controls = new GameObject("Controls").AddComponent<MITETORControls>();
                controls.orientation = Impossible.Simulation.Vehicles.ThrottleBrakeControls.Orientation.Left;
                controls.pedalOffset = 6f;
                controls.throttleGraphic = new GameObject("Throttle").transform;
                controls.brakeGraphic = new GameObject("Brake").transform;
                // The throttle and brake graphics are bare transforms with no renderer, both
                // placed by one chained assignment.
                controls.throttleGraphic.position = controls.brakeGraphic.position = new Vector3(0f, -5f, 12f);
            });
        }

        /// <summary>
        /// An uninitialised texture of the given size, named so it can be told apart.
        /// </summary>
        static Texture2D Blank(string name, int width, int height)
        {
            return new Texture2D(width, height) { name = name };
        }
    }
}
