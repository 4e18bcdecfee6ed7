// The host's part: the race results screen.
using System.Collections.Generic;
using Impossible.Graphics;
using Impossible.UI;
using UnityEngine;

namespace Player
{
    public static partial class Levels
    {
        // One clipping row for each of the race's two laps, with a label for each clipping point of the lap.
        const int ResultRounds = 2;

        static partial void RegisterResults()
        {
            // The scene fills the views from the Race Result Container the race left, on Awake.
            Host.RegisterLevel("UI - Race Results", () =>
            {
                Camera();
                new GameObject("UI Manager").AddComponent<Manager>();
                var results = new GameObject("Results");
                Child(results, "Race Result Status").AddComponent<GUIText2>();
                var scene = new GameObject("Race Results Scene").AddComponent<NOSUIRaceResultsScene>();
                scene.raceResultViews = new[] { ResultsView(results, "Player 1"), ResultsView(results, "Player 2") };
                var buttons = new GameObject("Buttons");
                // Next gets its jump from the scene, by game type; Back leaves for the menu.
                ResultsButton(buttons, "Next Button", "Next", 6f, null, null);
                ResultsButton(buttons, "Back Button", "Back", -6f, scene.gameObject, JumpTo("UI"));
                scene.postButtons = new GameObject("Post Buttons");
                ResultsButton(scene.postButtons, "Facebook Button", "Post to Facebook", -2f, scene.gameObject, ScriptableObject.CreateInstance<NOSUIRaceResultsPostFacebookAction>());
                ResultsButton(scene.postButtons, "Twitter Button", "Tweet", 2f, scene.gameObject, ScriptableObject.CreateInstance<NOSUIRaceResultsTweetAction>());
            });
        }

        static NOSUIJumpToAction JumpTo(string sceneName)
        {
            var jump = ScriptableObject.CreateInstance<NOSUIJumpToAction>();
            jump.sceneName = sceneName;
            return jump;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }

        static GUIText2 ResultsLabel(GameObject parent, string name, string text = null)
        {
            var label = Child(parent, name).AddComponent<GUIText2>();
            label.text = text;
            return label;
        }

        /// <summary>A competitor's view: name, track, the scores with their "Total" caption, and a clipping row a lap.</summary>
        static MITETORRaceResultView ResultsView(GameObject parent, string prefix)
        {
            var go = Child(parent, prefix);
            var view = go.AddComponent<MITETORRaceResultView>();
            view.playerNameLabel = ResultsLabel(go, prefix + " Name");
            view.trackNameLabel = ResultsLabel(go, prefix + " Track");
            view.speedLabel = ResultsLabel(go, prefix + " Speed");
            view.angleLabel = ResultsLabel(go, prefix + " Angle");
            view.styleLabel = ResultsLabel(go, prefix + " Style");
            view.totalTextLabel = ResultsLabel(go, prefix + " Total Text", "Total");
            view.totalLabel = ResultsLabel(go, prefix + " Total");
            view.clippingRoundInfos = new MITETORRaceResultView.ClippingRoundInfo[ResultRounds];
            for (int r = 0; r < ResultRounds; r++)
            {
                string round = prefix + " Round " + (r + 1);
                var row = new MITETORRaceResultView.ClippingRoundInfo { roundLabel = ResultsLabel(go, round), totalLabel = ResultsLabel(go, round + " Clips"), clipLabels = new GUIText2[ClipsPerLap] };
                for (int c = 0; c < ClipsPerLap; c++) row.clipLabels[c] = ResultsLabel(go, round + " Clip " + (c + 1));
                view.clippingRoundInfos[r] = row;
            }
            return view;
        }

        /// <summary>A labelled button along the bottom of the screen running action on target when tapped.</summary>
        static void ResultsButton(GameObject parent, string name, string text, float x, GameObject target, Action action)
        {
            var button = Child(parent, name);
            button.transform.position = new Vector3(x, -4f, 10f);
            button.AddComponent<BoxCollider>().size = new Vector3(3.5f, 1f, 0.1f);
            button.AddComponent<MeshRenderer>();
            button.AddComponent<TextMesh>().text = text;
            var pairs = button.AddComponent<ActionButton>().pairs;
            if (action != null) pairs.Add(new ActionButton.Pair { target = target, action = action });
        }
    }
}
