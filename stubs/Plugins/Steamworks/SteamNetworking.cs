// Stand-in for Steamworks.NET's SteamNetworking P2P calls (the Steam client is absent): every packet
// sent goes into an in-process loopback queue per channel and is read back by this process, coming
// from the local user, so the multiplayer module's send, receive and dispatch code runs.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamNetworking
    {
        static Dictionary<int, Queue<KeyValuePair<CSteamID, byte[]>>> channels = new Dictionary<int, Queue<KeyValuePair<CSteamID, byte[]>>>();

        static Queue<KeyValuePair<CSteamID, byte[]>> Channel(int nChannel)
        {
            Queue<KeyValuePair<CSteamID, byte[]>> q;
            if (!channels.TryGetValue(nChannel, out q))
            {
                q = new Queue<KeyValuePair<CSteamID, byte[]>>();
                channels[nChannel] = q;
            }
            return q;
        }

        public static bool SendP2PPacket(CSteamID steamIDRemote, byte[] pubData, uint cubData, EP2PSend eP2PSendType, int nChannel = 0)
        {
            byte[] data = new byte[cubData];
            Array.Copy(pubData, data, cubData);
            Channel(nChannel).Enqueue(new KeyValuePair<CSteamID, byte[]>(SteamUser.GetSteamID(), data));
            return true;
        }

        public static bool IsP2PPacketAvailable(out uint pcubMsgSize, int nChannel = 0)
        {
            Queue<KeyValuePair<CSteamID, byte[]>> q = Channel(nChannel);
            pcubMsgSize = q.Count > 0 ? (uint)q.Peek().Value.Length : 0;
            return q.Count > 0;
        }

        public static bool ReadP2PPacket(byte[] pubDest, uint cubDest, out uint pcubMsgSize, out CSteamID psteamIDRemote, int nChannel = 0)
        {
            Queue<KeyValuePair<CSteamID, byte[]>> q = Channel(nChannel);
            pcubMsgSize = 0;
            psteamIDRemote = CSteamID.Nil;
            if (q.Count == 0)
            {
                return false;
            }
            KeyValuePair<CSteamID, byte[]> packet = q.Dequeue();
            // A buffer too small for the packet gets its first cubDest bytes.
            Array.Copy(packet.Value, pubDest, Math.Min(packet.Value.Length, (int)cubDest));
            pcubMsgSize = (uint)packet.Value.Length;
            psteamIDRemote = packet.Key;
            return true;
        }
    }
}
