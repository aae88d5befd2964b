// Stand-in for Unity's UnityEngine.GUI (immediate-mode buttons), using the host's mouse state.
namespace UnityEngine
{
    /// <summary>
    /// Immediate-mode GUI controls.
    /// </summary>
    public static class GUI
    {
        /// <summary>
        /// True when the mouse button went down this frame inside position (GUI space: origin
        /// top left, y down).
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            Vector3 mouse = Input.mousePosition;
            return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(mouse.x, Camera.ScreenHeight - mouse.y));
        }
    }
}
