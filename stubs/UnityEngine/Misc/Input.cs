// Stand-in for UnityEngine.Input (engine stand-in): the mouse, fed by the host with SetMouse.
namespace UnityEngine
{
    /// <summary>
    /// Mouse state. The host calls SetMouse before a frame; GetMouseButtonDown/Up report the
    /// change made by the last SetMouse call until the next one.
    /// </summary>
    public class Input
    {
        private static bool held;
        private static bool pressed;
        private static bool released;

        /// <summary>Pointer position in pixels, origin bottom-left.</summary>
        public static Vector3 mousePosition { get; private set; }

        /// <summary>Host input: moves the pointer and sets whether the left button is down.</summary>
        public static void SetMouse(Vector3 position, bool down)
        {
            mousePosition = position;
            pressed = down && !held;
            released = !down && held;
            held = down;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && pressed;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && released;
        }
    }
}
