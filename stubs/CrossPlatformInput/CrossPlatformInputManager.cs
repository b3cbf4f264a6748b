// Stand-in for UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager (Unity Standard Assets):
// named virtual axes and buttons; the host's input reaches them through SetAxis, SetButtonDown and SetButtonUp.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>Virtual axes and buttons by name, set by the host and read by the game.</summary>
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();
        static readonly HashSet<string> heldButtons = new HashSet<string>();

        /// <summary>The axis registered under the name, registered on first use so it stays live.</summary>
        public static VirtualAxis VirtualAxisReference(string name)
        {
            VirtualAxis axis;
            if (!axes.TryGetValue(name, out axis))
            {
                axis = new VirtualAxis();
                axes.Add(name, axis);
            }
            return axis;
        }

        /// <summary>True while the named button is held.</summary>
        public static bool GetButton(string name)
        {
            return heldButtons.Contains(name);
        }

        /// <summary>Host input: sets the named axis value.</summary>
        public static void SetAxis(string name, float value)
        {
            VirtualAxisReference(name).value = value;
        }

        /// <summary>Host input: the named button is pressed and held.</summary>
        public static void SetButtonDown(string name)
        {
            heldButtons.Add(name);
        }

        /// <summary>Host input: the named button is released.</summary>
        public static void SetButtonUp(string name)
        {
            heldButtons.Remove(name);
        }

        /// <summary>A named axis whose value the host sets.</summary>
        public class VirtualAxis
        {
            internal float value;

            /// <summary>The current value of the axis.</summary>
            public float GetValue
            {
                get { return value; }
            }
        }
    }
}
