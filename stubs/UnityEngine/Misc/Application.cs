// Stand-in for UnityEngine.Application (engine stand-in): the app's data folder and version.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Where the app keeps its files, and its version.</summary>
    public class Application
    {
        /// <summary>
        /// The folder named by the PERSISTENT_DATA_PATH environment variable, else
        /// "PersistentData" in the current directory; created when missing. Read on every access.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string version { get { return "1.0"; } }
    }
}
