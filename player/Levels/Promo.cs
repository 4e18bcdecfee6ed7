// The host's part: the promo screen and the promo unlock screen.
using Impossible.UI;
using UnityEngine;

namespace Player
{
    public static partial class Levels
    {
        static partial void RegisterPromo()
        {
            Host.RegisterLevel("UI - Promo", () =>
            {
                Carousel(Camera(), "Enter Promo Code", "Play Free");
                new GameObject("Promo Scene").AddComponent<NOSUIPromoScene>();
            });
            // The code field, the Unlock button and the message, drawn by the scene through the scaler's matrix;
            // a back button at the top left loads the promo screen again, leaving the flow where it is.
            Host.RegisterLevel("UI - Promo Unlock", () =>
            {
                Camera().gameObject.AddComponent<MITETORScreenScaler>();
                var scene = new GameObject("Promo Unlock Scene").AddComponent<NOSUIPromoUnlockScene>();
                scene.guiSkin = Host.CreateAsset<GUISkin>(skin => skin.customStyles = new[] { new GUIStyle { name = "ButtonBig" } });
                Back(scene.gameObject, Host.CreateAsset<LoadLevelAction>(load => load.levelName = "UI - Promo"));
            });
        }
    }
}
