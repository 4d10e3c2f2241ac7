// Stand-in for Unity's Input and immediate-mode GUI (UnityEngine): axes, mouse buttons and GUI buttons/text fields
// set by the device (Input.SetAxis, SetMouseButtonDown/Up, GUI.QueueButton/QueueText).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] held = new bool[3];
        static readonly int[] downFrame = { -1, -1, -1 };

        public static void SetAxis(string name, float v) => axes[name] = v;
        public static void SetMouseButtonDown(int b, Vector3 pos) { mousePosition = pos; held[b] = true; downFrame[b] = Engine.FrameCount + 1; }
        public static void SetMouseButtonUp(int b) => held[b] = false;

        /// <summary>
        /// An axis name that was never set gives 0 here, whereas Unity throws an ArgumentException
        /// for an axis not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => held[button] || downFrame[button] == Engine.FrameCount;
        public static bool GetMouseButtonDown(int button) => downFrame[button] == Engine.FrameCount;
    }

    public static class GUI
    {
        static readonly List<string> buttons = new List<string>();
        static readonly Queue<string> texts = new Queue<string>();
        public static void QueueButton(string label) => buttons.Add(label);
        public static void QueueText(string text) => texts.Enqueue(text);

        /// <summary>
        /// The position is ignored. This returns true once for each queued click with this label,
        /// while Unity returns true when the drawn button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) => buttons.Remove(text);
        // after the frame's OnGUI: a click on a button that was not drawn hits nothing
        internal static void EndFrame()
        {
            foreach (string label in buttons) System.Console.Out.WriteLine("[gui] no button " + label);
            buttons.Clear();
        }
        public static string TextField(Rect position, string text, int maxLength)
        {
            if (texts.Count == 0) return text;
            string t = texts.Dequeue();
            return t.Length > maxLength ? t.Substring(0, maxLength) : t;
        }
    }
}
