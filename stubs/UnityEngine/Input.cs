// Stand-in for Unity's Input: no mouse, keyboard or touch screen is attached, so nothing is ever
// pressed and there are no touches.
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

        public static int touchCount { get { return 0; } }

        public static bool GetMouseButton(int button) { return false; }

        public static bool GetMouseButtonDown(int button) { return false; }

        public static bool GetMouseButtonUp(int button) { return false; }

        public static bool GetKeyUp(KeyCode key) { return false; }

        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
    }
}
