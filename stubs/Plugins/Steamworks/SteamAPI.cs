// Stand-in for Steamworks.NET's SteamAPI (the Steam client is absent): RunCallbacks delivers the
// callbacks that the in-process stand-ins posted since the last call.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        internal static Queue<Action> pending = new Queue<Action>();

        public static void RunCallbacks()
        {
            while (pending.Count > 0)
            {
                pending.Dequeue()();
            }
        }
    }
}
