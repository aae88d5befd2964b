// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode: input state that the
// host's commands set (mouse button, mouse position, touches, keys), read by the game.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stage of a touch.
    /// </summary>
    public enum TouchPhase
    {
        /// <summary>The finger moved.</summary>
        Moved,
        /// <summary>The finger is down and still.</summary>
        Stationary
    }

    /// <summary>
    /// One finger on the screen.
    /// </summary>
    public struct Touch
    {
        /// <summary>Screen position in pixels (origin bottom left).</summary>
        public Vector2 position { get; set; }
        /// <summary>Movement since the last frame in pixels.</summary>
        public Vector2 deltaPosition { get; set; }
        /// <summary>Stage of the touch.</summary>
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Keyboard keys (the values are the keys' character codes).
    /// </summary>
    public enum KeyCode
    {
        A = 97, B
    }

    /// <summary>
    /// What the player pressed and touched this frame.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<int> mouseDown = new HashSet<int>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly List<Touch> touches = new List<Touch>();

        /// <summary>
        /// Mouse position in screen pixels (origin bottom left).
        /// </summary>
        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Number of touches on the screen.
        /// </summary>
        public static int touchCount => touches.Count;

        /// <summary>
        /// Touch number index.
        /// </summary>
        public static Touch GetTouch(int index) => touches[index];

        /// <summary>
        /// True in the frame the mouse button went down.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button);

        /// <summary>
        /// True in the frame the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>
        /// Host: mouse button goes down at position for this frame.
        /// </summary>
        public static void SetMouseButtonDown(int button, Vector3 position)
        {
            mouseDown.Add(button);
            mousePosition = position;
        }

        /// <summary>
        /// Host: key goes down for this frame.
        /// </summary>
        public static void SetKeyDown(KeyCode key)
        {
            keysDown.Add(key);
        }

        /// <summary>
        /// Host: t becomes the one touch on the screen (the host drives one finger).
        /// </summary>
        public static void SetTouch(Touch t)
        {
            touches.Clear();
            touches.Add(t);
        }

        /// <summary>
        /// Host: lifts every touch.
        /// </summary>
        public static void ClearTouches()
        {
            touches.Clear();
        }

        /// <summary>
        /// Host: ends the frame; button and key presses last one frame.
        /// </summary>
        public static void EndFrame()
        {
            mouseDown.Clear();
            keysDown.Clear();
        }

        /// <summary>
        /// Host: forgets all input.
        /// </summary>
        public static void ResetState()
        {
            EndFrame();
            touches.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
