// Plain stand-in for the engine (UnityEngine): the immediate-mode GUI as a recorder of the controls each OnGUI pass draws.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    // One control drawn on an OnGUI pass. Kind is the GUI call's name ("Label", "Button", "Toggle",
    // "TextField", "PasswordField", "HorizontalSlider", "VerticalSlider", "Box", "Window",
    // "Toolbar" (one per item), "Texture"); Text is the control's own text (the texture's name for
    // "Texture"); Label is what the host names it by: its own text, or when that is empty the text
    // of the nearest non-empty Label drawn before it on the same pass. Value: a toggle's or toolbar
    // item's "True"/"False", a slider's number, a field's text (masked for a password). Rect is in
    // screen GUI pixels (origin top left): the enclosing groups, windows and scroll views added,
    // then GUI.matrix applied to its corners. Enabled is GUI.enabled when it was drawn; Name is
    // from GUI.SetNextControlName.
    public sealed record GuiControl(string Kind, string Text, string Label, string Value, Rect Rect, bool Enabled, string Name);

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        // What the host asked a person to do, handed to the first matching enabled control drawn on
        // the next pass; what no control took by the end of that pass is dropped.
        class GuiAction
        {
            public string Verb;
            public string Label;
            public object Payload;
        }

        internal static List<GuiControl> lastPass = new List<GuiControl>();
        static List<GuiControl> pass = new List<GuiControl>();
        static List<GuiAction> queued = new List<GuiAction>();
        static List<GuiAction> handedOut = new List<GuiAction>();
        static readonly List<Vector2> groups = new List<Vector2>();
        static string lastLabel = string.Empty;
        static string nextControlName;

        static GUISkin currentSkin;
        static GUISkin defaultSkin;

        public static GUISkin skin {
            get {
                if (currentSkin == null) {
                    if (defaultSkin == null)
                        defaultSkin = ScriptableObject.CreateInstance<GUISkin>();
                    currentSkin = defaultSkin;
                }
                return currentSkin;
            }
            set { currentSkin = value; }
        }

        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;
        public static bool enabled = true;

        #region Recorder

        internal static void BeginPass()
        {
            pass = new List<GuiControl>();
            handedOut = queued;
            queued = new List<GuiAction>();
            groups.Clear();
            lastLabel = string.Empty;
            nextControlName = null;
            currentSkin = null;
            matrix = Matrix4x4.identity;
            color = Color.white;
            backgroundColor = Color.white;
            enabled = true;
        }

        internal static void EndPass()
        {
            lastPass = pass;
            pass = new List<GuiControl>();
            handedOut = new List<GuiAction>();
        }

        internal static void ResetAll()
        {
            BeginPass();
            EndPass();
            lastPass = new List<GuiControl>();
            queued = new List<GuiAction>();
            defaultSkin = null;
        }

        internal static void Queue(string verb, string label, object payload)
        {
            queued.Add(new GuiAction { Verb = verb, Label = label, Payload = payload });
        }

        static bool Matches(GuiControl c, string label)
        {
            return label == null || c.Label == label || c.Name == label;
        }

        // The first enabled control of one of the kinds on the last pass that answers to label
        // (null: any).
        internal static GuiControl FindOnLastPass(string label, params string[] kinds)
        {
            foreach (GuiControl c in lastPass) {
                if (c.Enabled && System.Array.IndexOf(kinds, c.Kind) >= 0 && Matches(c, label))
                    return c;
            }
            return null;
        }

        static GuiControl Record(string kind, string text, string value, Rect position)
        {
            if (text == null)
                text = string.Empty;
            string label = text.Length > 0 ? text : lastLabel;
            float x = position.x, y = position.y;
            foreach (Vector2 g in groups) {
                x += g.x;
                y += g.y;
            }
            Vector3 a = matrix.MultiplyPoint3x4(new Vector3(x, y, 0f));
            Vector3 b = matrix.MultiplyPoint3x4(new Vector3(x + position.width, y + position.height, 0f));
            Rect onScreen = Rect.MinMaxRect(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Max(a.x, b.x), System.Math.Max(a.y, b.y));
            GuiControl c = new GuiControl(kind, text, label, value, onScreen, enabled, nextControlName);
            nextControlName = null;
            pass.Add(c);
            return c;
        }

        // The action for this control, if one was handed out to it; consumed. A slide may name the
        // slider's kind instead.
        static GuiAction Take(string verb, GuiControl c)
        {
            if (!c.Enabled)
                return null;
            foreach (GuiAction a in handedOut) {
                if (a.Verb == verb && (Matches(c, a.Label) || verb == "Slide" && c.Kind == a.Label)) {
                    handedOut.Remove(a);
                    return a;
                }
            }
            return null;
        }

        static string Number(float value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        #endregion

        #region Controls

        public static void Label(Rect position, string text)
        {
            Label(position, text, null);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Record("Label", text, null, position);
            if (!string.IsNullOrEmpty(text))
                lastLabel = text;
        }

        public static void Box(Rect position, string text)
        {
            Box(position, text, null);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            Record("Box", text, null, position);
        }

        public static void Box(Rect position, GUIContent content)
        {
            Box(position, content == null ? null : content.text, null);
        }

        public static bool Button(Rect position, string text)
        {
            return Button(position, text, null);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Take("Click", Record("Button", text, null, position)) != null;
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            return Toggle(position, value, text, null);
        }

        public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
        {
            GuiControl c = Record("Toggle", text, value.ToString(), position);
            return Take("Toggle", c) != null ? !value : value;
        }

        public static int Toolbar(Rect position, int selected, string[] texts)
        {
            int result = selected;
            float w = texts.Length > 0 ? position.width / texts.Length : position.width;
            for (int i = 0; i < texts.Length; i++) {
                GuiControl c = Record("Toolbar", texts[i], (i == selected).ToString(), new Rect(position.x + i * w, position.y, w, position.height));
                if (Take("Click", c) != null)
                    result = i;
            }
            return result;
        }

        public static string TextField(Rect position, string text)
        {
            return TextField(position, text, null);
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            GuiAction a = Take("Type", Record("TextField", string.Empty, text, position));
            return a != null ? (string)a.Payload : text;
        }

        public static string PasswordField(Rect position, string password, char maskChar)
        {
            return PasswordField(position, password, maskChar, null);
        }

        public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style)
        {
            string masked = new string(maskChar, password == null ? 0 : password.Length);
            GuiAction a = Take("Type", Record("PasswordField", string.Empty, masked, position));
            return a != null ? (string)a.Payload : password;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return Slider("HorizontalSlider", position, value, leftValue, rightValue);
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            return Slider("HorizontalSlider", position, value, leftValue, rightValue);
        }

        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue)
        {
            return Slider("VerticalSlider", position, value, topValue, bottomValue);
        }

        // The value stays between the two ends, whichever is larger.
        static float Slider(string kind, Rect position, float value, float start, float end)
        {
            float min = System.Math.Min(start, end), max = System.Math.Max(start, end);
            value = System.Math.Max(min, System.Math.Min(max, value));
            GuiAction a = Take("Slide", Record(kind, string.Empty, Number(value), position));
            if (a != null)
                value = System.Math.Max(min, System.Math.Min(max, (float)a.Payload));
            return value;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Record("Texture", image == null ? string.Empty : image.name, null, position);
        }

        #endregion

        #region Groups, windows, names

        public static void BeginGroup(Rect position)
        {
            groups.Add(new Vector2(position.x, position.y));
        }

        public static void EndGroup()
        {
            if (groups.Count > 0)
                groups.RemoveAt(groups.Count - 1);
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            groups.Add(new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y));
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            EndGroup();
        }

        // Records the window, then draws its contents at once, inside it.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            return Window(id, clientRect, func, text, null);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            Record("Window", text, null, clientRect);
            BeginGroup(clientRect);
            func(id);
            EndGroup();
            return clientRect;
        }

        public static void DragWindow()
        {
        }

        public static void SetNextControlName(string name)
        {
            nextControlName = name;
        }

        public static void FocusControl(string name)
        {
        }

        #endregion
    }
}
