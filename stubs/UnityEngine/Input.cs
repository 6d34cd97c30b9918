// Stand-in for the engine's input: the host sets the state of the current frame (keys, buttons,
// axes, mouse, touches) through HostInput; the scripts read it through Input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Hosting;

namespace UnityEngine
{
    /// <summary>
    /// Input reads what HostInput holds for the current frame: pressed names in lower case in its
    /// down, up and held sets, named axes, the mouse position and the touch list, with EndFrame
    /// clearing the one-frame part.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, RightShift = 303, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        public static int touchCount { get { return HostInput.touches.Count; } }
        public static Touch[] touches { get { return HostInput.touches.ToArray(); } }
        public static Touch GetTouch(int index) { return HostInput.touches[index]; }
        public static Vector3 mousePosition { get { return HostInput.mousePosition; } }

        public static bool GetMouseButtonDown(int button) { return HostInput.down.Contains("mouse" + button); }
        public static bool GetMouseButtonUp(int button) { return HostInput.up.Contains("mouse" + button); }
        /// <summary>
        /// Any name the host pressed reads as down here, while Unity accepts only buttons defined
        /// in its input settings.
        /// </summary>
        public static bool GetButtonDown(string button) { return HostInput.down.Contains(button.ToLowerInvariant()); }
        /// <summary>
        /// An axis not set this frame gives 0, while Unity reports an undefined axis as an error.
        /// </summary>
        public static float GetAxis(string axis) { return HostInput.Axis(axis); }
    }
}

namespace UnityEngine.Hosting
{
    /// <summary>The host's side of input: what is pressed, touched and moved in the current frame.</summary>
    public static class HostInput
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly HashSet<string> down = new HashSet<string>();
        internal static readonly HashSet<string> up = new HashSet<string>();
        internal static readonly HashSet<string> held = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 mousePosition;
        public static bool Online = true;
        public static bool QuitRequested;
        public static event Action<bool> OnlineChanged;

        internal static void Reset()
        {
            touches.Clear(); down.Clear(); up.Clear(); held.Clear(); axes.Clear();
            mousePosition = Vector3.zero; Online = true; QuitRequested = false; OnlineChanged = null;
        }

        public static void SetOnline(bool online)
        {
            if (Online == online) return;
            Online = online;
            OnlineChanged?.Invoke(online);
        }

        internal static string KeyName(KeyCode key)
        {
            switch (key)
            {
                case KeyCode.Mouse0: return "mouse0";
                case KeyCode.Mouse1: return "mouse1";
                case KeyCode.Escape: return "escape";
                case KeyCode.Space: return "space";
                case KeyCode.Return: return "return";
                case KeyCode.UpArrow: return "up";
                case KeyCode.DownArrow: return "down";
                case KeyCode.LeftArrow: return "left";
                case KeyCode.RightArrow: return "right";
                default: return key.ToString().ToLowerInvariant();
            }
        }

        internal static float Axis(string name) { return axes.TryGetValue(name, out var v) ? v : 0f; }

        /// <summary>A key or button (case-insensitive name) is down for this frame.</summary>
        public static void PressKey(string name) { name = name.ToLowerInvariant(); down.Add(name); held.Add(name); pressedThisFrame.Add(name); }
        static readonly HashSet<string> pressedThisFrame = new HashSet<string>();

        public static void SetAxis(string name, float value) { axes[name] = value; }

        public static void SetMouse(Vector2 position) { mousePosition = new Vector3(position.x, position.y, 0); }
        public static void MouseDown(Vector2 position) { SetMouse(position); down.Add("mouse0"); held.Add("mouse0"); }
        public static void MouseUp(Vector2 position) { SetMouse(position); up.Add("mouse0"); held.Remove("mouse0"); }

        /// <summary>The touches of this frame; deltas are computed from the previous frame's touches.</summary>
        public static void SetTouches(params Touch[] frame)
        {
            touches.Clear();
            touches.AddRange(frame);
        }

        /// <summary>Clears the one-frame state; keys pressed by `key` are released.</summary>
        internal static void EndFrame()
        {
            down.Clear(); up.Clear(); axes.Clear();
            foreach (var k in pressedThisFrame) { held.Remove(k); up.Add(k); }
            pressedThisFrame.Clear();
            touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touches.Count; i++) { var t = touches[i]; t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; touches[i] = t; }
        }
    }
}
