/*
 * Keeps one networking object alive across scene loads and pumps Steam every frame. Update runs
 * the Steam callbacks, drains every waiting peer-to-peer packet on channel 0, and hands each one
 * to Dispatch, which routes it by its first byte to a receiving method of syncScript.s. The static
 * s is the handle through which the hood's static send helpers reach their instance. Init forwards
 * to hood.Init and must be called before a lobby is created, so that the lobby callbacks are
 * registered.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

namespace AlletraSteamP2PBase
{
    public class networkingScript : MonoBehaviour
    {
        public static networkingScript s;
        public SteamP2PNetworkingUnderTheHoodScript hood;
        public SteamP2PMenuHandlerScript menu;

        private void Awake()
        {
            //kept across scene loads, so the lobby stays when a new game or the host's map loads
            if (s != null)
            {
                // A second copy, such as one in a scene that is loaded again, destroys its own
                // GameObject and returns, so s keeps pointing at the first copy.
                Destroy(gameObject);
                return;
            }
            s = this;
            DontDestroyOnLoad(gameObject);
        }
        public void Init()
        {
            hood.Init();
        }
        /// <summary>
        /// Menu and MenuFocused read s without a check, so they throw NullReferenceException if no
        /// networkingScript has awakened yet.
        /// </summary>
        public static SteamP2PMenuHandlerScript Menu()
        {
            return s.menu;
        }
        public static bool MenuFocused()
        {
            return s.menu.windowFocused;
        }
        private void Update()
        {
            // Running callbacks before reading packets lets a lobby created or entered result set
            // the lobby ID before this frame's packets are handled.
            SteamAPI.RunCallbacks();
            uint _size;
            CSteamID _sender;
            //read what has arrived first: packets sent while dispatching (a reply, an echo) wait for the next frame
            List<KeyValuePair<CSteamID, byte[]>> _packets = new List<KeyValuePair<CSteamID, byte[]>>();
            // Reads only channel 0, the channel every send in the hood uses. Each buffer is sized
            // to the waiting packet.
            while (SteamNetworking.IsP2PPacketAvailable(out _size, 0))
            {
                byte[] _bytes = new byte[_size];
                // _size is overwritten with the number of bytes actually read; the array keeps the
                // size that IsP2PPacketAvailable reported.
                SteamNetworking.ReadP2PPacket(_bytes, _size, out _size, out _sender, 0);
                _packets.Add(new KeyValuePair<CSteamID, byte[]>(_sender, _bytes));
            }
            foreach (KeyValuePair<CSteamID, byte[]> _packet in _packets)
            {
                Dispatch(_packet.Value, _packet.Key);
            }
        }
        /// <summary>
        /// The first byte is the msgType written by GetBytes. Each Rec method gets the whole array
        /// and reads the values after that byte with a Receive overload. Only the ask handlers and
        /// RecCarValues are given the sender's ID. An empty array throws IndexOutOfRangeException
        /// at the switch.
        /// </summary>
        public void Dispatch(byte[] _bytes, CSteamID _sender)
        {
            syncScript _sync = syncScript.s;
            // A byte value that has no case here is dropped without any effect.
            switch ((msgType)_bytes[0])
            {
                case msgType.playerPos: _sync.RecPlayerPos(_bytes); break;
                case msgType.playerAnim: _sync.RecPlayerAnim(_bytes); break;
                case msgType.radioChannel: _sync.RecRadioChannel(_bytes); break;
                case msgType.time: _sync.RecTime(_bytes); break;
                case msgType.playerOutfit: _sync.RecPlayerOutfit(_bytes); break;
                case msgType.askPlayerOutfit: _sync.RecPlayerAskOutfit(_bytes); break;
                //the host's map is loaded by the others, never by the host
                case msgType.mapStuff: if (!syncScript.IsHost()) { _sync.RecMapStuff(_bytes); } break;
                case msgType.itemPosPlayer: _sync.RecItemPosPlayer(_bytes); break;
                case msgType.carPosGlobal: _sync.RecCarPosGlobal(_bytes); break;
                case msgType.itemPosGlobal: _sync.RecItemPosGlobal(_bytes); break;
                case msgType.itemPosLocal: _sync.RecItemPosLocal(_bytes); break;
                case msgType.partcondition: _sync.RecPartCondition(_bytes); break;
                case msgType.rndType: _sync.RecRndType(_bytes); break;
                case msgType.food: _sync.RecFood(_bytes); break;
                case msgType.ammo: _sync.RecAmmo(_bytes); break;
                case msgType.push: _sync.RecPush(_bytes); break;
                case msgType.weapon: _sync.RecWeapon(_bytes); break;
                case msgType.weaponShot: _sync.RecWeaponShot(_bytes); break;
                case msgType.color: _sync.RecSprayColor(_bytes); break;
                case msgType.breakable: _sync.RecBreakable(_bytes); break;
                case msgType.dmgPlayer: _sync.RecDmgPlayer(_bytes); break;
                case msgType.soundplay: _sync.RecSound(_bytes); break;
                case msgType.licenseplate: _sync.RecLicensePlate(_bytes); break;
                case msgType.velocity: _sync.RecItemVelocity(_bytes); break;
                case msgType.carVelocity: _sync.RecCarVelocity(_bytes); break;
                case msgType.bus: _sync.RecBusDoors(_bytes); break;
                case msgType.askItemData: _sync.RecAskItemData(_sender, _bytes); break;
                case msgType.removeItem: _sync.RecRemoveItem(_bytes); break;
                case msgType.askStartStuff: _sync.RecAskStartStuff(_sender); break;
                case msgType.carValues: _sync.RecCarValues(_bytes, _sender); break;
                case msgType.carHandbrake: _sync.RecCarHandbrake(_bytes); break;
                case msgType.usable: _sync.RecUsable(_bytes); break;
                case msgType.fluid: _sync.RecTank(_bytes); break;
                case msgType.attachable: _sync.RecAttachable(_bytes); break;
                case msgType.askPoiData: _sync.RecAskPoiData(_sender, _bytes); break;
                case msgType.ragdoll: _sync.RecRagdoll(_bytes); break;
                case msgType.aiSound: _sync.RecAISound(_bytes); break;
                case msgType.aiState: _sync.RecAIState(_bytes); break;
                case msgType.askItemPos: _sync.RecAskItemPos(_bytes, _sender); break;
                case msgType.stepSound: _sync.RecStepSound(_bytes); break;
                case msgType.outfit: _sync.RecOutfit(_bytes); break;
            }
        }
    }
}
