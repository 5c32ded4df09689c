/*
 * Handles the lobby and packet side of Steam multiplayer. It asks Steam for a friends-only lobby
 * or leaves it, takes the lobby ID from Steam's created and entered callbacks, and sends byte
 * arrays built by DataByteConverterScript. The static helpers reach the single instance through
 * networkingScript.s.hood. Init must run before CreateLobby, or no callback will set
 * ConnectedLobbyID. sendType, sendToOne and sendTarget are shared state: after a SetSendUnusual
 * call, every Send uses that mode until ResetSendUnusual restores unreliable sends to all members.
 */
using UnityEngine;
using Steamworks;

namespace AlletraSteamP2PBase
{
    public class SteamP2PNetworkingUnderTheHoodScript : MonoBehaviour
    {
        public CSteamID ConnectedLobbyID = CSteamID.Nil;
        public int maxMembers = 8;
        //how Send sends, changed for a while by the SetSendUnusual... calls
        public EP2PSend sendType = EP2PSend.k_EP2PSendUnreliable;
        public bool sendToOne;
        public CSteamID sendTarget;
        Callback<LobbyCreated_t> lobbyCreated;
        Callback<LobbyEnter_t> lobbyEntered;

        public void Init()
        {
            // The null check keeps repeated Init calls from registering the two callbacks a second
            // time.
            if (lobbyCreated == null)
            {
                lobbyCreated = Callback<LobbyCreated_t>.Create(OnLobbyCreated);
                lobbyEntered = Callback<LobbyEnter_t>.Create(OnLobbyEntered);
            }
        }
        public void CreateLobby()
        {
            // maxMembers is read at the moment of this call. The result arrives later in
            // OnLobbyCreated.
            SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypeFriendsOnly, maxMembers);
        }
        void OnLobbyCreated(LobbyCreated_t _result)
        {
            // On failure ConnectedLobbyID is left as it was, and the physics lock is not updated.
            if (_result.m_eResult == EResult.k_EResultOK)
            {
                ConnectedLobbyID = new CSteamID(_result.m_ulSteamIDLobby);
                syncScript.UpdPhysicsLockServer();
            }
        }
        void OnLobbyEntered(LobbyEnter_t _result)
        {
            ConnectedLobbyID = new CSteamID(_result.m_ulSteamIDLobby);
        }
        public void LeaveLobby()
        {
            // The ID is cleared at once, so IsConnected and IsHost turn false in the same frame.
            SteamMatchmaking.LeaveLobby(ConnectedLobbyID);
            ConnectedLobbyID = CSteamID.Nil;
        }
        public void SetSendUnusualToReliable()
        {
            sendType = EP2PSend.k_EP2PSendReliable;
            sendToOne = false;
        }
        public void SetSendUnusualToOneReliable(CSteamID _target)
        {
            sendType = EP2PSend.k_EP2PSendReliable;
            sendToOne = true;
            sendTarget = _target;
        }
        public void SetSendUnusualToOne(CSteamID _target)
        {
            sendType = EP2PSend.k_EP2PSendUnreliable;
            sendToOne = true;
            sendTarget = _target;
        }
        public void ResetSendUnusual()
        {
            sendType = EP2PSend.k_EP2PSendUnreliable;
            sendToOne = false;
        }
        //to every lobby member, or only to sendTarget while sendToOne
        public static void Send(msgType _type, params object[] _values)
        {
            SteamP2PNetworkingUnderTheHoodScript _hood = networkingScript.s.hood;
            byte[] _bytes = DataByteConverterScript.GetBytes(_type, _values);
            if (_hood.sendToOne)
            {
                SteamNetworking.SendP2PPacket(_hood.sendTarget, _bytes, (uint)_bytes.Length, _hood.sendType, 0);
                return;
            }
            // The lobby's member list includes the local user, so a Send to all members also
            // addresses the sender's own ID.
            int _count = SteamMatchmaking.GetNumLobbyMembers(_hood.ConnectedLobbyID);
            for (int i = 0; i < _count; i++)
            {
                SteamNetworking.SendP2PPacket(SteamMatchmaking.GetLobbyMemberByIndex(_hood.ConnectedLobbyID, i), _bytes, (uint)_bytes.Length, _hood.sendType, 0);
            }
        }
        public static void SendToTarget(CSteamID _target, msgType _type, params object[] _values)
        {
            byte[] _bytes = DataByteConverterScript.GetBytes(_type, _values);
            // Always sends reliably to one peer, regardless of sendType and sendToOne.
            SteamNetworking.SendP2PPacket(_target, _bytes, (uint)_bytes.Length, EP2PSend.k_EP2PSendReliable, 0);
        }
        public static CSteamID OwnID()
        {
            return SteamUser.GetSteamID();
        }
        public static bool IsSteam()
        {
            return SteamManager.Initialized;
        }
        public static bool IsConnected()
        {
            return networkingScript.s != null && networkingScript.s.hood.ConnectedLobbyID != CSteamID.Nil;
        }
        public static bool IsHost()
        {
            // Ownership is asked of Steam on every call, so the answer follows whoever Steam
            // reports as the lobby's owner.
            return IsConnected() && SteamMatchmaking.GetLobbyOwner(networkingScript.s.hood.ConnectedLobbyID) == OwnID();
        }
        public static bool IsHostOrSingle()
        {
            return !IsConnected() || IsHost();
        }
    }
}
