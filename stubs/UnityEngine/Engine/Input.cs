// Stand-in for Unity's Input, Touch, KeyCode and GUI (not Unity). The host feeds one pointer (Press/Move/Release, one
// event per frame, in order) and key presses; GUI.Button answers true in the frame after Engine.Click(its text).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
    }

    public static class Input
    {
        enum Kind { Press, Move, Release }
        static readonly Queue<KeyValuePair<Kind, Vector2>> events = new Queue<KeyValuePair<Kind, Vector2>>();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static Vector2 pos;
        static bool held, down, up;

        public static void Press(Vector2 screenPos) { events.Enqueue(new KeyValuePair<Kind, Vector2>(Kind.Press, screenPos)); }
        public static void Move(Vector2 screenPos) { events.Enqueue(new KeyValuePair<Kind, Vector2>(Kind.Move, screenPos)); }
        public static void Release() { events.Enqueue(new KeyValuePair<Kind, Vector2>(Kind.Release, pos)); }
        public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

        internal static void Reset()
        {
            events.Clear(); pendingKeys.Clear(); keysDown.Clear();
            pos = Vector2.zero; held = down = up = false;
        }

        internal static void BeginFrame()
        {
            keysDown.Clear(); keysDown.UnionWith(pendingKeys); pendingKeys.Clear();
            if (up) held = false;
            down = up = false;
            if (events.Count == 0) return;
            var e = events.Dequeue();
            if (e.Key == Kind.Press) { pos = e.Value; held = down = true; }
            else if (e.Key == Kind.Move) pos = e.Value;
            else if (held) up = true;
        }

        public static Vector3 mousePosition { get { return new Vector3(pos.x, pos.y, 0f); } }
        /// <summary>
        /// Any button but 0 gives false in this stub; Unity also reports the right (1) and middle
        /// (2) buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held && !up; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static int touchCount { get { return held ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !held) throw new ArgumentException("Index out of bounds.");
            return new Touch { position = pos };
        }
    }

    public static class GUI
    {
        /// <summary>
        /// The rectangle is ignored and a click matches by text alone; Unity instead tests the
        /// mouse against the rectangle.
        /// </summary>
        public static bool Button(Rect position, string text) { return Engine.GuiClicked(text); }
    }
}
