// The host's part: prints what is on screen, and finds where an object is on it.
using System.Globalization;
using System.Linq;
using System.Text;
using Impossible;
using Impossible.Graphics;
using Impossible.Simulation.Vehicles;
using Impossible.UI;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Describes the current frame as text, one line a thing, and turns a name or "X Y" into a
    /// screen point.
    /// </summary>
    public static class Screen
    {
        /// <summary>
        /// Sections come out in a fixed order: level, GUI controls, labels, text meshes,
        /// billboards, start lights, cars, playing sounds, carousels, and last the tappable
        /// objects.
        /// </summary>
        public static string Show()
        {
            var text = new StringBuilder();
            text.AppendLine("== level: " + Host.LevelName);
            foreach (var control in Host.GuiControls)
            {
                // A control shows its Text, or its Label when the Text is empty, then " = value"
                // when it has one and " (disabled)" when off.
                text.AppendLine("  gui " + control.Kind + " \"" + (string.IsNullOrEmpty(control.Text) ? control.Label : control.Text) + "\"" +
                    (control.Value != null ? " = " + control.Value : "") + (control.Enabled ? "" : " (disabled)"));
            }
            foreach (GUIText2 label in Object.FindObjectsOfType(typeof(GUIText2)))
            {
                if (label.enabled && !string.IsNullOrEmpty(label.text)) text.AppendLine("  text " + label.name + ": " + label.text);
            }
            foreach (TextMesh mesh in Object.FindObjectsOfType(typeof(TextMesh)))
            {
                // Meshes inside a carousel are left to the carousel line; a mesh with no renderer
                // counts as shown, one whose renderer is disabled, like the lock icon, does not.
                if (!string.IsNullOrEmpty(mesh.text) && !InCarousel(mesh.transform) && (mesh.renderer == null || mesh.renderer.enabled)) text.AppendLine("  text " + mesh.name + ": " + mesh.text);
            }
            foreach (GraphicBillboard billboard in Object.FindObjectsOfType(typeof(GraphicBillboard)))
            {
                // A billboard is known by its texture's name; its alpha prints with two decimals,
                // so 0.5 shows as "0.50".
                if (!InCarousel(billboard.transform)) text.AppendLine("  billboard " + billboard.renderer.sharedMaterial.mainTexture.name + " alpha " + billboard.Alpha.ToString("0.00", CultureInfo.InvariantCulture));
            }
            foreach (MITETORDriftTrack track in Object.FindObjectsOfType(typeof(MITETORDriftTrack)))
            {
                // A light with no material or texture is left out.
                foreach (var light in track.startLights)
                    if (light.sharedMaterial != null && light.sharedMaterial.mainTexture != null) text.AppendLine("  light " + light.name + ": " + light.sharedMaterial.mainTexture.name);
            }
            foreach (Vehicle car in Object.FindObjectsOfType(typeof(Vehicle)))
            {
                // The paint is the material name of the first renderer tagged "Vehicle Body", or
                // "none".
                var body = car.GetComponentsInChildren<Renderer>().FirstOrDefault(r => r.CompareTag("Vehicle Body"));
                var driver = car.GetComponent<Controller>();
                // Only x and z of the position are printed, one decimal each; speed is the body's
                // velocity converted from metres a second and rounded to a whole mph.
                text.AppendLine("  car " + car.name + (driver != null ? " (" + driver.GetType().Name + ")" : "") +
                    " paint " + (body != null && body.sharedMaterial != null ? body.sharedMaterial.name : "none") +
                    " at " + car.transform.position.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + car.transform.position.z.ToString("0.0", CultureInfo.InvariantCulture) +
                    " speed " + Maths.MPSToMPH(car.rigidbody.velocity.magnitude).ToString("0", CultureInfo.InvariantCulture) + " mph gear " + car.drivetrain.Gear);
            }
            foreach (AudioSource source in Object.FindObjectsOfType(typeof(AudioSource)))
            {
                // Volume prints with up to three decimals and no trailing zeros: 0.5 shows as
                // "0.5".
                if (source.isPlaying) text.AppendLine("  sound " + source.name + " volume " + source.volume.ToString("0.###", CultureInfo.InvariantCulture));
            }
            foreach (Carousel carousel in Object.FindObjectsOfType(typeof(Carousel)))
            {
                // Items are the carousel's direct children in transform order.
                var items = carousel.transform.Cast<Transform>().Select(t => ItemLabel(t)).ToArray();
                text.AppendLine("  carousel " + carousel.name + " [" + string.Join(", ", items) + "] at " + carousel.NearestItemIndex);
            }
            // An enabled collider counts as tappable when its object has a Control or a behaviour
            // with an OnMouseDown method.
            var tappable = Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>()
                .Where(c => c.enabled && (c.GetComponent<Control>() != null || Messages(c.gameObject)))
                .Select(c => c.name);
            text.AppendLine("  tappable: " + string.Join(", ", tappable));
            return text.ToString();
        }

        static bool InCarousel(Transform t)
        {
            // True when t itself or any parent above it has a Carousel.
            for (; t != null; t = t.parent) if (t.GetComponent<Carousel>() != null) return true;
            return false;
        }

        static string ItemLabel(Transform item)
        {
            var mesh = item.GetComponentInChildren<TextMesh>();
            var billboard = item.GetComponentInChildren<GraphicBillboard>();
            // Prefers the first text mesh's text, then the billboard's texture name, then the
            // item's own name.
            return mesh != null ? mesh.text : billboard != null ? billboard.renderer.sharedMaterial.mainTexture.name : item.name;
        }

        static bool Messages(GameObject target)
        {
            return target.GetComponents<MonoBehaviour>().Any(b => b.GetType().GetMethod("OnMouseDown",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null);
        }

        /// <summary>The screen point of "X Y", or of the named object as its camera sees it.</summary>
        public static bool Locate(string target, out Vector2 point)
        {
            var xy = target.Split(' ');
            float x, y;
            // Two numbers such as "120 45.5" are taken as the point itself, with no object lookup.
            if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
                float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                point = new Vector2(x, y);
                return true;
            }
            point = Vector2.zero;
            var found = GameObject.Find(target);
            if (found == null) return false;
            // The collider's bounds centre is used when there is one, else the object's position.
            var centre = found.collider != null ? found.collider.bounds.center : found.transform.position;
            foreach (Camera camera in Object.FindObjectsOfType(typeof(Camera)))
            {
                // A camera that does not render the object's layer is skipped; the first one that
                // sees the point in front of it (z > 0) and inside its pixel rectangle gives the
                // answer.
                if ((camera.cullingMask & (1 << found.layer)) == 0) continue;
                var seen = camera.WorldToScreenPoint(centre);
                if (seen.z > 0 && camera.pixelRect.Contains(new Vector2(seen.x, seen.y)))
                {
                    point = new Vector2(seen.x, seen.y);
                    return true;
                }
            }
            // No camera sees it: false, with point left at zero.
            return false;
        }
    }
}
