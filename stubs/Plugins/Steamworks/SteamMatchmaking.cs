// Stand-in for Steamworks.NET's SteamMatchmaking lobbies (the Steam client is absent): lobbies live
// in this process; the one who creates a lobby is its owner and only member, and its data are kept
// here.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamMatchmaking
    {
        class Lobby
        {
            public CSteamID owner;
            public List<CSteamID> members = new List<CSteamID>();
            public Dictionary<string, string> data = new Dictionary<string, string>();
        }

        static Dictionary<CSteamID, Lobby> lobbies = new Dictionary<CSteamID, Lobby>();
        static ulong lobbyCount;

        /// <summary>
        /// In this stub the lobby lives only in this process, with its creator as the sole member,
        /// and eLobbyType and cMaxMembers are ignored. Steam keeps lobbies on its servers, lets
        /// other users join up to the member limit, and reports creation asynchronously.
        /// </summary>
        public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            // Lobby IDs are chat-type Steam IDs (universe 1, account type 8, lobby instance flag).
            lobbyCount++;
            CSteamID id = new CSteamID(0x0186000000000000UL + lobbyCount);
            Lobby lobby = new Lobby();
            lobby.owner = SteamUser.GetSteamID();
            lobby.members.Add(lobby.owner);
            lobbies[id] = lobby;
            LobbyCreated_t created;
            created.m_eResult = EResult.k_EResultOK;
            created.m_ulSteamIDLobby = id.m_SteamID;
            Callback<LobbyCreated_t>.Post(created);
            LobbyEnter_t entered;
            entered.m_ulSteamIDLobby = id.m_SteamID;
            Callback<LobbyEnter_t>.Post(entered);
            return new SteamAPICall_t(lobbyCount);
        }

        public static void LeaveLobby(CSteamID steamIDLobby)
        {
            Lobby lobby;
            if (lobbies.TryGetValue(steamIDLobby, out lobby))
            {
                lobby.members.Remove(SteamUser.GetSteamID());
                if (lobby.members.Count == 0)
                {
                    lobbies.Remove(steamIDLobby);
                }
            }
        }

        public static CSteamID GetLobbyOwner(CSteamID steamIDLobby)
        {
            Lobby lobby;
            return lobbies.TryGetValue(steamIDLobby, out lobby) ? lobby.owner : CSteamID.Nil;
        }

        public static int GetNumLobbyMembers(CSteamID steamIDLobby)
        {
            Lobby lobby;
            return lobbies.TryGetValue(steamIDLobby, out lobby) ? lobby.members.Count : 0;
        }

        public static CSteamID GetLobbyMemberByIndex(CSteamID steamIDLobby, int iMember)
        {
            Lobby lobby;
            return lobbies.TryGetValue(steamIDLobby, out lobby) && iMember >= 0 && iMember < lobby.members.Count ? lobby.members[iMember] : CSteamID.Nil;
        }

        public static string GetLobbyData(CSteamID steamIDLobby, string pchKey)
        {
            Lobby lobby;
            string value;
            return lobbies.TryGetValue(steamIDLobby, out lobby) && lobby.data.TryGetValue(pchKey, out value) ? value : "";
        }

        public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
        {
            // Only the lobby's owner may set its data.
            Lobby lobby;
            if (!lobbies.TryGetValue(steamIDLobby, out lobby) || lobby.owner != SteamUser.GetSteamID())
            {
                return false;
            }
            lobby.data[pchKey] = pchValue;
            return true;
        }
    }
}
