// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin) and Screen. Nothing
// is rendered: each OnGUI pass records what it drew (GUI.Drawn), and GUI.Press presses the button
// with a label in the next pass, as the Player's `screen` and `gui LABEL` commands do.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Records draw calls into a list, and GUI.Drawn only shows that list once EndPass swaps it in.
    /// A label set by Press is held until BeginPass, which makes it current for that one pass; the
    /// first matching Pressed call then clears it.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are writable fields, and SetResolution changes them at once, unlike Unity, where
        /// width and height are read-only and a resolution change takes effect only after the
        /// current frame.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 96f;
        public static bool fullScreen;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait;
        public static bool autorotateToLandscapeLeft = true;
        public static bool autorotateToLandscapeRight = true;

        /// <summary>
        /// The refresh rate is fixed at 60 here, unlike Unity, which reports the display's real
        /// rate.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
        public bool stretchWidth;
        public TextAnchor alignment;
        public float fixedWidth;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            stretchWidth = other.stretchWidth;
            alignment = other.alignment;
            fixedWidth = other.fixedWidth;
        }
    }

    public sealed class GUISkin
    {
        public GUIStyle button = new GUIStyle();
        public GUIStyle label = new GUIStyle();
        public GUIStyle verticalScrollbar = new GUIStyle();
        public GUIStyle verticalScrollbarThumb = new GUIStyle();
    }

    /// <summary>A size for the layout; nothing is laid out here, so it holds nothing.</summary>
    public sealed class GUILayoutOption { }

    public static class GUI
    {
        private static List<string> drawing = new List<string>();
        private static List<string> drawn = new List<string>();
        private static string pressNext;
        private static string pressNow;

        public static GUISkin skin = new GUISkin();

        /// <summary>What the last OnGUI pass drew, one line an element ("button Close", "label FPS: 30").</summary>
        public static IReadOnlyList<string> Drawn { get { return drawn; } }

        /// <summary>Presses the first button, toggle or grid cell with this label in the next pass.</summary>
        public static void Press(string label) { pressNext = label; }

        internal static void BeginPass()
        {
            drawing = new List<string>();
            pressNow = pressNext;
            pressNext = null;
        }

        internal static void EndPass()
        {
            drawn = drawing;
            pressNow = null;
        }

        internal static void Draw(string line) { drawing.Add(line); }

        internal static bool Pressed(string kind, string label)
        {
            Draw(kind + " " + label);
            if (pressNow == null || pressNow != label) {
                return false;
            }
            pressNow = null;
            return true;
        }

        public static bool Button(Rect position, string text) { return Pressed("button", text); }

        public static void Label(Rect position, string text) { Draw("label " + text); }
    }

    public static class GUILayout
    {
        private static readonly GUILayoutOption option = new GUILayoutOption();

        /// <summary>
        /// Every sizing option returns the same shared object and ignores its argument, so layout
        /// sizes have no effect.
        /// </summary>
        public static GUILayoutOption Width(float width) { return option; }

        public static GUILayoutOption MinWidth(float minWidth) { return option; }

        public static GUILayoutOption Height(float height) { return option; }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed("button", text); }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed("button", text); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Draw("label " + text); }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Draw("label " + text); }

        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Pressed(value ? "toggle [x]" : "toggle [ ]", text) ? !value : value;
        }

        /// <summary>
        /// Returns the text unchanged, unlike Unity, which returns the edited text, so typing can
        /// never be simulated.
        /// </summary>
        public static string TextField(string text, params GUILayoutOption[] options)
        {
            GUI.Draw("field " + text);
            return text;
        }

        /// <summary>Returns the index of the pressed cell, else the selected one.</summary>
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            var result = selected;
            for (var i = 0; i < texts.Length; i++) {
                if (GUI.Pressed(i == selected ? "cell [x]" : "cell [ ]", texts[i])) {
                    result = i;
                }
            }
            return result;
        }

        public static float HorizontalScrollbar(float value, float size, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            GUI.Draw("scrollbar " + value);
            return value;
        }

        public static void Space(float pixels) { }

        public static void FlexibleSpace() { }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }

        public static void EndHorizontal() { }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) { return scrollPosition; }

        public static void EndScrollView() { }

        public static void BeginArea(Rect screenRect) { }

        public static void EndArea() { }
    }
}
