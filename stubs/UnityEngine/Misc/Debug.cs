// Stand-in for UnityEngine.Debug (engine stand-in): log lines go to standard output; debug lines are not drawn.
using System;

namespace UnityEngine
{
    /// <summary>Logging to standard output.</summary>
    public class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>Editor gizmo only; there is no scene view, so nothing is drawn.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }
}
