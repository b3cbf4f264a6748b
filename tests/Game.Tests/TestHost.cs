using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Assets._Scripts;
using Assets._Scripts.All;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts a scene as the example host does, on a fresh save in its own temp folder, with the
    /// analytics requests sent to a closed port on this machine.
    /// </summary>
    public static class TestHost
    {
        /// <summary>HTTP_PROXY for the analytics requests of a test that starts no server.</summary>
        public static readonly string ClosedProxy = "http://127.0.0.1:" + FreePort();

        /// <summary>A port on this machine that nothing listens on.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static void Start(string scene = "Menu")
        {
            var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
            Environment.SetEnvironmentVariable("HTTP_PROXY", ClosedProxy);
            PlayerLoop.Reset();
            Time.timeScale = 1;
            var fresh = new Save();
            foreach (var f in typeof(Save).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                f.SetValue(Save.Instance, f.GetValue(fresh));
            }
            CrossSerings.ChosenLevel = null;
            CrossSerings.IsWin = false;
            Scenes.Register();
            PlayerLoop.LoadScene(scene);
        }

        /// <summary>Runs one typed host command, e.g. Run("click", "GaragePanel", "Swhith", "1").</summary>
        public static void Run(params string[] words)
        {
            Program.Run(words);
        }

        public static string SaveFile()
        {
            return File.ReadAllText(Path.Combine(Application.persistentDataPath, "SaveData"));
        }
    }
}
