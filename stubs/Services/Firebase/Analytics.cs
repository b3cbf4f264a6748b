// Stand-in for SA.AndroidNative.Firebase.Analytics (Firebase event log of the Android Native plugin):
// each logged event is kept with a copy of its data and printed. The game writes the full name, as its
// own class Assets._Scripts.Analytics has the same simple name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SA.AndroidNative.Firebase
{
    public static class Analytics
    {
        /// <summary>Every logged event in order: name and data.</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events =
            new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static void LogEvent(string name, Dictionary<string, object> data)
        {
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(name, new Dictionary<string, object>(data)));
            Console.WriteLine("[Firebase] " + name + " {" + string.Join(", ", data.Select(p => p.Key + ": " + p.Value)) + "}");
        }
    }
}
