// Stand-in for Unity's Input, Touch, KeyCode and GUI (not Unity). The host feeds one pointer (Press/Move/Release, one
// event per frame, in order) and key presses; GUI.Button answers true in the frame after Engine.Click(its text).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319, Mouse0 = 323
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public float deltaTime { get; internal set; }
        public int tapCount { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        enum Kind { Press, Move, Release }
        static readonly Queue<KeyValuePair<Kind, Vector2>> events = new Queue<KeyValuePair<Kind, Vector2>>();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static Vector2 pos, delta;
        static bool held, down, up;
        static TouchPhase phase;

        public static void Press(Vector2 screenPos) { events.Enqueue(new KeyValuePair<Kind, Vector2>(Kind.Press, screenPos)); }
        public static void Move(Vector2 screenPos) { events.Enqueue(new KeyValuePair<Kind, Vector2>(Kind.Move, screenPos)); }
        public static void Release() { events.Enqueue(new KeyValuePair<Kind, Vector2>(Kind.Release, pos)); }
        public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

        internal static void Reset()
        {
            events.Clear(); pendingKeys.Clear(); keysDown.Clear();
            pos = delta = Vector2.zero; held = down = up = false;
        }

        internal static void BeginFrame()
        {
            keysDown.Clear(); keysDown.UnionWith(pendingKeys); pendingKeys.Clear();
            if (up) held = false;
            down = up = false; delta = Vector2.zero; phase = TouchPhase.Stationary;
            if (events.Count == 0) return;
            var e = events.Dequeue();
            if (e.Key == Kind.Press) { pos = e.Value; held = down = true; phase = TouchPhase.Began; }
            else if (e.Key == Kind.Move) { delta = e.Value - pos; pos = e.Value; phase = TouchPhase.Moved; }
            else if (held) { up = true; phase = TouchPhase.Ended; }
        }

        public static Vector3 mousePosition { get { return new Vector3(pos.x, pos.y, 0f); } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetMouseButton(int button) { return button == 0 && held && !up; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static int touchCount { get { return held ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !held) throw new ArgumentException("Index out of bounds.");
            return new Touch { fingerId = 0, position = pos, deltaPosition = delta, deltaTime = Time.deltaTime, tapCount = 1, phase = phase };
        }
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text) { return Engine.GuiClicked(text); }
    }
}
