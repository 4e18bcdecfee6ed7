// The host's part: the main menu and the simple screens it opens.
using UnityEngine;

namespace Player
{
    public static partial class Levels
    {
        static partial void RegisterMenus()
        {
            Host.RegisterLevel("UI", () =>
            {
                Carousel(Camera(0f), "Race", "Options", "Records", "Help", "Coming Soon");
                new GameObject("Menu Scene").AddComponent<NOSUIMenuScene>();
            });
        }
    }
}
