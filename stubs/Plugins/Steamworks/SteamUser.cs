// Stand-in for Steamworks.NET's SteamUser (the Steam client is absent): the local user is the OS
// user, with an individual Steam ID made from the OS user name.
using System;

namespace Steamworks
{
    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            // Individual accounts are 76561197960265728 plus a 32-bit account number; here the
            // account number is an FNV-1a hash of the OS user name, the same on every run.
            uint account = 2166136261;
            foreach (char c in Environment.UserName)
            {
                account = (account ^ c) * 16777619;
            }
            return new CSteamID(76561197960265728UL + account);
        }
    }
}
