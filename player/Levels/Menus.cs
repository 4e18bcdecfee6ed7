// The host's part: the main menu and the simple screens it opens.
using System.Collections.Generic;
using Impossible.Graphics;
using Impossible.UI;
using UnityEngine;

namespace Player
{
    public static partial class Levels
    {
        static partial void RegisterMenus()
        {
            Host.RegisterLevel("UI", () =>
            {
                Carousel(Camera(), "Race", "Options", "Records", "Help", "Coming Soon");
                new GameObject("Menu Scene").AddComponent<NOSUIMenuScene>();
            });
            Host.RegisterLevel("UI - Options", () =>
            {
                // The options are drawn by OnGUI, scaled by the scaler on the camera.
                var options = SimpleScene<NOSUIOptionsScene>("Options Scene");
                options.guiSkin = ScriptableObject.CreateInstance<GUISkin>();
                GameObject.Find("Main Camera").AddComponent<MITETORScreenScaler>();
            });
            Host.RegisterLevel("UI - Records", () =>
            {
                // The scene reads the profile statistics into its labels on Awake.
                var scene = SimpleScene<NOSUIRecordsScene>("Records Scene");
                scene.profileNameLabel = Label("Name");
                scene.statTotalTimePlayedLabel = Label("Time Played");
                scene.statTotalTimesPlayedLabel = Label("Times Played");
                scene.totalWinsLabel = Label("Wins");
                scene.totalLossesLabel = Label("Losses");
                scene.winPercentageLabel = Label("Win %");
            });
            Host.RegisterLevel("UI - Help", () => SimpleScene<NOSUIHelpScene>("Help Scene"));
            Host.RegisterLevel("UI - Coming Soon", () => SimpleScene<NOSUIComingSoonScene>("Coming Soon Scene"));
        }

        /// <summary>The scene, a camera, the UI manager, and a back button at the top left that retreats the scene by the flow.</summary>
        static T SimpleScene<T>(string name) where T : NOSUIScene
        {
            var scene = new GameObject(name).AddComponent<T>();
            Camera();
            Back(scene.gameObject, ScriptableObject.CreateInstance<NOSUIRetreatAction>());
            return scene;
        }

        /// <summary>The UI manager, and a back button at the top left that runs the action on the target.</summary>
        static void Back(GameObject target, Action action)
        {
            new GameObject("UI Manager").AddComponent<Manager>();
            var back = new GameObject("Back");
            back.transform.position = new Vector3(-7f, 4.5f, 10f);
            back.AddComponent<BoxCollider>();
            back.AddComponent<ActionButton>().pairs = new List<ActionButton.Pair> { new ActionButton.Pair { target = target, action = action } };
        }

        static GUIText2 Label(string name)
        {
            return new GameObject(name).AddComponent<GUIText2>();
        }
    }
}
