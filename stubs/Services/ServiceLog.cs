// Shared helper of the service stand-ins (not a stand-in itself): each service records the calls it
// was asked to make in its own public list and prints them, so a run can show what the game asked for.
using System;
using System.Collections.Generic;

namespace Services
{
    internal static class ServiceLog
    {
        /// <summary>Adds the call to the service's list and prints "[service] call".</summary>
        internal static void Record(List<string> calls, string service, string call)
        {
            calls.Add(call);
            Console.WriteLine("[" + service + "] " + call);
        }
    }
}
