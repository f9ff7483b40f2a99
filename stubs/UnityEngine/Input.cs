// Stand-in for UnityEngine.Input: mouse and keys as the host sets them, one frame at a time.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<int> buttonsPressed = new HashSet<int>();
        private static readonly HashSet<int> buttonsDown = new HashSet<int>();
        private static readonly HashSet<int> buttonsReleased = new HashSet<int>();
        private static readonly HashSet<int> buttonsUp = new HashSet<int>();
        private static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>
        /// Screen pixels, origin bottom left; the host moves the mouse by setting it.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// Presses p_button: GetMouseButtonDown and GetMouseButton are true in the next frame,
        /// GetMouseButtonUp in the frame after.
        /// </summary>
        public static void PressMouseButton(int p_button)
        {
            buttonsPressed.Add(p_button);
        }

        /// <summary>
        /// Presses p_key: GetKeyDown and GetKey are true in the next frame.
        /// </summary>
        public static void PressKey(KeyCode p_key)
        {
            keysPressed.Add(p_key);
        }

        public static bool GetMouseButtonDown(int p_button)
        {
            return buttonsDown.Contains(p_button);
        }

        public static bool GetMouseButton(int p_button)
        {
            return buttonsDown.Contains(p_button);
        }

        public static bool GetMouseButtonUp(int p_button)
        {
            return buttonsUp.Contains(p_button);
        }

        public static bool GetKeyDown(KeyCode p_key)
        {
            return keysDown.Contains(p_key);
        }

        public static bool GetKey(KeyCode p_key)
        {
            return keysDown.Contains(p_key);
        }

        /// <summary>
        /// No touch screen here.
        /// </summary>
        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch GetTouch(int p_index)
        {
            throw new System.ArgumentException("Index out of bounds.");
        }

        internal static void BeginFrame()
        {
            buttonsDown.UnionWith(buttonsPressed);
            buttonsPressed.Clear();
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();
            buttonsUp.UnionWith(buttonsReleased);
            buttonsReleased.Clear();
        }

        internal static void EndFrame()
        {
            buttonsReleased.UnionWith(buttonsDown);
            buttonsDown.Clear();
            buttonsUp.Clear();
            keysDown.Clear();
        }
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    /// <summary>
    /// The keys a host may press (Unity's codes).
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }
}
