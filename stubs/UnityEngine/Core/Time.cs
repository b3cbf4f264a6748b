// Stand-in for UnityEngine.Time (engine stand-in): frame times kept by the player loop.
namespace UnityEngine
{
    /// <summary>Scaled and unscaled frame time. Scaled time stops while timeScale is 0.</summary>
    public class Time
    {
        internal static double scaledTime;
        internal static double unscaledTimeTotal;
        internal static int frame;

        /// <summary>Scaled seconds since the start.</summary>
        public static float time
        {
            get { return (float)scaledTime; }
        }

        /// <summary>Scaled length of the current frame (the fixed step inside FixedUpdate).</summary>
        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        /// <summary>Length of one physics step.</summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        /// <summary>Unscaled seconds since the start.</summary>
        internal static float unscaledTime
        {
            get { return (float)unscaledTimeTotal; }
        }

        internal static void Reset()
        {
            scaledTime = 0;
            unscaledTimeTotal = 0;
            frame = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
