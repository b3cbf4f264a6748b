// Stand-in for UnityEngine.Screen (engine stand-in): the display's size and sleep setting.
namespace UnityEngine
{
    /// <summary>A fixed 1280x720 screen.</summary>
    public sealed class Screen
    {
        public static int width { get { return 1280; } }

        public static int height { get { return 720; } }

        /// <summary>-1 means never sleep.</summary>
        public static int sleepTimeout { get; set; } = -2;
    }
}
