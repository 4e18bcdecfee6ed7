// The host's part: the promo screen and the promo unlock screen.
using UnityEngine;

namespace Player
{
    public static partial class Levels
    {
        static partial void RegisterPromo()
        {
            Host.RegisterLevel("UI - Promo", () =>
            {
                Carousel(Camera(0f), "Enter Promo Code", "Play Free");
                new GameObject("Promo Scene").AddComponent<NOSUIPromoScene>();
            });
            // The code field, the Unlock button and the message, drawn by the scene through the scaler's matrix.
            Host.RegisterLevel("UI - Promo Unlock", () =>
            {
                Camera(0f).gameObject.AddComponent<MITETORScreenScaler>();
                var scene = new GameObject("Promo Unlock Scene").AddComponent<NOSUIPromoUnlockScene>();
                scene.guiSkin = Host.CreateAsset<GUISkin>(skin => skin.customStyles = new[] { new GUIStyle { name = "ButtonBig" } });
            });
        }
    }
}
