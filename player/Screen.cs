// The host's part: prints what is on screen.
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Player
{
    public static class Screen
    {
        public static string Show()
        {
            var text = new StringBuilder();
            text.AppendLine("== level: " + Host.LevelName);
            foreach (var control in Host.GuiControls)
            {
                text.AppendLine("  gui " + control);
            }
            foreach (TextMesh mesh in Object.FindObjectsOfType(typeof(TextMesh)))
            {
                text.AppendLine("  text " + mesh.name + ": " + mesh.text);
            }
            return text.ToString();
        }
    }
}
