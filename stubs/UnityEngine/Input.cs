// Stand-in for Unity's Input: no mouse is attached; the touches on the screen and the key let go
// this frame are those the player stand-in puts in Touches and KeyReleased (none unless it does).
using System;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, E = 101, H = 104, I = 105, K = 107, L = 108, N = 110, O = 111, P = 112, U = 117, W = 119 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
        public float pressure;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static Touch[] Touches = new Touch[0];

        public static int touchCount { get { return Touches.Length; } }

        public static bool GetMouseButton(int button) { return false; }

        public static bool GetMouseButtonDown(int button) { return false; }

        public static bool GetMouseButtonUp(int button) { return false; }

        public static KeyCode? KeyReleased;

        public static bool GetKeyUp(KeyCode key) { return KeyReleased == key; }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= Touches.Length) { throw new ArgumentException("Index out of bounds."); }
            return Touches[index];
        }
    }
}
