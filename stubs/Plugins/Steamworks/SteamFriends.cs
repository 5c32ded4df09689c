// Stand-in for Steamworks.NET's SteamFriends (the Steam client is absent): persona names are the OS
// user name for the local user; any other user is one Steam does not know.
using System;

namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            return Environment.UserName;
        }

        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            return steamIDFriend == SteamUser.GetSteamID() ? GetPersonaName() : "[unknown]";
        }
    }
}
