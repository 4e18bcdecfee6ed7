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
        }
    }
}
