// Stand-in for Steamworks.NET's LobbyEnter_t: sent when the local user has entered a lobby.
namespace Steamworks
{
    public struct LobbyEnter_t
    {
        public ulong m_ulSteamIDLobby;
    }
}
