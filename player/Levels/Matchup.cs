// The host's part: the matchmaker name screen, the matchup screen and the race result container template.
using Impossible.Graphics;
using UnityEngine;

namespace Player
{
    public static partial class Levels
    {
        /// <summary>
        /// Builds two name-screen levels and one template shared across the network.
        /// </summary>
        static partial void RegisterMatchup()
        {
            Host.RegisterLevel("UI - Matchmaker Name", () =>
            {
                Camera().gameObject.AddComponent<MITETORScreenScaler>();
                var scene = new GameObject("Matchmaker Name Scene").AddComponent<NOSUIMatchmakerNameScene>();
                scene.guiSkin = ScriptableObject.CreateInstance<GUISkin>();
                // The name screen's skin holds just the ButtonBig style.
                scene.guiSkin.customStyles = new[] { new GUIStyle { name = "ButtonBig" } };
            });
            Host.RegisterLevel("UI - Matchup", () =>
            {
                Camera();
                // Builds Match with Matchup Status, and for each player Match/PlayerN/Matchup
                // Profile View holding "PlayerN Name" and "PlayerN Vehicle".
                var match = new GameObject("Match").transform;
                MatchupChild(match, "Matchup Status").AddComponent<GUIText2>();
                foreach (var player in new[] { "Player1", "Player2" })
                {
                    var view = MatchupChild(MatchupChild(match, player).transform, "Matchup Profile View");
                    MatchupChild(view.transform, player + " Name").AddComponent<GUIText2>();
                    MatchupChild(view.transform, player + " Vehicle").AddComponent<GUITexture2>();
                    // The profile view component is added only after its name and vehicle children
                    // exist under it.
                    view.AddComponent<MITETORMatchupProfileView>();
                }
                new GameObject("Next Button").AddComponent<MeshRenderer>();
                new GameObject("Matchup Scene").AddComponent<NOSUIMatchupScene>();
            });
            // The race's results holder: made over the network by the server in a matchup, so both sides hold it.
            Host.Build(() =>
            {
                var container = new GameObject("Race Result Container");
                container.AddComponent<MITETORRaceResultContainer>();
                // The template is registered under the object's own name, "Race Result Container".
                Host.RegisterTemplate(container.name, container);
            });
        }

        /// <summary>
        /// Returns the GameObject, so callers can nest further children or add components.
        /// </summary>
        static GameObject MatchupChild(Transform parent, string name)
        {
            var child = new GameObject(name);
            child.transform.parent = parent;
            return child;
        }
    }
}
