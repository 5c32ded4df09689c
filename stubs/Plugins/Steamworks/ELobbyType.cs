// Stand-in for Steamworks.NET's ELobbyType: who may find and join a lobby.
namespace Steamworks
{
    public enum ELobbyType
    {
        k_ELobbyTypeFriendsOnly = 1
    }
}
