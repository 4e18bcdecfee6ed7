// Plain stand-in for the engine (UnityEngine): GUISkin, GUIStyle and GUIContent, kept values only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class GUIStyle
    {
        public string name = string.Empty;

        public GUIStyle()
        {
        }
    }

    [Serializable]
    public class GUIContent
    {
        public static GUIContent none = new GUIContent(string.Empty);

        public string text = string.Empty;

        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle button = new GUIStyle { name = "button" };
        public GUIStyle toggle = new GUIStyle { name = "toggle" };
        public GUIStyle textField = new GUIStyle { name = "textfield" };
        public GUIStyle window = new GUIStyle { name = "window" };
        public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
        public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
        public GUIStyle verticalSlider = new GUIStyle { name = "verticalslider" };
        public GUIStyle verticalSliderThumb = new GUIStyle { name = "verticalsliderthumb" };
        public GUIStyle[] customStyles = new GUIStyle[0];

        // Styles asked for by a name the skin does not hold, made once and kept.
        List<GUIStyle> madeStyles = new List<GUIStyle>();

        // Finds the style by name, ignoring case (the built-in ones, then customStyles); a name the
        // skin does not hold gets a new style of that name, kept so it is the same one next time.
        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle[] builtIn = { box, label, button, toggle, textField, window, horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb };
            foreach (GUIStyle s in builtIn) {
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
                    return s;
            }
            if (customStyles != null) {
                foreach (GUIStyle s in customStyles) {
                    if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
                        return s;
                }
            }
            foreach (GUIStyle s in madeStyles) {
                if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
                    return s;
            }
            GUIStyle made = new GUIStyle { name = styleName };
            madeStyles.Add(made);
            return made;
        }
    }
}
