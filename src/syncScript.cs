using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;
using System.Linq;
using System.Linq.Expressions;
using static pickupable;
using UnityEngine.UIElements;
using System;
using AlletraSteamP2PBase;

public class syncScript : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake to the running instance. The static helpers and the nested playerSyncClass
    /// reach this component only through this field, so the scene needs exactly one active
    /// syncScript.
    /// </summary>
    public static syncScript s;
    //interp stuff
    public bool itemSmooth;
    /// <summary>
    /// The PlayerSmoothPredict pair are the extrapolation factors that GotUpd uses to build the
    /// next target, and the Item pair go into the smoothSyncClass that SmoothMove builds. The
    /// MovLerp and RotLerp values are multiplied by unscaled frame time to give the per-frame blend
    /// toward the interpolated target.
    /// </summary>
    public float itemSmoothPredictLerpTime, itemSmoothPredictLerpPos, itemSmoothMovLerp, itemSmoothRotLerp, playerSmoothPredictLerpTime, playerSmoothPredictLerpPos, playerSmoothMovLerp, playerSmoothRotLerp;

    //limits stuff
    public float syncItemInterwall;
    /// <summary>
    /// syncItemCount caps how many saved items SyncStuff calls MultiUpd on in one frame.
    /// syncItemInterwall, just above, is the pause between two full passes over the items.
    /// </summary>
    public float syncItemCount, syncPosLimit, syncRotLimit, syncTimeLimit, syncTankChangeLimit, syncCarValuesInterval;
    public int sendMorePickedup, sendMoreCar;

    //try agains
    public int tryAgains;
    /// <summary>
    /// tryAgainTime is the wait between attempts in ItemPosLocal and UpdAttachable, and tryAgains
    /// caps how many attempts they make. For example, 5 tries with 0.5 s waits spread the attempts
    /// over about 2.5 seconds.
    /// </summary>
    public float tryAgainTime;

    //some problem with sending data to ourselfes on single player for some
    public bool test;

    //player stuff
    [Header("Player")]
    public float playerPosSyncTime;
    /// <summary>
    /// If a remote player sends no position packet for this many real-time seconds,
    /// playerSyncClass.Upd destroys that player's avatar object.
    /// </summary>
    public float playerRemoveTime;
    /// <summary>
    /// Holds the realtimeSinceStartup of our last position send. Update compares it against
    /// playerPosSyncTime, so the send rate ignores Time.timeScale and pauses.
    /// </summary>
    float lastPlayerPosSyncTime;
    /// <summary>
    /// GotUpd instantiates this once for each remote player. It fetches mpplayerscript,
    /// helptextscript and playermodeloutfitscript from the instance without null checks, so the
    /// prefab must carry all three.
    /// </summary>
    public GameObject playerPrefab;

    //sender check
    public Dictionary<Steamworks.CSteamID, playerSyncClass> players = new Dictionary<Steamworks.CSteamID, playerSyncClass>();
    /// <summary>
    /// Maps an item id to the realtimeSinceStartup of the last askItemData sent for it.
    /// SendAskItemData uses it to limit each id to one request per second.
    /// </summary>
    public Dictionary<uint, float> sendAskItemDataDictionary = new Dictionary<uint, float>();

    //check if should sent asks
    public float sentAskStartTime;
    /// <summary>
    /// SendAskStartStuff sets both fields. Until then, SendAskItemData, SendAskPoiData and
    /// SendAskItemPos return without sending. sentAskStartTime also starts the 2 second window in
    /// UpdItem during which newly spawned items ask for nothing.
    /// </summary>
    public bool sentAskStartStuff;

    /// <summary>
    /// Registers the singleton before any Start or Update runs, so other scripts can use
    /// syncScript.s from their own Start.
    /// </summary>
    private void Awake()
    {
        s = this;
    }
    /// <summary>
    /// The static members from here to GetSpawnType only forward to the networking and menu
    /// singletons. Gameplay code can therefore call syncScript without referencing those types.
    /// </summary>
    public static bool IsSteam()
    {
        return SteamP2PNetworkingUnderTheHoodScript.IsSteam();
    }
    public static bool IsHostOrSingle()
    {
        return SteamP2PNetworkingUnderTheHoodScript.IsHostOrSingle();
    }
    public static bool IsHost()
    {
        return SteamP2PNetworkingUnderTheHoodScript.IsHost();
    }
    public static bool IsConnected()
    {
        return SteamP2PNetworkingUnderTheHoodScript.IsConnected();
    }
    public static CSteamID OwnID()
    {
        return SteamP2PNetworkingUnderTheHoodScript.OwnID();
    }
    public static void Disconnect()
    {
        SteamP2PMenuHandlerScript.ss.APressedDisconnect();
    }
    public static bool MenuOpen()
    {
        return networkingScript.Menu().menuOpen;
    }
    public static void Close()
    {
        networkingScript.Menu().Close();
    }
    public static bool InputFocused()
    {
        return networkingScript.Menu().NoInput();
    }
    public static int GetPhysicsLock()
    {
        // Reads the lobby's "physicslock" key and parses it as an int. UpdPhysicsLockServer writes
        // that key as IPhysicsLock.ToString(), so a written value parses back unchanged.
        return int.Parse(SteamMatchmaking.GetLobbyData(networkingScript.s.hood.ConnectedLobbyID, "physicslock"));
    }
    public static void UpdPhysicsLockServer()
    {
        SteamMatchmaking.SetLobbyData(networkingScript.s.hood.ConnectedLobbyID, "physicslock", settingsscript.s.S.IPhysicsLock.ToString());
    }
    /// <summary>
    /// The SetSendUnusual helpers put hood into a special send mode, and ResetSendUnusual clears
    /// it. The request handlers below call a setter before their burst of SyncAll or ForcePosUpd
    /// sends and call ResetSendUnusual right after.
    /// </summary>
    public static void SetSendUnusualToReliable()
    {
        networkingScript.s.hood.SetSendUnusualToReliable();
    }
    public static void SetSendUnusualToOneReliable(CSteamID _sender)
    {
        networkingScript.s.hood.SetSendUnusualToOneReliable(_sender);
    }
    public static void SetSendUnusualToOne(CSteamID _sender)
    {
        networkingScript.s.hood.SetSendUnusualToOne(_sender);
    }
    public static void ResetSendUnusual()
    {
        networkingScript.s.hood.ResetSendUnusual();
    }
    public static SteamP2PMenuHandlerScript.startSpawnType GetSpawnType()
    {
        return networkingScript.Menu().GetSpawnType();
    }
    /// <summary>
    /// Copies the BShowNames menu setting onto every remote avatar's name label and skips entries
    /// whose avatar has not spawned yet. GotUpd calls this after creating a label, so new players
    /// follow the current setting.
    /// </summary>
    public void UpdShowNames()
    {
        if(players != null)
        {
            foreach(KeyValuePair<CSteamID, playerSyncClass> _player in players)
            {
                if(_player.Value.mpscript != null)
                {
                    _player.Value.mpscript.nameText.enabled = networkingScript.Menu().settings.BShowNames;
                }
            }
        }
    }
    /// <summary>
    /// Starts the SyncStuff loop. Every call starts another independent copy of the loop, so call
    /// it once per session.
    /// </summary>
    public void FStart()
    {
        StartCoroutine(SyncStuff());
    }
    private void Update()
    {
        // Example: with playerPosSyncTime at 0.1, about ten position packets go out per second.
        // This check runs once per frame, so the rate is also capped by the frame rate.
        if (IsConnected() && Time.realtimeSinceStartup - lastPlayerPosSyncTime > playerPosSyncTime)
        {
            lastPlayerPosSyncTime = Time.realtimeSinceStartup;
            if (mainscript.s.player != null)
            {
                SendPlayerPos(mainscript.s.player);
            }
        }
        // Upd runs every frame for each known remote player. Upd destroys a stale avatar but keeps
        // its entry in players, so this loop's collection is not changed while it iterates. A
        // later packet from the same id spawns a fresh avatar.
        if (players.Count != 0)
        {
            foreach (playerSyncClass _player in players.Values)
            {
                _player.Upd();
            }
        }
    }
    /// <summary>
    /// While connected, calls MultiUpd on every saved item, a slice of at most syncItemCount items
    /// per frame, then waits syncItemInterwall before the next full pass. While disconnected, it
    /// only waits.
    /// </summary>
    public IEnumerator SyncStuff()
    {
        // The wait object is created once and reused by every iteration. Changes to
        // syncItemInterwall after the coroutine starts therefore have no effect.
        WaitForSeconds wf = new WaitForSeconds(syncItemInterwall);
        while (true)
        {
            if (!IsConnected())
            {
                yield return wf;
                continue;
            }
            // progress counts the items already visited in this pass. Each frame the dictionary is
            // enumerated again from the start and the first progress entries are skipped.
            uint progress = 0;
            while (progress < savedatascript.s.items.Count)
            { 
                uint count = 0;
                uint i = 0;
                // Trace with 250 items and syncItemCount 100: the first frame visits items 0 to
                // 99, the second 100 to 199, and the third 200 to 249, where the foreach ends
                // naturally. progress is then 250, which ends the inner while.
                foreach (KeyValuePair<uint, tosaveitemscript> _tosave in savedatascript.s.items)
                {
                    if (i < progress)
                    {
                        i++;
                        continue;
                    }
                    if (_tosave.Value != null)
                    {
                        _tosave.Value.MultiUpd();
                    }
                    i++;
                    //do max this much at same time
                    count++;
                    progress = i;
                    // The check comes after the increment, so a syncItemCount of 0 or less still
                    // visits one item per frame instead of stalling.
                    if (count >= syncItemCount)
                    {
                        break;
                    }
                }
                // Skipping is by position, so items added to or removed from the dictionary
                // between frames shift which entries the next slice visits.
                yield return null;
            }
            yield return wf;
        }
    }
    /// <summary>
    /// Sends our own avatar pose in one of three layouts: standing, sitting on a point-of-interest
    /// seat, or sitting on an item seat. RecPlayerPos reads the sitting and sitAtPoi flags first to
    /// choose the matching layout.
    /// </summary>
    public void SendPlayerPos(fpscontroller _player)
    {
        // Counts as sitting only if the seat reference also exists, so a cleared seat falls back
        // to the standing layout.
        bool _isSitting = mainscript.s.player.Bsitting && mainscript.s.player.seat != null;
        Vector3d _pos;
        Vector3 _rot;
        if (_isSitting)
        {
            // While sitting, the position is local to the seat's parentObj and the rotation is a
            // per-axis Euler difference. Example: a body yaw of 100 on a parent with yaw 30 sends
            // 70. The receiver's UpdSit adds 30 back to get 100.
            Vector3 _lpos = mainscript.s.player.seat.parentObj.InverseTransformPoint(mainscript.s.player.transform.position);
            _pos = new Vector3d(_lpos.x, _lpos.y, _lpos.z);
            _rot = mainscript.s.player.BodyRot.eulerAngles - mainscript.s.player.seat.parentObj.eulerAngles;
        }
        else
        {
            // While standing, the position goes out as a double-precision global position from
            // GlobalFromUnityPos, so it does not depend on this client's Unity-space origin.
            _pos = mainscript.GlobalFromUnityPos(_player.transform.position);
            _rot = _player.BodyRot.eulerAngles;
        }
        // In test mode the same bytes are also built locally and fed straight into RecPlayerPos.
        // This spawns an avatar under our own id without a network round trip.
        if (test)
        {
            if (!_isSitting)
            {
                // Moves the echo 3 units ahead of the body and turns it 180 degrees, so it stands
                // facing the local player instead of inside them.
                _pos += _player.BodyRot.forward * 3.0f;
                _rot.y += 180.0f;
            }
            RecPlayerPos(DataByteConverterScript.GetBytes(msgType.playerPos, false, false, OwnID(), _pos, _rot, _player.duckValue));
        }
        if (_isSitting)
        {
            // A point-of-interest seat is identified by generator index plus poi id. An item seat
            // is identified by the item's tosaveid. Both layouts end with seatID.
            if (mainscript.s.player.seat.setidpoi)
            {
                SteamP2PNetworkingUnderTheHoodScript.Send(msgType.playerPos, _isSitting, mainscript.s.player.seat.setidpoi, OwnID(), _pos, _rot, _player.duckValue, mainscript.s.player.seat.poigenid, mainscript.s.player.seat.poiid, mainscript.s.player.seat.seatID);
            }
            else
            {
                SteamP2PNetworkingUnderTheHoodScript.Send(msgType.playerPos, _isSitting, mainscript.s.player.seat.setidpoi, OwnID(), _pos, _rot, _player.duckValue, mainscript.s.player.seat.tosaveid, mainscript.s.player.seat.seatID);
            }
        }
        else
        {
            SteamP2PNetworkingUnderTheHoodScript.Send(msgType.playerPos, _isSitting, false, OwnID(), _pos, _rot, _player.duckValue);
        }
    }
    /// <summary>
    /// Decodes a player position packet and hands it to that sender's playerSyncClass, creating the
    /// entry on the first packet from a new id.
    /// </summary>
    public void RecPlayerPos(byte[] _bytes)
    {
        CSteamID _id;
        Vector3d _pos;
        Vector3 _rot;
        float _duckValue;
        // Sentinel values for the seat fields that a layout does not contain: uint.MaxValue for
        // the item, -1 for seat and generator, and zero for the poi id. GotUpd only reads these
        // when the flags select them.
        uint _sitObjID = uint.MaxValue;
        int _seatid = -1;
        int _poiGenID = -1;
        Vector3d _poiID = Vector3d.zero;
        bool _sitting;
        bool _sitAtPoi;
        // Reads just the two leading flags. The chosen full Receive call then reads the whole
        // message again from its start, flags included.
        DataByteConverterScript.Receive(_bytes, out _sitting, out _sitAtPoi);
        if (_sitting)
        {
            if (_sitAtPoi)
            {
                DataByteConverterScript.Receive(_bytes, out _sitting, out _sitAtPoi, out _id, out _pos, out _rot, out _duckValue, out _poiGenID, out _poiID, out _seatid);
            }
            else
            {
                DataByteConverterScript.Receive(_bytes, out _sitting, out _sitAtPoi, out _id, out _pos, out _rot, out _duckValue, out _sitObjID, out _seatid);
            }
        }
        else
        {
            DataByteConverterScript.Receive(_bytes, out _sitting, out _sitAtPoi, out _id, out _pos, out _rot, out _duckValue);
        }
        // Only the bookkeeping entry is created here. The avatar GameObject is created lazily
        // inside GotUpd.
        if (!players.ContainsKey(_id))
        {
            players.Add(_id, new playerSyncClass(_id));
        }
        players[_id].GotUpd(_pos, _rot, _duckValue, _sitting, _sitAtPoi, _sitObjID, _seatid, _poiGenID, _poiID);
    }
    /// <summary>
    /// Returns null for unknown ids instead of throwing, and callers in this class check for that.
    /// </summary>
    public playerSyncClass GetPlayerBySteamID(CSteamID _sid)
    {
        if(players.ContainsKey(_sid))
        {
            return players[_sid];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Linear reverse lookup from an avatar script to its Steam id. Returns false with _steamID set
    /// to 0 when the avatar belongs to no tracked player.
    /// </summary>
    public bool GetSteamIDByPlayer(mpplayerscript _mp, out ulong _steamID)
    {
        foreach(KeyValuePair<CSteamID, playerSyncClass> _player in players)
        {
            if(_player.Value.mpscript == _mp)
            {
                _steamID = (ulong)_player.Key;
                return true;
            }
        }
        _steamID = 0;
        return false;
    }
    /// <summary>
    /// Returns null both for unknown ids and for known players whose avatar has not spawned yet.
    /// </summary>
    public playermodeloutfitscript PlayerOutfit(CSteamID _id)
    {
        if(players.ContainsKey(_id) && players[_id].mpscript != null)
        {
            return players[_id].mpscript.outfit;
        }
        return null;
    }
    /// <summary>
    /// Every IK target and the Pelvis go out as positions local to _anim.T, with rotations as Euler
    /// differences from T. This makes the pose independent of where the avatar stands on the
    /// receiving side.
    /// </summary>
    public void SendPlayerAnim(playeranimationscript _anim)
    {
        if (test)
        {
            RecPlayerAnim(DataByteConverterScript.GetBytes(msgType.playerAnim, OwnID(), _anim.T.InverseTransformPoint(_anim.HHTarget.position), _anim.T.InverseTransformPoint(_anim.LHTarget.position), _anim.T.InverseTransformPoint(_anim.RHTarget.position), _anim.T.InverseTransformPoint(_anim.LLTarget.position), _anim.T.InverseTransformPoint(_anim.RLTarget.position), _anim.T.InverseTransformPoint(_anim.Pelvis.position), _anim.HHTarget.eulerAngles - _anim.T.eulerAngles, _anim.LHTarget.eulerAngles - _anim.T.eulerAngles, _anim.RHTarget.eulerAngles - _anim.T.eulerAngles, _anim.LLTarget.eulerAngles - _anim.T.eulerAngles, _anim.RLTarget.eulerAngles - _anim.T.eulerAngles, _anim.Pelvis.eulerAngles - _anim.T.eulerAngles, mainscript.s.player.zooming, mainscript.s.player.Th.localEulerAngles.x, mainscript.s.WhichMenusOpen()));
        }
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.playerAnim, OwnID(), _anim.T.InverseTransformPoint(_anim.HHTarget.position), _anim.T.InverseTransformPoint(_anim.LHTarget.position), _anim.T.InverseTransformPoint(_anim.RHTarget.position), _anim.T.InverseTransformPoint(_anim.LLTarget.position), _anim.T.InverseTransformPoint(_anim.RLTarget.position), _anim.T.InverseTransformPoint(_anim.Pelvis.position), _anim.HHTarget.eulerAngles - _anim.T.eulerAngles, _anim.LHTarget.eulerAngles - _anim.T.eulerAngles, _anim.RHTarget.eulerAngles - _anim.T.eulerAngles, _anim.LLTarget.eulerAngles - _anim.T.eulerAngles, _anim.RLTarget.eulerAngles - _anim.T.eulerAngles, _anim.Pelvis.eulerAngles - _anim.T.eulerAngles, mainscript.s.player.zooming, mainscript.s.player.Th.localEulerAngles.x, mainscript.s.WhichMenusOpen());
    }
    public void RecPlayerAnim(byte[] _bytes)
    {
        CSteamID _sid;
        Vector3 _HH, _LH, _RH, _LL, _RL, _pel, _HHA, _LHA, _RHA, _LLA, _RLA, _pelA;
        bool _zooming;
        float _thRotX;
        byte _menus;
        DataByteConverterScript.Receive(_bytes, out _sid, out _HH, out _LH, out _RH, out _LL, out _RL, out _pel, out _HHA, out _LHA, out _RHA, out _LLA, out _RLA, out _pelA, out _zooming, out _thRotX, out _menus);
        // Animation packets are dropped until a position packet has spawned the sender's avatar,
        // because there is nothing to pose yet.
        if (players.ContainsKey(_sid) && players[_sid].mpscript != null)
        {
            players[_sid].mpscript.zooming = _zooming;
            players[_sid].mpscript.anim.setPose(_HH, _LH, _RH, _LL, _RL, _pel, _HHA, _LHA, _RHA, _LLA, _RLA, _pelA);
            players[_sid].mpscript.anim.SetThRotX(_thRotX);
            // The menus byte from WhichMenusOpen is handed to SetMenus, which receives the
            // avatar's GMenus.
            mainscript.s.SetMenus(_menus, players[_sid].mpscript.GMenus);
        }
    }

    public void SendRadioChannel(int[] _fmClips, float[] _fmTimes, int[] _amClips, float[] _amTimes)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.radioChannel, _fmClips, _fmTimes, _amClips, _amTimes);
    }
    public void RecRadioChannel(byte[] _bytes)
    {
        int[] _fmClips;
        float[] _fmTimes;
        int[] _amClips;
        float[] _amTimes;
        DataByteConverterScript.Receive(_bytes, out _fmClips, out _fmTimes, out _amClips, out _amTimes);
        mainscript.s.RadioChannelFromMultiplayerUpd(_fmClips, _fmTimes, _amClips, _amTimes);
    }
    public void SendTime(float _t)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.time, _t);
    }
    /// <summary>
    /// Shifts the local tekeres by the gap between the received value and the local t. Example: a
    /// received 14.0 with a local t of 13.5 adds 0.5. Nothing happens if napszakvaltakozas.s is
    /// absent.
    /// </summary>
    public void RecTime(byte[] _bytes)
    {
        float _time;
        DataByteConverterScript.Receive(_bytes, out _time);
      
        if(napszakvaltakozas.s != null)
        {
            napszakvaltakozas.s.tekeres += (_time - napszakvaltakozas.s.t);
        }
    }
    /// <summary>
    /// Packs the outfit into character index, bool flags and colors, the same three fields that
    /// RecPlayerOutfit passes to SetData.
    /// </summary>
    public void SendPlayerOutfit(playermodeloutfitscript _outfit)
    {
        int _character;
        bool[] _bools;
        Color[] _colors;
        _outfit.GetData(out _character, out _bools, out _colors);
        if (test)
        {
            RecPlayerOutfit(DataByteConverterScript.GetBytes(msgType.playerOutfit, OwnID(), _character, _bools, _colors));
        }
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.playerOutfit, OwnID(), _character, _bools, _colors);
    }
    /// <summary>
    /// Applies a remote player's outfit to their avatar. It is ignored until the avatar exists.
    /// steamID is stamped on the outfit before Refresh(true) runs.
    /// </summary>
    public void RecPlayerOutfit(byte[] _bytes)
    {
        CSteamID _sid;
        int _character;
        bool[] _bools;
        Color[] _colors;
        DataByteConverterScript.Receive(_bytes, out _sid, out _character, out _bools, out _colors);
        playermodeloutfitscript _outfit = PlayerOutfit(_sid);
        if (_outfit != null)
        {
            _outfit.SetData(_character, _bools, _colors);
            _outfit.steamID = _sid;
            _outfit.Refresh(true);
        }
    }
    public void SendPlayerAskOutfit()
    {
        // Broadcasts a request with no payload. Every peer that receives it answers by calling
        // SendForMulti on its own player's outfit, as RecPlayerAskOutfit shows.
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.askPlayerOutfit);
    }
    public void RecPlayerAskOutfit(byte[] _bytes)
    {
        mainscript.s.player.outfit.SendForMulti();
    }
    /// <summary>
    /// Broadcasts the current map so peers can load it. The bsp branch and the fallback send the
    /// same five fields. Image maps add their generation parameters. Nothing is sent when no main
    /// map is loaded.
    /// </summary>
    public void SendMapStuff()
    {
        if (menuhandler.s.currentMainMap != null)
        {
            Vector3d _pos = mainscript.GlobalFromUnityPos(mainscript.s.player.transform.position);
            if (menuhandler.s.currentMainMap.bspOpen != null)
            {
                // Null map ids and names are sent as empty strings, so the serializer never gets a
                // null string.
                SteamP2PNetworkingUnderTheHoodScript.Send(msgType.mapStuff, (int)menuhandler.s.currentMainMap.mapClass.map.tip, menuhandler.s.currentMainMap.mapClass.map.defmapID ?? "", menuhandler.s.currentMainMap.mapClass.map.mapName ?? "", menuhandler.s.currentMainMap.seed, _pos);
            }
            else if(menuhandler.s.currentMainMap.imageMapLoad != null)
            {
                SteamP2PNetworkingUnderTheHoodScript.Send(msgType.mapStuff, (int)menuhandler.s.currentMainMap.mapClass.map.tip, menuhandler.s.currentMainMap.mapClass.map.defmapID ?? "", menuhandler.s.currentMainMap.mapClass.map.mapName ?? "", menuhandler.s.currentMainMap.seed, _pos, menuhandler.s.currentMainMap.imageMapLoad.repeat, menuhandler.s.currentMainMap.imageMapLoad.hasScale, menuhandler.s.currentMainMap.imageMapLoad.scaleColumn, menuhandler.s.currentMainMap.imageMapLoad.pixelSize, menuhandler.s.currentMainMap.imageMapLoad.maxHeight, menuhandler.s.currentMainMap.imageMapLoad.imageMaxWidth, menuhandler.s.currentMainMap.imageMapLoad.imageMaxHeight);
            }
            else
            {
                SteamP2PNetworkingUnderTheHoodScript.Send(msgType.mapStuff, (int)menuhandler.s.currentMainMap.mapClass.map.tip, menuhandler.s.currentMainMap.mapClass.map.defmapID ?? "", menuhandler.s.currentMainMap.mapClass.map.mapName ?? "", menuhandler.s.currentMainMap.seed, _pos);
            }
        }
    }
    /// <summary>
    /// Same three layouts as the broadcast overload, but sent only to _cid, for example to a single
    /// peer that needs the map.
    /// </summary>
    public void SendMapStuff(CSteamID _cid)
    {
        if (menuhandler.s.currentMainMap != null)
        {
            Vector3d _pos = mainscript.GlobalFromUnityPos(mainscript.s.player.transform.position);
            if (menuhandler.s.currentMainMap.bspOpen != null)
            {
                SteamP2PNetworkingUnderTheHoodScript.SendToTarget(_cid, msgType.mapStuff, (int)menuhandler.s.currentMainMap.mapClass.map.tip, menuhandler.s.currentMainMap.mapClass.map.defmapID ?? "", menuhandler.s.currentMainMap.mapClass.map.mapName ?? "", menuhandler.s.currentMainMap.seed, _pos);
            }
            else if (menuhandler.s.currentMainMap.imageMapLoad != null)
            {
                SteamP2PNetworkingUnderTheHoodScript.SendToTarget(_cid, msgType.mapStuff, (int)menuhandler.s.currentMainMap.mapClass.map.tip, menuhandler.s.currentMainMap.mapClass.map.defmapID ?? "", menuhandler.s.currentMainMap.mapClass.map.mapName ?? "", menuhandler.s.currentMainMap.seed, _pos, menuhandler.s.currentMainMap.imageMapLoad.repeat, menuhandler.s.currentMainMap.imageMapLoad.hasScale, menuhandler.s.currentMainMap.imageMapLoad.scaleColumn, menuhandler.s.currentMainMap.imageMapLoad.pixelSize, menuhandler.s.currentMainMap.imageMapLoad.maxHeight, menuhandler.s.currentMainMap.imageMapLoad.imageMaxWidth, menuhandler.s.currentMainMap.imageMapLoad.imageMaxHeight);
            }
            else
            {
                SteamP2PNetworkingUnderTheHoodScript.SendToTarget(_cid, msgType.mapStuff, (int)menuhandler.s.currentMainMap.mapClass.map.tip, menuhandler.s.currentMainMap.mapClass.map.defmapID ?? "", menuhandler.s.currentMainMap.mapClass.map.mapName ?? "", menuhandler.s.currentMainMap.seed, _pos);
            }
        }
    }
    /// <summary>
    /// Rebuilds the menu data from a map packet and then loads the scene. DataFromMenuScript is
    /// reset and switched to multiplayer before any field is filled, so nothing from an earlier map
    /// is left over.
    /// </summary>
    public void RecMapStuff(byte[] _bytes)
    {
        DataFromMenuScript.s.ResetStuff();
        DataFromMenuScript.s.SetMulti(true);
        int _mapType;
        // Reads only the leading map type, because the length of the rest of the packet depends on
        // it.
        DataByteConverterScript.Receive(_bytes, out _mapType);
        menuhandler.mapType _tip = (menuhandler.mapType)_mapType;
        string _defmapID;
        string _mapName;
        int _seed;
        Vector3d _pos;
        if (_tip == menuhandler.mapType.bsp)
        {
            DataByteConverterScript.Receive(_bytes, out _mapType, out _defmapID, out _mapName, out _seed, out _pos);
        }
        else if(_tip == menuhandler.mapType.image)
        {
            bool _repeat, _hasScale;
            int _scaleColumn;
            float _pixelSize, _maxHeight;
            int _imageMaxWidth, _imageMaxHeight;
            DataByteConverterScript.Receive(_bytes, out _mapType, out _defmapID, out _mapName, out _seed, out _pos, out _repeat, out _hasScale, out _scaleColumn, out _pixelSize, out _maxHeight, out _imageMaxWidth, out _imageMaxHeight);
            // The two booleans are stored as 2 for true and 1 for false.
            DataFromMenuScript.s.multiMap.imageMapRepeat = _repeat ? 2 : 1;
            DataFromMenuScript.s.multiMap.imageMapHasScale = _hasScale ? 2 : 1;
            DataFromMenuScript.s.multiMap.imageMapScaleColumn = _scaleColumn;
            DataFromMenuScript.s.multiMap.imageMapPixelSize = _pixelSize;
            DataFromMenuScript.s.multiMap.imageMapTerrainHeight = _maxHeight;
            DataFromMenuScript.s.multiMap.imageMapWidth = _imageMaxWidth;
            DataFromMenuScript.s.multiMap.imageMapHeight = _imageMaxHeight;
        }
        else
        {
            DataByteConverterScript.Receive(_bytes, out _mapType, out _defmapID, out _mapName, out _seed, out _pos);
        }
        DataFromMenuScript.s.seed = _seed;
        DataFromMenuScript.s.multiMap.map.tip = _tip;
        DataFromMenuScript.s.multiMap.map.defmapID = _defmapID;
        DataFromMenuScript.s.multiMap.map.mapName = _mapName;
        DataFromMenuScript.s.multiHostPos = _pos;
        // LoadScene runs last, after every multiMap field, the seed and the host position have
        // been set.
        menuhandler.s.LoadScene();
    }
    public void SendItemPosPlayer(uint _id, bool _hasVelocity, Vector3 _lpos, Vector3 _lrot, tosaveitemscript.holdType _ht, Vector3 _velocity, Vector3 _angularVelocity)
    {
        // The velocity pair is sent only when _hasVelocity is true. The flag leads the packet so
        // RecItemPosPlayer knows whether to read it.
        if (_hasVelocity)
        {
            SteamP2PNetworkingUnderTheHoodScript.Send(msgType.itemPosPlayer, _hasVelocity, OwnID(), _id, _lpos, _lrot, (int)_ht, _velocity, _angularVelocity);
        }
        else
        {
            SteamP2PNetworkingUnderTheHoodScript.Send(msgType.itemPosPlayer, _hasVelocity, OwnID(), _id, _lpos, _lrot, (int)_ht);
        }
    }
    /// <summary>
    /// Handles an item that a remote player holds, wears, equips or stores. It updates the item's
    /// holder flags, takes it away from the local player if needed, reparents it to the holder and
    /// smooths it toward the sent local pose.
    /// </summary>
    public void RecItemPosPlayer(byte[] _bytes)
    {
        bool _hasVelocity;
        DataByteConverterScript.Receive(_bytes, out _hasVelocity);
        Vector3 _velocity = Vector3.zero;
        Vector3 _angularVelocity = Vector3.zero;
        CSteamID _sendBy;
        uint _id;
        Vector3 _lpos;
        Vector3 _lrot;
        int _holdType;
        if (_hasVelocity)
        {
            DataByteConverterScript.Receive(_bytes, out _hasVelocity, out _sendBy, out _id, out _lpos, out _lrot, out _holdType, out _velocity, out _angularVelocity);
        }
        else
        {
            DataByteConverterScript.Receive(_bytes, out _hasVelocity, out _sendBy, out _id, out _lpos, out _lrot, out _holdType);
        }
        tosaveitemscript.holdType _ht = (tosaveitemscript.holdType)_holdType;
        if (savedatascript.s.items.ContainsKey(_id))
        {
            // The four inventory hold types all count as stored. A single hold type sets at most
            // one of the four flags.
            savedatascript.s.items[_id].mpstored = _ht == tosaveitemscript.holdType.inventory1 || _ht == tosaveitemscript.holdType.inventory2 || _ht == tosaveitemscript.holdType.inventory3 || _ht == tosaveitemscript.holdType.inventory4;
            savedatascript.s.items[_id].mpequipped = _ht == tosaveitemscript.holdType.equiped;
            savedatascript.s.items[_id].mppickedup = _ht == tosaveitemscript.holdType.pickedup;
            savedatascript.s.items[_id].mpweared = _ht == tosaveitemscript.holdType.weared;
            if (savedatascript.s.items[_id].P != null)
            {
                // If a remote player now has the item in any way, the local player loses it. Each
                // release step runs only if the local state shows we still hold it that way.
                if (savedatascript.s.items[_id].mpstored || savedatascript.s.items[_id].mpequipped || savedatascript.s.items[_id].mppickedup || savedatascript.s.items[_id].mpweared)
                {
                    savedatascript.s.items[_id].P.Pick();
                    if (savedatascript.s.items[_id].P.inRightHand)
                    {
                        mainscript.s.player.RightHandRelease(false);
                    }
                    if (savedatascript.s.items[_id].P.pickedUp)
                    {
                        mainscript.s.player.Drop();
                    }
                    if (savedatascript.s.items[_id].P.wear != null)
                    {
                        if (savedatascript.s.items[_id].P.wear.wearing)
                        {
                            if (mainscript.s.player.weared.Contains(savedatascript.s.items[_id].P))
                            {
                                mainscript.s.player.TakeOff(savedatascript.s.items[_id].P, true);
                            }
                        }
                    }
                }
            }
            // UpdItemParent uses the flags set above to choose visibility, collision ignoring and
            // the new parent transform.
            UpdItemParent(_sendBy, savedatascript.s.items[_id]);
            playerSyncClass _oplayer = GetPlayerBySteamID(_sendBy);
            // Smoothing only runs when the holder's avatar exists and the item is neither attached
            // nor ragdolled. Otherwise any running smooth-move coroutine is stopped, so it does
            // not fight the item's new state.
            if (_oplayer != null && _oplayer.player != null && savedatascript.s.items[_id].HasNoAttachment() && savedatascript.s.items[_id].ragdollPos == null)
            {
                if (savedatascript.s.items[_id].mpequipped)
                {
                    // Equipped items move relative to Th, picked-up items relative to the avatar's
                    // root transform, and stored or worn items relative to THead.
                    savedatascript.s.items[_id].SmoothMove(_lpos, Quaternion.Euler(_lrot), _oplayer.mpscript.Th);
                }
                else if (savedatascript.s.items[_id].mppickedup)
                {
                    savedatascript.s.items[_id].SmoothMove(_lpos, Quaternion.Euler(_lrot), _oplayer.player.transform);
                }
                else
                {
                    savedatascript.s.items[_id].SmoothMove(_lpos, Quaternion.Euler(_lrot), _oplayer.mpscript.THead);
                }
            }
            else
            {
                if (savedatascript.s.items[_id].smove != null)
                {
                    StopCoroutine(savedatascript.s.items[_id].smove);
                }
            }
            if (_hasVelocity)
            {
                // RB is fetched and cached on first use, so later velocity packets for this item
                // skip GetComponent.
                if (savedatascript.s.items[_id].RB == null)
                {
                    savedatascript.s.items[_id].RB = savedatascript.s.items[_id].GetComponent<Rigidbody>();
                }
                if (savedatascript.s.items[_id].RB != null)
                {
                    savedatascript.s.items[_id].RB.velocity = _velocity;
                    savedatascript.s.items[_id].RB.angularVelocity = _angularVelocity;
                }
            }
            savedatascript.s.items[_id].UpdGotSyncTime();
        }
        else
        {
            // An unknown id means our world is missing the item. SendAskItemData asks its owner
            // for it, at most once per second.
            SendAskItemData(_id);
        }
    }
    public void SendCarPosGlobal(uint _id, int _type, Vector3d _gpos, Vector3 _rot, int _whatdoing)
    {
        // whatdoing travels with the car pose so the receiver can tell which driving role sent it.
        // Plain items go through SendItemPosGlobal instead, and their receiver always passes
        // notCar.
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.carPosGlobal, _id, _type, _gpos, _rot, _whatdoing);
    }
    public void RecCarPosGlobal(byte[] _bytes)
    {
        uint _id;
        int _type;
        Vector3d _gpos;
        Vector3 _rot;
        int _whatDoing;
        DataByteConverterScript.Receive(_bytes, out _id, out _type, out _gpos, out _rot, out _whatDoing);
        UpdItem(_id, _type, _gpos, _rot, (tosaveitemscript.carWhatDoing)_whatDoing);
    }
    public void SendItemPosGlobal(uint _id, int _type, Vector3d _gpos, Vector3 _rot)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.itemPosGlobal, _id, _type, _gpos, _rot);
    }
    public void RecItemPosGlobal(byte[] _bytes)
    {
        uint _id;
        int _type;
        Vector3d _gpos;
        Vector3 _rot;
        DataByteConverterScript.Receive(_bytes, out _id, out _type, out _gpos, out _rot);
        UpdItem(_id, _type, _gpos, _rot, tosaveitemscript.carWhatDoing.notCar);
    }
    /// <summary>
    /// Applies a global pose to an item, wherever it currently exists. A saved entry of the
    /// matching type gets its stored transform updated. A live object of the matching type is
    /// released from any holder and synced. An item that exists in neither form is spawned.
    /// </summary>
    public void UpdItem(uint id, int type, Vector3d gpos, Vector3 rot, tosaveitemscript.carWhatDoing whatDoing)
    {
        bool _done = false;
        // Converted to Unity space once. Both the live update and the spawn use this value, while
        // the saved data keeps the global value.
        Vector3 _upos = mainscript.UnityPosFromGlobal(gpos);
        //if save, upd pos in save
        if (savedatascript.IndexOfID(savedatascript.s.data.itemData.items, id, out int _i))
        {
            // A saved entry whose prefabID differs from the sent type is dropped from the save
            // list, so it cannot be spawned later under the wrong prefab.
            if(savedatascript.s.data.itemData.items[_i].prefabID == type)
            {
                _done = true;
                UpdInMemory(id, gpos, rot);
            }
            else
            {
                savedatascript.s.data.itemData.items.RemoveAt(_i);
            }
        }
        if (savedatascript.s.items.ContainsKey(id))
        {
            // A global pose means no player holds the item, so zero is passed as the holder, which
            // clears all holder flags and unparents the item.
            UpdItemParent((CSteamID)0, savedatascript.s.items[id]);
            if(savedatascript.s.items[id].id == type)
            {
                _done = true;
                UpdInWorld(id, _upos, rot, whatDoing);
            }
            else
            {
                _done = true;
                // A live object of a different type is destroyed and removed from the dictionary
                // right away. Destroy itself takes effect at the end of the frame. _done is still
                // set, so nothing is spawned in this call, and the next packet for this id finds
                // no entry and spawns the right type.
                Destroy(savedatascript.s.items[id].gameObject);
                if(savedatascript.s.items.ContainsKey(id))
                {
                    savedatascript.s.items.Remove(id);
                }
            }
        }
        if (!_done)
        {
            AddObj(id, type, _upos, rot);
            UpdInWorld(id, _upos, rot, whatDoing);
            // Example: with sentAskStartTime at 100, an item spawned at time 101.5 asks for
            // nothing and one spawned at 102.5 asks for its data. The start-up dump is expected to
            // cover items in the first two seconds.
            if (Time.realtimeSinceStartup - sentAskStartTime > 2.0f)
            {
                SendAskItemData(id);
            }
        }
    }
    /// <summary>
    /// _physlockIndex packs the kind of local anchor: values of 0 and up index the parent's
    /// physLocks, values from -100000 down to -199999 encode a part slot, and values of -200000 or
    /// less encode a parent collider.
    /// </summary>
    public void SendItemPosLocal(uint _idInSave, uint _parentID, int _physlockIndex, Vector3 _lpos, Vector3 _lrot)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.itemPosLocal, _idInSave, _parentID, _physlockIndex, _lpos, _lrot);
    }
    public void RecItemPosLocal(byte[] _bytes)
    {
        uint _idInSave;
        uint _parentID;
        int _index;
        Vector3 _lpos;
        Vector3 _lrot;
        DataByteConverterScript.Receive(_bytes, out _idInSave, out _parentID, out _index, out _lpos, out _lrot);
        // Runs as a coroutine because the parent or the item may not exist yet and the update has
        // to be retried later.
        StartCoroutine(ItemPosLocal(_idInSave, _parentID, _index, _lpos, _lrot));
    }
    /// <summary>
    /// Each attempt resolves the anchor, converts the local pose to world space and applies it,
    /// then stops. If an attempt fails it asks for whichever item is missing and waits
    /// tryAgainTime. After tryAgains failed attempts the update is dropped.
    /// </summary>
    public IEnumerator ItemPosLocal(uint _idInSave, uint _parentID, int _index, Vector3 lpos, Vector3 lrot)
    {
        WaitForSeconds wf = new WaitForSeconds(tryAgainTime);
        int tries = 0;
        while (tries < tryAgains)
        {
            tries++;
            if (savedatascript.s.items.ContainsKey(_parentID))
            {
                if (savedatascript.s.items.ContainsKey(_idInSave))
                {
                    //for physlock
                    if (_index >= 0)
                    {
                        // Requires the index to be in range and the item to be unattached. An item
                        // that is currently attached keeps its attachment instead of being placed
                        // into the lock.
                        if (savedatascript.s.items[_parentID].physLocks != null && _index < savedatascript.s.items[_parentID].physLocks.Count && (savedatascript.s.items[_idInSave].attachable == null || !savedatascript.s.items[_idInSave].attachable.attached))
                        {
                            //local to global
                            Vector3 _upos = savedatascript.s.items[_parentID].physLocks[_index].transform.TransformPoint(lpos);
                            Quaternion _rot = savedatascript.s.items[_parentID].physLocks[_index].transform.rotation * Quaternion.Euler(lrot);
                            UpdInWorld(_idInSave, _upos, _rot.eulerAngles, tosaveitemscript.carWhatDoing.notCar);
                            savedatascript.s.items[_idInSave].GotSyncLocal(_parentID, lpos, lrot);
                            // Store runs after the world pose and GotSyncLocal, so the item is
                            // already at the lock's transform when it is stored.
                            savedatascript.s.items[_parentID].physLocks[_index].Store(savedatascript.s.items[_idInSave].P, true);
                            break;
                        }
                    }
                    //parent colliders
                    else if(_index <= -200000)
                    {
                        // Example: -200003 decodes to collider index 3.
                        int _colliderIndex = -_index - 200000;
                        Collider _col = savedatascript.s.items[_parentID].GetColliderFromIndex(_colliderIndex);
                        if(_col != null)
                        {
                            Vector3 _upos = _col.transform.TransformPoint(lpos);
                            Quaternion _rot = _col.transform.rotation * Quaternion.Euler(lrot);
                            UpdInWorld(_idInSave, _upos, _rot.eulerAngles, tosaveitemscript.carWhatDoing.notCar);
                            savedatascript.s.items[_idInSave].GotSyncLocal(_parentID, lpos, lrot);
                            break;
                        }
                    }
                    //for partslots
                    else if (_index <= -100000)
                    {
                        // Example: -100002 decodes to slot index 2. This range must be tested
                        // after the collider range, because -200003 also satisfies the <= -100000
                        // test.
                        int _slotIndex = -_index - 100000;
                        if (savedatascript.s.items[_parentID].partslotscripts != null && _slotIndex < savedatascript.s.items[_parentID].partslotscripts.Count)
                        {
                            //local to global
                            Vector3 _upos = savedatascript.s.items[_parentID].partslotscripts[_slotIndex].T.TransformPoint(lpos);
                            Quaternion _rot = savedatascript.s.items[_parentID].partslotscripts[_slotIndex].T.rotation * Quaternion.Euler(lrot);
                            UpdInWorld(_idInSave, _upos, _rot.eulerAngles, tosaveitemscript.carWhatDoing.notCar);
                            savedatascript.s.items[_idInSave].GotSyncLocal(_parentID, lpos, lrot);
                            break;
                        }
                    }
                }
                else
                {
                    SendAskItemData(_idInSave);
                }
            }
            else
            {
                SendAskItemData(_parentID);
            }
            // Only failed attempts reach this wait, since every successful branch breaks out
            // first. An index from -1 to -99999 matches no branch and simply uses up the attempts.
            yield return wf;
        }
    }
    public void AddObj(uint id, int _type, Vector3 _upos, Vector3 _rot)
    {
        // Spawns the prefab for _type at the given pose and registers it under the network id. The
        // item's save component may sit on the prefab, on one of its children, or under a
        // childunparent's g object.
        GameObject _go = Instantiate(itemdatabase.s.Item(_type), _upos, Quaternion.Euler(_rot));
        tosaveitemscript _tosave = _go.GetComponentInChildren<tosaveitemscript>();
        if(_tosave == null)
        {
            childunparent _chup = _go.GetComponentInChildren<childunparent>();
            if(_chup != null)
            {
                if(_chup.g != null)
                {
                    _tosave = _chup.g.GetComponentInChildren<tosaveitemscript>();
                }
            }
        }
        // Set before InitAfterSpawn, so that call already sees the spawn as coming from the
        // network.
        _tosave.dontSyncOnSpawn = true;
        savedatascript.s.InitAfterSpawn(_go, id);
    }
    public void UpdInMemory(uint _id, Vector3d _pos, Vector3 _rot)
    {
        // Precondition: the id must already be in the saved item list. UpdItem only calls this
        // after IndexOfID has succeeded.
        savedatascript.IndexOfID(savedatascript.s.data.itemData.items, _id, out int _i);
        savedatascript.s.data.itemData.items[_i].transform.pos = _pos;
        savedatascript.s.data.itemData.items[_i].transform.rot.x = _rot.x;
        savedatascript.s.data.itemData.items[_i].transform.rot.y = _rot.y;
        savedatascript.s.data.itemData.items[_i].transform.rot.z = _rot.z;
    }
    /// <summary>
    /// Applies a received world pose to a live item. Cars first check who drives them, then
    /// UpdGravity runs before GotSync receives the pose.
    /// </summary>
    public void UpdInWorld(uint _id, Vector3 _upos, Vector3 _rot, tosaveitemscript.carWhatDoing _whatDoing)
    {
        if (savedatascript.s.items[_id].car != null)
        {
            // If this client is in charge of the car for the given activity, the remote pose is
            // ignored and our own simulation keeps authority.
            if (savedatascript.s.items[_id].ThisOneInChargeCar(_whatDoing))
            {
                return;
            }
            savedatascript.s.items[_id].car.MultiPosUpdate(_whatDoing);
        }
        savedatascript.s.items[_id].UpdGravity();
        savedatascript.s.items[_id].GotSync(_upos, _rot);
    }
    /// <summary>
    /// Moves an item toward a target predicted from the last two sync samples. The coroutine runs
    /// until the target time passes, or until the item is destroyed, unparented or attached.
    /// </summary>
    public IEnumerator SmoothMove(tosaveitemscript _tosave, tosaveitemscript.smoothSyncClass _last, tosaveitemscript.smoothSyncClass _current)
    {
        tosaveitemscript.smoothSyncClass _next = new tosaveitemscript.smoothSyncClass(_last, _current, itemSmoothPredictLerpTime, itemSmoothPredictLerpPos);
        if (_next.parent != null)
        {
            // When the sample has a parent, the target is converted into that parent's local
            // space.
            _next.pos = _next.parent.InverseTransformPoint(_next.pos);
            _next.rot = Quaternion.Inverse(_next.parent.rotation) * _next.rot;
        }
        float _lerp = 0.0f;
        tosaveitemscript.smoothSyncClass _lerped;
        while (_lerp < 1.0f)
        {
            if (_tosave == null || _tosave.transform.parent == null || !_tosave.HasNoAttachment())
            {
                yield break;
            }
            // Example: with last.tim at 10.0, next.tim at 10.2 and the time now at 10.1, _lerp is
            // 0.5. Once the time passes 10.2, _lerp clamps to 1 and the loop ends.
            _lerp = Mathf.InverseLerp(_last.tim, _next.tim, Time.unscaledTime);
            _lerped = new tosaveitemscript.smoothSyncClass(_last, _next, _lerp, _lerp);
            // An exponential blend rather than a direct set. Example: itemSmoothMovLerp 10 at 60
            // fps moves about a sixth of the remaining distance each frame, which hides jitter
            // between packets.
            SetPosRotG(_tosave, Vector3.Lerp(_tosave.useThisForPos.position, _lerped.pos, itemSmoothMovLerp * Time.unscaledDeltaTime), Quaternion.Lerp(_tosave.useThisForPos.rotation, _lerped.rot, itemSmoothRotLerp * Time.unscaledDeltaTime));
            yield return null;
        }
        yield break;
    }
    /// <summary>
    /// Stops any running SmoothMove first, so the coroutine cannot overwrite this snap on its next
    /// frame. The local pose is then converted to world space through _parent.
    /// </summary>
    public void SetPosRotL(tosaveitemscript _tosave, Vector3 _lpos, Quaternion _lrot, Transform _parent)
    {
        if (_tosave.smove != null)
        {
            StopCoroutine(_tosave.smove);
        }
        _tosave.useThisForDistance.position = _parent.TransformPoint(_lpos);
        _tosave.useThisForDistance.rotation = _parent.rotation * _lrot;
    }
    public void SetPosRotG(tosaveitemscript _tosave, Vector3 _upos, Quaternion _rot)
    {
        _tosave.useThisForDistance.SetPositionAndRotation(_upos, _rot);
    }
    public void SendPartCondition(uint _id, int _pid, int _state, int _state2, int _state3, int _rtype, Color _c)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.partcondition, _id, _pid, _state, _state2, _state3, _rtype, _c);
    }
    public void RecPartCondition(byte[] _bytes)
    {
        uint _id;
        int _pid;
        int _state;
        int _state2;
        int _state3;
        int _rtype;
        Color _c;
        DataByteConverterScript.Receive(_bytes, out _id, out _pid, out _state, out _state2, out _state3, out _rtype, out _c);
        // Ignored unless the item exists and _pid is a valid index into its part conditions.
        // Unlike most handlers, an unknown id here does not trigger an ask.
        if (savedatascript.s.items.ContainsKey(_id) && savedatascript.s.items[_id].partconditions != null && savedatascript.s.items[_id].partconditions.Count > 0 && _pid >= 0 && _pid < savedatascript.s.items[_id].partconditions.Count)
        {
            savedatascript.s.items[_id].partconditions[_pid].state = _state;
            savedatascript.s.items[_id].partconditions[_pid].state2 = _state2;
            savedatascript.s.items[_id].partconditions[_pid].state3 = _state3;
            savedatascript.s.items[_id].partconditions[_pid].color = _c;
            savedatascript.s.items[_id].partconditions[_pid].slectedRandomTipus = _rtype;
            // setRandom is raised before Refresh(false), so the refresh uses the received random
            // type instead of picking its own.
            savedatascript.s.items[_id].partconditions[_pid].setRandom = true;
            savedatascript.s.items[_id].partconditions[_pid].Refresh(false);
            if(savedatascript.s.items[_id].slideOnCollider != null)
            {
                // Only states above 4 act here. A received 5 disables the slide collider, while 4
                // or lower leaves it as it is.
                if(savedatascript.s.items[_id].partconditions[_pid].state > 4)
                {
                    savedatascript.s.items[_id].slideOnCollider.Disable();
                }
            }
        }
    }
    public void SendRndType(uint _id, int _rid, int _rtype)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.rndType, _id, _rid, _rtype);
    }
    public void RecRndType(byte[] _bytes)
    {
        uint _id;
        int _rid;
        int _rtype;
        DataByteConverterScript.Receive(_bytes, out _id, out _rid, out _rtype);
        // Applies the random type only when _rid is a valid index. An unknown item triggers an
        // ask.
        if (savedatascript.s.items.ContainsKey(_id))
        {
            if(savedatascript.s.items[_id].randoms != null)
            {
                if(_rid >= 0 && _rid < savedatascript.s.items[_id].randoms.Count)
                {
                    savedatascript.s.items[_id].randoms[_rid].rtipus = _rtype;
                    savedatascript.s.items[_id].randoms[_rid].Refresh();
                }
            }
        }
        else
        {
            SendAskItemData(_id);
        }
    }
    public void SendFood(uint _id, int _index, float _hp, bool _ateOnce)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.food, _id, _index, _hp, _ateOnce);
    }
    public void RecFood(byte[] _bytes)
    {
        uint _id;
        int _index;
        float _hp;
        bool _ateOnce;
        DataByteConverterScript.Receive(_bytes, out _id, out _index, out _hp, out _ateOnce);
        if (savedatascript.s.items.ContainsKey(_id))
        {
            if(savedatascript.s.items[_id].food != null)
            {
                // All three food fields are written before UpdParts(false), so the parts refresh
                // sees the complete new state.
                savedatascript.s.items[_id].food.index = _index;
                savedatascript.s.items[_id].food.hp = _hp;
                savedatascript.s.items[_id].food.ateOnce = _ateOnce;
                savedatascript.s.items[_id].food.UpdParts(false);
            }
        }
        else
        {
            SendAskItemData(_id);
        }
    }
    public void SendAmmo(uint _id, int _iammo, float _fammo)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.ammo, _id, _iammo, _fammo);
    }
    public void RecAmmo(byte[] _bytes)
    {
        uint _id;
        int _iammo;
        float _fammo;
        DataByteConverterScript.Receive(_bytes, out _id, out _iammo, out _fammo);
        if (savedatascript.s.items.ContainsKey(_id))
        {
            if(savedatascript.s.items[_id].ammo != null)
            {
                savedatascript.s.items[_id].ammo.UpdAmmoFromMulti(_iammo, _fammo);
            }
        }
        else
        {
            SendAskItemData(_id);
        }
    }
    public void SendPush(uint _id, Vector3 _dir, Vector3 _pos)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.push, OwnID(), _id, _dir, _pos);
    }
    public void RecPush(byte[] _bytes)
    {
        CSteamID _sender;
        uint _id;
        Vector3 _dir;
        Vector3 _pos;
        DataByteConverterScript.Receive(_bytes, out _sender, out _id, out _dir, out _pos);
        // The push is replayed on the receiver's own copy through the pushablescript in the item's
        // children, using the sent direction and point.
        if (savedatascript.s.items.ContainsKey(_id))
        {
            pushablescript _push = savedatascript.s.items[_id].GetComponentInChildren<pushablescript>();
            if (_push != null)
            {
                _push.PushLocal(_dir, _pos);
            }
        }
        else
        {
            SendAskItemData(_id);
        }
    }
    public void SendWeapon(uint _id, bool _nowReloading, float _fr, bool _hasmag, int _bbgunPower, int _revolverBullets, int _cylinderRotated)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.weapon, _id, _nowReloading, _fr, _hasmag, _bbgunPower, _revolverBullets, _cylinderRotated);
    }
    public void RecWeapon(byte[] _bytes)
    {
        uint _id;
        bool _nowReloading;
        float _fr;
        bool _hasmag;
        int _bbgunPower;
        int _revolverBullets;
        int _cylinderRotated;
        DataByteConverterScript.Receive(_bytes, out _id, out _nowReloading, out _fr, out _hasmag, out _bbgunPower, out _revolverBullets, out _cylinderRotated);
        if (savedatascript.s.items.ContainsKey(_id))
        {
            if(savedatascript.s.items[_id].weapon != null)
            {
                // Reloading, fire-rate value, magazine and per-weapon counters are handed over in
                // one call and applied by UpdFromMulti.
                savedatascript.s.items[_id].weapon.UpdFromMulti(_nowReloading, _fr, _hasmag, _bbgunPower, _revolverBullets, _cylinderRotated);
            }
        }
        else
        {
            SendAskItemData(_id);
        }
    }
    public void SendWeaponShot(uint _id, int _soundType, int _sound)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.weaponShot, _id, _soundType, _sound);
    }
    public void RecWeaponShot(byte[] _bytes)
    {
        uint _id;
        int _soundType;
        int _sound;
        DataByteConverterScript.Receive(_bytes, out _id, out _soundType, out _sound);
        if (savedatascript.s.items.ContainsKey(_id))
        {
            if (savedatascript.s.items[_id].weapon != null)
            {
                savedatascript.s.items[_id].weapon.RShot(_soundType, _sound);
            }
        }
        else
        {
            SendAskItemData(_id);
        }
    }
    public void SendSprayColor(uint _id, int _cid, Color _color)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.color, _id, _cid, _color);
    }
    public void RecSprayColor(byte[] _bytes)
    {
        uint _id;
        int _cid;
        Color _color;
        DataByteConverterScript.Receive(_bytes, out _id, out _cid, out _color);
        if (savedatascript.s.items.ContainsKey(_id))
        {
            if(savedatascript.s.items[_id].colors != null)
            {
                // The color index is checked against the item's colors list. The matching
                // sprayscript sits on the same object as that color entry and is refreshed after
                // the write.
                if(_cid >= 0 && _cid < savedatascript.s.items[_id].colors.Count)
                {
                    savedatascript.s.items[_id].colors[_cid].color = _color;
                    sprayscript _spray = savedatascript.s.items[_id].colors[_cid].GetComponent<sprayscript>();
                    if (_spray != null)
                    {
                        _spray.UpdColor();
                    }
                }
            }
        }
        else
        {
            SendAskItemData(_id);
        }
    }
    public void SendBreakable(uint _id, float hp, float shootHp, float explosionHP)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.breakable, _id, hp, shootHp, explosionHP);
    }
    public void RecBreakable(byte[] _bytes)
    {
        uint _id;
        float hp;
        float shootHp;
        float explosionHP;
        DataByteConverterScript.Receive(_bytes, out _id, out hp, out shootHp, out explosionHP);
        if (savedatascript.s.items.ContainsKey(_id))
        {
            breakablescript _break = savedatascript.s.items[_id].GetComponent<breakablescript>();
            if(_break != null)
            {
                // All three health values are written before Upd, so it sees a consistent set.
                _break.health = hp;
                _break.shootHealth = shootHp;
                _break.explosionHealth = explosionHP;
                _break.Upd();
            }
        }
        else
        {
            SendAskItemData(_id);
        }
    }
    /// <summary>
    /// Sends damage only to avatars that map to a tracked Steam id. Damage aimed at an unknown
    /// avatar is silently dropped.
    /// </summary>
    public void SendDmgPlayer(mpplayerscript _mpplayer, float _dmg, Vector3 _dir)
    {
        ulong _id;
        if (!GetSteamIDByPlayer(_mpplayer, out _id))
        {
            return;
        }
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.dmgPlayer, OwnID(), _id, _dmg, _dir);
    }
    public void RecDmgPlayer(byte[] _bytes)
    {
        CSteamID _sender;
        CSteamID _playerID;
        float _dmg;
        Vector3 _dir;
        DataByteConverterScript.Receive(_bytes, out _sender, out _playerID, out _dmg, out _dir);
        // Every peer receives the packet, but only the client whose own Steam id matches the
        // target applies the damage to its local player.
        if (_playerID == SteamUser.GetSteamID())
        {
            mainscript.s.player.survival.Damage(_dmg, _dir, true);
        }
    }
    public void SendSound(Vector3 _pos, soundenum _soundenum, int _clip, float _volume, float _pitch, int _priority)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.soundplay, _pos, (int)_soundenum, _clip, _volume, _pitch, _priority);
    }
    public void RecSound(byte[] _bytes)
    {
        Vector3 _pos;
        int _soundenum;
        int _clip;
        float _volume;
        float _pitch;
        int _priority;
        DataByteConverterScript.Receive(_bytes, out _pos, out _soundenum, out _clip, out _volume, out _pitch, out _priority);
        soundMainScript.s.PlaySound(_pos, (soundenum)_soundenum, _clip, _volume, _pitch, _priority);
    }
    public void SendLicensePlate(rendszamscript _plate)
    {
        // The plate's text is sent under the owning item's save id, with null sent as an empty
        // string.
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.licenseplate, _plate.tosave.idInSave, _plate.S ?? "");
    }
    public void RecLicensePlate(byte[] _bytes)
    {
        uint _id;
        string _s;
        DataByteConverterScript.Receive(_bytes, out _id, out _s);
        if (savedatascript.s.items.ContainsKey(_id))
        {
            if(savedatascript.s.items[_id].rendszam != null)
            {
                // Both the stored string and the displayed text are set, and same is raised.
                savedatascript.s.items[_id].rendszam.S = _s;
                savedatascript.s.items[_id].rendszam.text.text = _s;
                savedatascript.s.items[_id].rendszam.same = true;
            }
        }
        else
        {
            SendAskItemData(_id);
        }
    }
    public void SendItemVelocity(uint _id, Vector3 _velocity, Vector3 _angularVelocity)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.velocity, _id, _velocity, _angularVelocity);
    }
    public void RecItemVelocity(byte[] _bytes)
    {
        uint _id;
        Vector3 _velocity;
        Vector3 _angularVelocity;
        DataByteConverterScript.Receive(_bytes, out _id, out _velocity, out _angularVelocity);
        if (savedatascript.s.items.ContainsKey(_id))
        {
            // The client in charge of an item keeps its own velocity, so remote velocity packets
            // never override local physics there.
            if (savedatascript.s.items[_id].ThisOneInCharge())
            {
                return;
            }
            Rigidbody _rb;
            if(savedatascript.s.items[_id].RB != null)
            {
                _rb = savedatascript.s.items[_id].RB;
            }
            else
            {
                _rb = savedatascript.s.items[_id].GetComponent<Rigidbody>();
            }
            if (_rb != null)
            {
                // Kinematic bodies are skipped, so their velocity is left to whatever moves them.
                if (!_rb.isKinematic)
                {
                    _rb.velocity = _velocity;
                    _rb.angularVelocity = _angularVelocity;
                }
            }
        }
        else
        {
            SendAskItemData(_id);
        }
    }
    public void SendCarVelocity(uint _id, Vector3 _velocity, Vector3 _angularVelocity, int _whatDoing)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.carVelocity, _id, _velocity, _angularVelocity, _whatDoing);
    }
    public void RecCarVelocity(byte[] _bytes)
    {
        uint _id;
        Vector3 _velocity;
        Vector3 _angularVelocity;
        int _whatDoing;
        DataByteConverterScript.Receive(_bytes, out _id, out _velocity, out _angularVelocity, out _whatDoing);
        if (savedatascript.s.items.ContainsKey(_id))
        {
            // Unlike the item handler, authority is decided per car activity from whatDoing, and
            // velocity is applied even to kinematic bodies.
            if (savedatascript.s.items[_id].ThisOneInChargeCar((tosaveitemscript.carWhatDoing)_whatDoing))
            {
                return;
            }
            Rigidbody _rb;
            if(savedatascript.s.items[_id].RB != null)
            {
                _rb = savedatascript.s.items[_id].RB;
            }
            else
            {
                _rb = savedatascript.s.items[_id].GetComponent<Rigidbody>();
            }
            if (_rb != null)
            {
                _rb.velocity = _velocity;
                _rb.angularVelocity = _angularVelocity;
            }
        }
        else
        {
            SendAskItemData(_id);
        }
    }
    public void SendBusDoors(busdoorscripts _bus)
    {
        // Two parallel arrays, one for door opened states and one for door signed states, indexed
        // the same way as _bus.doors.
        bool[] _bs1 = new bool[_bus.doors.Length];
        bool[] _bs2 = new bool[_bus.doors.Length];
        for(int i = 0; i < _bus.doors.Length; i++)
        {
            _bs1[i] = _bus.doors[i].Bopened;
            _bs2[i] = _bus.doors[i].Bsigned;
        }
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.bus, _bus.tosave.idInSave, _bs1, _bs2);
    }
    public void RecBusDoors(byte[] _bytes)
    {
        uint _id;
        bool[] _bs1;
        bool[] _bs2;
        DataByteConverterScript.Receive(_bytes, out _id, out _bs1, out _bs2);
        if (savedatascript.s.items.ContainsKey(_id))
        {
            if(savedatascript.s.items[_id].busdoorscript != null)
            {
                // noMultiSync is raised before any door changes, so the Refresh calls below see it
                // set.
                savedatascript.s.items[_id].busdoorscript.noMultiSync = true;
                for(int i = 0; i < _bs1.Length; i++)
                {
                    // Stops at the shortest of the three arrays, so a packet built for a different
                    // door count cannot index past either side.
                    if(i >= savedatascript.s.items[_id].busdoorscript.doors.Length || i >= _bs2.Length)
                    {
                        break;
                    }
                    // Both flags compare the old door state with the packet before the door is
                    // overwritten. Example: a door already open but now signed gives changed2
                    // false and changed true.
                    savedatascript.s.items[_id].busdoorscript.changed2 = savedatascript.s.items[_id].busdoorscript.doors[i].Bopened != _bs1[i];
                    savedatascript.s.items[_id].busdoorscript.changed = savedatascript.s.items[_id].busdoorscript.changed2 || savedatascript.s.items[_id].busdoorscript.doors[i].Bsigned != _bs2[i];
                    savedatascript.s.items[_id].busdoorscript.doors[i].Bopened = _bs1[i];
                    savedatascript.s.items[_id].busdoorscript.doors[i].Bsigned = _bs2[i];
                    savedatascript.s.items[_id].busdoorscript.Refresh(savedatascript.s.items[_id].busdoorscript.doors[i]);
                }
            }
        }
        else
        {
            SendAskItemData(_id);
        }
    }
    /// <summary>
    /// Throttles data requests per item id. Example: a first ask at time 10.0 is sent, one at 10.5
    /// is dropped, and one at 11.2 is sent again. Nothing is sent before SendAskStartStuff has run.
    /// </summary>
    public void SendAskItemData(uint _id)
    {
        if (!sentAskStartStuff)
        {
            return;
        }
        float _time = Time.realtimeSinceStartup;
        if (sendAskItemDataDictionary.ContainsKey(_id))
        {
            if (_time - sendAskItemDataDictionary[_id] > 1.0f)
            {
                sendAskItemDataDictionary[_id] = _time;
                SteamP2PNetworkingUnderTheHoodScript.Send(msgType.askItemData, _id);
            }
        }
        else
        {
            sendAskItemDataDictionary.Add(_id, _time);
            SteamP2PNetworkingUnderTheHoodScript.Send(msgType.askItemData, _id);
        }
    }
    /// <summary>
    /// Answered only by the client in charge of the item, which sends its full state. If the item
    /// does not exist at all, the host answers with a removal.
    /// </summary>
    public void RecAskItemData(CSteamID _sender, byte[] _bytes)
    {
        SetSendUnusualToOneReliable(_sender);
        uint _id;
        DataByteConverterScript.Receive(_bytes, out _id);
        // The item and every save component under it sync their full state while the send mode set
        // above is active.
        if (savedatascript.s.items.ContainsKey(_id) && savedatascript.s.items[_id].ThisOneInCharge())
        {
            savedatascript.s.items[_id].SyncAll();
            foreach (tosaveitemscript tosave in savedatascript.s.items[_id].GetComponentsInChildren<tosaveitemscript>())
            {
                tosave.SyncAll();
            }
        }
        //if this is host and search didnt find anything, remove id at all peers
        else if(IsHost() && !savedatascript.s.items.ContainsKey(_id))
        {
            SendRemoveItem(_id);
        }
        ResetSendUnusual();
    }
    public void SendRemoveItem(uint _id)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.removeItem, _id);
    }
    /// <summary>
    /// Only destroys the object, and only if the id is known here. A remove for an unknown id does
    /// nothing.
    /// </summary>
    public void RecRemoveItem(byte[] _bytes)
    {
        uint _id;
        DataByteConverterScript.Receive(_bytes, out _id);
        if (savedatascript.s.items.ContainsKey(_id))
        {
            Destroy(savedatascript.s.items[_id].gameObject);
        }
    }
    /// <summary>
    /// Called when the local player picks an item up. It clears the remote worn flag, stops any
    /// remote smoothing, and turns collisions with all remote avatars back on.
    /// </summary>
    public void Pickedup(pickupable _p)
    {
        if (_p.tosave == null)
        {
            _p.tosave = _p.GetComponent<tosaveitemscript>();
        }
        if (_p.tosave != null)
        {
            _p.tosave.mpweared = false;
            if (_p.tosave.smove != null)
            {
                StopCoroutine(_p.tosave.smove);
            }
            foreach(KeyValuePair<CSteamID, playerSyncClass> _pair in players)
            {
                if(_pair.Value.mpscript != null)
                {
                    _pair.Value.mpscript.IgnoreCollision(_p.tosave.transform, false);
                }
            }
        }
    }
    /// <summary>
    /// Rebuilds an item's visibility, collision ignoring and parent from its four holder flags.
    /// _sid names the holder, and zero means no holder, which clears the flags first.
    /// </summary>
    public void UpdItemParent(CSteamID _sid, tosaveitemscript _tosave)
    {
        if(_sid == (CSteamID)0)
        {
            _tosave.mpequipped = false;
            _tosave.mpstored = false;
            _tosave.mpweared = false;
            _tosave.mppickedup = false;
        }
        // Stored items are hidden unless they are also equipped. Example: stored and not equipped
        // gives inactive, stored and equipped gives active.
        _tosave.gameObject.SetActive(!_tosave.mpstored || _tosave.mpequipped);
        // A visible item first gets collisions turned back on with every remote avatar. The
        // ignoring below is then applied again where the flags require it.
        if (_tosave.gameObject.activeSelf)
        {
            foreach (KeyValuePair<CSteamID, playerSyncClass> _pair in players)
            {
                _pair.Value.mpscript.IgnoreCollision(_tosave.transform, false);
            }
        }
        if (_tosave.mpequipped || _tosave.mppickedup || _tosave.mpweared || _tosave.mpstored)
        {
            // Equipped or worn items ignore every remote avatar. Items that are only picked up or
            // stored ignore only their holder's avatar, which is handled below.
            if (_tosave.mpequipped || _tosave.mpweared)
            {
                foreach (KeyValuePair<CSteamID, playerSyncClass> _pair in players)
                {
                    _pair.Value.mpscript.IgnoreCollision(_tosave.transform, true);
                }
            }
            playerSyncClass _oplayer = GetPlayerBySteamID(_sid);
            if (_oplayer != null)
            {
                _oplayer.mpscript.IgnoreCollision(_tosave.transform, true);
                // Items that are attached or ragdolled keep their current parent. Otherwise
                // equipped items go under Th, worn items under THead, and picked-up or stored
                // items under handParent.
                if (_tosave.HasNoAttachment() && _tosave.ragdollPos == null)
                {
                    if (_tosave.mpequipped)
                    {
                        _tosave.transform.SetParent(_oplayer.mpscript.Th);
                    }
                    else if (_tosave.mpweared)
                    {
                        _tosave.transform.SetParent(_oplayer.mpscript.THead);
                    }
                    else
                    {
                        _tosave.transform.SetParent(_oplayer.mpscript.handParent);
                    }
                }
            }
        }
        else
        {
            // With no holder flag set, the item is unparented unless it is attached or ragdolled.
            if (_tosave.HasNoAttachment() && _tosave.ragdollPos == null)
            {
                _tosave.transform.SetParent(null);
            }
        }
        // Runs last, after the flags and parent are final, because UpdGravity reads them.
        _tosave.UpdGravity();
    }
    /// <summary>
    /// Asks the peers for a full state dump and opens the gate for the ask messages. The timestamp
    /// starts UpdItem's 2 second no-ask window.
    /// </summary>
    public void SendAskStartStuff()
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.askStartStuff);
        sentAskStartTime = Time.realtimeSinceStartup;
        sentAskStartStuff = true;
    }
    /// <summary>
    /// Answers a joining peer's start request by making the menu and every saved item, including
    /// nested save components, send their full state.
    /// </summary>
    public void RecAskStartStuff(CSteamID _sender)
    {
        SetSendUnusualToOneReliable(_sender);
        menuhandler.s.SyncAll();
        foreach (KeyValuePair<uint, tosaveitemscript> _tosave in savedatascript.s.items)
        {
            _tosave.Value.SyncAll();
            foreach (tosaveitemscript tosave in _tosave.Value.GetComponentsInChildren<tosaveitemscript>())
            {
                tosave.SyncAll();
            }
        }
        ResetSendUnusual();
    }
    public void SendCarValues(uint carid, float steer, float clutch, float brake, float gas, int gear, bool ignition, bool starting, float rpm, float horn, float bikeGas, int carWhatDoing)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.carValues, carid, steer, clutch, brake, gas, gear, ignition, starting, rpm, horn, bikeGas, carWhatDoing);
    }
    /// <summary>
    /// The sender's id is passed on to UpdMultiValues. Gear and ignition get the activity code so
    /// each update can apply only to the matching role.
    /// </summary>
    public void RecCarValues(byte[] _bytes, CSteamID _sid)
    {
        uint carid;
        float steer;
        float clutch;
        float brake;
        float gas;
        int gear;
        bool ignition;
        bool starting;
        float rpm;
        float horn;
        float bikeGas;
        int carWhatDoing;
        DataByteConverterScript.Receive(_bytes, out carid, out steer, out clutch, out brake, out gas, out gear, out ignition, out starting, out rpm, out horn, out bikeGas, out carWhatDoing);
        if (savedatascript.s.items.ContainsKey(carid))
        {
            if(savedatascript.s.items[carid].car != null)
            {
                savedatascript.s.items[carid].car.UpdMultiValues(_sid, steer, bikeGas, gas, brake, clutch, horn);
                savedatascript.s.items[carid].car.UpdMultiGear(gear, carWhatDoing);
                savedatascript.s.items[carid].car.UpdMultiIgnition(ignition, starting, rpm, carWhatDoing);
            }
        }
        else
        {
            SendAskItemData(carid);
        }
    }
    public void SendCarHandbrake(uint carid, float handbrake)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.carHandbrake, carid, handbrake);
    }
    public void RecCarHandbrake(byte[] _bytes)
    {
        uint carid;
        float handbrake;
        DataByteConverterScript.Receive(_bytes, out carid, out handbrake);
        if (savedatascript.s.items.ContainsKey(carid))
        {
            if(savedatascript.s.items[carid].car != null)
            {
                savedatascript.s.items[carid].car.UpdMultiHandbrake(handbrake);
            }
        }
        else
        {
            SendAskItemData(carid);
        }
    }
    public void SendUsable(uint tosaveid, int usableid, float xRot, float yRot, float slideValue, int turnState, float tunedFloat)
    {
        // Two overloads share one message. The leading bool tells RecUsable whether an item id or
        // a generator index plus poi id follows.
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.usable, false, tosaveid, usableid, xRot, yRot, slideValue, turnState, tunedFloat);
    }
    public void SendUsable(int _poigenid, Vector3d poiid, int usableid, float xRot, float yRot, float slideValue, int turnState, float tunedFloat)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.usable, true, _poigenid, poiid, usableid, xRot, yRot, slideValue, turnState, tunedFloat);
    }
    /// <summary>
    /// Reads the leading flag, then the matching layout. A usable on a point of interest is found
    /// through its generator, chunk and poi. A usable on an item is found by index in the item's
    /// usables list.
    /// </summary>
    public void RecUsable(byte[] _bytes)
    {
        bool isPoi;
        DataByteConverterScript.Receive(_bytes, out isPoi);
        if (isPoi)
        {
            int poigenid;
            Vector3d poiid;
            int usableid;
            float xRot;
            float yRot;
            float slideValue;
            int turnState;
            float tunedFloat;
            DataByteConverterScript.Receive(_bytes, out isPoi, out poigenid, out poiid, out usableid, out xRot, out yRot, out slideValue, out turnState, out tunedFloat);
            if (menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.poiGens != null && poigenid >= 0 && poigenid < menuhandler.s.currentMainMap.poiGens.Count)
            {
                // The chunk key is derived from the poi id and that generator's chunkSize. Every
                // lookup on the way down is checked, so a packet for a poi that has not generated
                // locally is simply dropped.
                Vector3d _chunkPos = mainscript.GetChunkPos(poiid, menuhandler.s.currentMainMap.poiGens[poigenid].chunkSize);
                if (menuhandler.s.currentMainMap.poiGens[poigenid].chunks.ContainsKey(_chunkPos) && menuhandler.s.currentMainMap.poiGens[poigenid].chunks[_chunkPos].pois.ContainsKey(poiid) && menuhandler.s.currentMainMap.poiGens[poigenid].chunks[_chunkPos].pois[poiid].pobj != null && menuhandler.s.currentMainMap.poiGens[poigenid].chunks[_chunkPos].pois[poiid].pobj.usables != null && 
                    usableid >= 0 && usableid < menuhandler.s.currentMainMap.poiGens[poigenid].chunks[_chunkPos].pois[poiid].pobj.usables.Count && menuhandler.s.currentMainMap.poiGens[poigenid].chunks[_chunkPos].pois[poiid].pobj.usables[usableid] != null)
                {
                    menuhandler.s.currentMainMap.poiGens[poigenid].chunks[_chunkPos].pois[poiid].pobj.usables[usableid].UpdFromMulti(tunedFloat, xRot, yRot, turnState, slideValue);
                }
            }
        }
        else
        {
            uint tosaveid;
            int usableid;
            float xRot;
            float yRot;
            float slideValue;
            int turnState;
            float tunedFloat;
            DataByteConverterScript.Receive(_bytes, out isPoi, out tosaveid, out usableid, out xRot, out yRot, out slideValue, out turnState, out tunedFloat);
            if (savedatascript.s.items.ContainsKey(tosaveid))
            {
                // For items, an unknown id triggers an ask, and an out-of-range usableid is
                // ignored.
                if (savedatascript.s.items[tosaveid].usables != null && savedatascript.s.items[tosaveid].usables.Count > 0 && usableid >= 0 && usableid < savedatascript.s.items[tosaveid].usables.Count)
                {
                    savedatascript.s.items[tosaveid].usables[usableid].UpdFromMulti(tunedFloat, xRot, yRot, turnState, slideValue);
                }
            }
            else
            {
                SendAskItemData(tosaveid);
            }
        }
    }
    public void SendTank(uint itemid, int tankid, List<mainscript.fluid> fluids)
    {
        // Fluids go out as two parallel arrays, the fluidenum value and the amount, at the same
        // index.
        int[] intfluids = new int[fluids.Count];
        float[] floatfluids = new float[fluids.Count];
        for(int i = 0; i < fluids.Count; i++)
        {
            intfluids[i] = (int)fluids[i].type;
            floatfluids[i] = fluids[i].amount;
        }
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.fluid, false, itemid, tankid, intfluids, floatfluids);
    }
    public void SendTank(int poigenid, Vector3d poiid, int tankid, List<mainscript.fluid> fluids)
    {
        int[] intfluids = new int[fluids.Count];
        float[] floatfluids = new float[fluids.Count];
        for (int i = 0; i < fluids.Count; i++)
        {
            intfluids[i] = (int)fluids[i].type;
            floatfluids[i] = fluids[i].amount;
        }
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.fluid, true, poigenid, poiid, tankid, intfluids, floatfluids);
    }
    public void RecTank(byte[] _bytes)
    {
        bool isPoi;
        // Reads only the leading flag that separates the point-of-interest layout from the item
        // layout.
        DataByteConverterScript.Receive(_bytes, out isPoi);

        if (isPoi)
        {
            int poigenid;
            Vector3d poiid;
            int tankid;
            int[] intfluids;
            float[] floatfluids;
            DataByteConverterScript.Receive(_bytes, out isPoi, out poigenid, out poiid, out tankid, out intfluids, out floatfluids);
        }
        else
        {
            uint itemid;
            int tankid;
            int[] intfluids;
            float[] floatfluids;
            DataByteConverterScript.Receive(_bytes, out isPoi, out itemid, out tankid, out intfluids, out floatfluids);
            if (savedatascript.s.items.ContainsKey(itemid))
            {
                if (savedatascript.s.items[itemid].tanks != null)
                {
                    if(tankid >= 0 && tankid < savedatascript.s.items[itemid].tanks.Count)
                    {
                        // The tank's fluid list is replaced, not merged. Only complete pairs are
                        // rebuilt. Example: 3 type entries and 2 amounts give 2 fluids.
                        savedatascript.s.items[itemid].tanks[tankid].F.fluids.Clear();
                        int _fluidCount = Math.Min(intfluids.Length, floatfluids.Length);
                        for(int i = 0; i < _fluidCount; i++)
                        {
                            savedatascript.s.items[itemid].tanks[tankid].F.fluids.Add(new mainscript.fluid((mainscript.fluidenum)intfluids[i], floatfluids[i]));
                        }
                        // Upd(true) runs on the rebuilt contents before ResetSync is called on F.
                        savedatascript.s.items[itemid].tanks[tankid].Upd(true);
                        savedatascript.s.items[itemid].tanks[tankid].F.ResetSync();
                    }
                }
            }
            else
            {
                SendAskItemData(itemid);
            }
        }
    }
    public void SendAttachable(attachablescript _script)
    {
        save_attachable _s = new save_attachable(_script, _script.tosave.idInSave);
        // Attach type 0 sends only the id and type, and receivers detach on it. Any other type
        // sends the full save_attachable placement plus the item's local pose relative to the
        // attach point.
        if(_s.attachType == 0)
        {
            SteamP2PNetworkingUnderTheHoodScript.Send(msgType.attachable, _s.id, _s.attachType);
            return;
        }
        Vector3 _llpos;
        Quaternion _lrot;
        // The item's useThisForPos pose is taken relative to _script.point, so receivers can
        // restore the exact offset with SetFromLocalPosRot.
        mainscript.GetLocalPosRot(_script.tosave.useThisForPos, _script.point, out _llpos, out _lrot);
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.attachable, _s.id, _s.attachType, _s.indexType, _s.parentid, _s.poigenid, _s.poiid, _s.index, _s.lpos, _s.gpos, _llpos, _lrot.eulerAngles);
    }
    public void RecAttachable(byte[] _bytes)
    {
        uint id;
        int _attachType;
        DataByteConverterScript.Receive(_bytes, out id, out _attachType);
        if (savedatascript.s.items.TryGetValue(id, out tosaveitemscript _item) && _item.attachable != null)
        {
            // A detach undoes a slot attachment through the slot's UnCraft(false) and any other
            // attachment through Detach.
            if (_attachType == 0)
            {
                // dontSendMulti is true only while the received change is applied, and it is
                // cleared again right after.
                _item.attachable.dontSendMulti = true;
                if (_item.attachable.slot != null)
                {
                    _item.attachable.slot.UnCraft(false);
                }
                else
                {
                    _item.attachable.Detach();
                }
                _item.attachable.dontSendMulti = false;
                return;
            }
            int _indexType;
            int _poiGenID;
            uint _parentID;
            Vector3d _poiID;
            int _index;
            Vector3d _lpos;
            Vector3d _gpos;
            Vector3 _lrot;
            Vector3 _llpos;
            DataByteConverterScript.Receive(_bytes, out id, out _attachType, out _indexType, out _parentID, out _poiGenID, out _poiID, out _index, out _lpos, out _gpos, out _llpos, out _lrot);
            // The attach is applied by a retrying coroutine, because the parent item or the point
            // of interest may not exist locally yet.
            StartCoroutine(UpdAttachable(_item, id, _indexType, _attachType, _parentID, _poiGenID, _poiID, _index, _lpos, _gpos, _llpos, Quaternion.Euler(_lrot)));
        }
        else
        {
            SendAskItemData(id);
        }
    }
    /// <summary>
    /// Retries the saved attachment until it succeeds. Example: 5 tries at 0.5 s intervals run at
    /// 0, 0.5, 1, 1.5 and 2 s, and if none attach, item data is asked for at about 2.5 s. With
    /// tryAgains at 0 it asks at once.
    /// </summary>
    public IEnumerator UpdAttachable(tosaveitemscript _item, uint id, int indexType, int attachType, uint parentid, int poigenid, Vector3d poiid, int index, Vector3d lpos, Vector3d gpos, Vector3 llpos, Quaternion lrot)
    {
        WaitForSeconds wf = new WaitForSeconds(tryAgainTime);
        bool done = false;
        int tries = 0;
        while (!done && tries < tryAgains)
        {
            tries++;
            if (_item != null)
            {
                _item.attachable.dontSendMulti = true;
                save_attachable.Load(_item.attachable, indexType, attachType, parentid, poigenid, poiid, index, lpos, gpos);
                _item.attachable.dontSendMulti = false;
                if (_item.attachable.attached)
                { 
                    if(_item.attachable.point != null)
                    {
                        // Once attached, the item is placed at the exact sent pose relative to the
                        // attach point.
                        mainscript.SetFromLocalPosRot(_item.useThisForPos, _item.attachable.point, llpos, lrot);
                    }
                    done = true;
                    break;
                }
            }
            yield return wf;
        }
        if (!done)
        {
            SendAskItemData(id);
        }
    }
    public void SendAskPoiData(int poigenid, Vector3d poiid)
    {
        // Gated like the other ask messages, so no point-of-interest requests are sent before the
        // start-up dump has been requested.
        if (!sentAskStartStuff)
        {
            return;
        }
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.askPoiData, poigenid, poiid);
    }
    /// <summary>
    /// Any peer that has the point of interest generated answers with its full state through the
    /// bracketing send mode. A missing poi is ignored.
    /// </summary>
    public void RecAskPoiData(CSteamID _sender, byte[] _bytes)
    {
        SetSendUnusualToOneReliable(_sender);
        int poigenid;
        Vector3d poiid;
        DataByteConverterScript.Receive(_bytes, out poigenid, out poiid);
        if (menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.poiGens != null && poigenid >= 0 && poigenid < menuhandler.s.currentMainMap.poiGens.Count)
        {
            Vector3d _chunkPos = mainscript.GetChunkPos(poiid, menuhandler.s.currentMainMap.poiGens[poigenid].chunkSize);
            if (menuhandler.s.currentMainMap.poiGens[poigenid].chunks.ContainsKey(_chunkPos) && menuhandler.s.currentMainMap.poiGens[poigenid].chunks[_chunkPos].pois.ContainsKey(poiid) && menuhandler.s.currentMainMap.poiGens[poigenid].chunks[_chunkPos].pois[poiid].pobj != null)
            {
                menuhandler.s.currentMainMap.poiGens[poigenid].chunks[_chunkPos].pois[poiid].pobj.SyncAll();
            }
        }
        ResetSendUnusual();
    }
    public void SendRagdoll(uint _id, Transform _parent, ragdollchildpos _rg)
    {
        // Four parallel arrays indexed like _rg.childs. Each child's pose is local to _parent, and
        // a child without a Rigidbody sends zero velocities.
        Vector3[] _pos = new Vector3[_rg.childs.Length];
        Vector3[] _rot = new Vector3[_rg.childs.Length];
        Vector3[] _vel = new Vector3[_rg.childs.Length];
        Vector3[] _ang = new Vector3[_rg.childs.Length];
        Rigidbody _rb;
        for (int i = 0; i < _rg.childs.Length; i++)
        {
            mainscript.GetLocalPosRot(_rg.childs[i], _parent, out _pos[i], out _rot[i]);
            _rb = _rg.childs[i].GetComponent<Rigidbody>();
            if(_rb == null)
            {
                _vel[i] = Vector3.zero;
                _ang[i] = Vector3.zero;
            }
            else
            {
                _vel[i] = _rb.velocity;
                _ang[i] = _rb.angularVelocity;
            }
        }
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.ragdoll, _id, _pos, _rot, _vel, _ang);
    }
    public void RecRagdoll(byte[] _bytes)
    {
        uint _id;
        Vector3[] _pos;
        Vector3[] _rot;
        Vector3[] _vel;
        Vector3[] _ang;
        DataByteConverterScript.Receive(_bytes, out _id, out _pos, out _rot, out _vel, out _ang);
        Rigidbody _rb;
        if (savedatascript.s.items.TryGetValue(_id, out tosaveitemscript _tosave))
        {
            if (_tosave.ragdollPos != null)
            {
                // Stops at the shortest of the local child list and the four arrays, so ragdolls
                // with different bone counts do not index out of range.
                for (int i = 0; i < _pos.Length; i++)
                {
                    if (i >= _tosave.ragdollPos.childs.Length || i >= _rot.Length || i >= _vel.Length || i >= _ang.Length)
                    {
                        break;
                    }
                    // Poses are restored relative to the item's useThisForPos, which is the
                    // receiver's counterpart of the sender's _parent.
                    mainscript.SetFromLocalPosRot(_tosave.ragdollPos.childs[i], _tosave.useThisForPos, _pos[i], Quaternion.Euler(_rot[i]));
                    _rb = _tosave.ragdollPos.childs[i].GetComponent<Rigidbody>();
                    if (_rb != null)
                    {
                        _rb.velocity = _vel[i];
                        _rb.angularVelocity = _ang[i];
                    }
                }
            }
        }
        else
        {
            SendAskItemData(_id);
        }
    }
    public void SendAISound(uint _id, int _soundType, int _index, float _pitch)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.aiSound, _id, _soundType, _index, _pitch);
    }
    public void RecAISound(byte[] _bytes)
    {
        uint _id;
        int _soundType;
        int _index;
        float _pitch;
        DataByteConverterScript.Receive(_bytes, out _id, out _soundType, out _index, out _pitch);
        if (savedatascript.s.items.TryGetValue(_id, out tosaveitemscript _tosave))
        {
            if (_tosave.npc != null)
            {
                // The sound is replayed on the NPC with the last argument false.
                _tosave.npc.SoundSound(_soundType, _index, _pitch, false);
            }
        }
        else
        {
            SendAskItemData(_id);
        }
    }
    public void SendAIState(uint _id, bool _sleeping, bool _isSeeing, bool _isChasing)
    {
        // Three overloads share one message and differ in the two leading flags: false,false means
        // no target, true,false a target position, and true,true a player target given by Steam
        // id.
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.aiState, false, false, _id, _sleeping, _isSeeing, _isChasing);
    }
    public void SendAIState(uint _id, bool _sleeping, bool _isSeeing, bool _isChasing, Vector3d _targetPos)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.aiState, true, false, _id, _sleeping, _isSeeing, _isChasing, _targetPos);
    }
    public void SendAIState(uint _id, bool _sleeping, bool _isSeeing, bool _isChasing, ulong _steamID)
    {
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.aiState, true, true, _id, _sleeping, _isSeeing, _isChasing, _steamID);
    }
    /// <summary>
    /// Reads the two flags first, then the matching layout, and passes it to the NPC's UpdState
    /// overload for that target kind. Unknown ids trigger an ask.
    /// </summary>
    public void RecAIState(byte[] _bytes)
    {
        bool _hasTarget;
        bool _targetIsPlayer;
        DataByteConverterScript.Receive(_bytes, out _hasTarget, out _targetIsPlayer);
        if (_hasTarget)
        {
            if (_targetIsPlayer)
            {
                uint _id; 
                bool _sleeping; 
                bool _isSeeing; 
                bool _isChasing;
                ulong _steamID;
                DataByteConverterScript.Receive(_bytes, out _hasTarget, out _targetIsPlayer, out _id, out _sleeping, out _isSeeing, out _isChasing, out _steamID);
                if (savedatascript.s.items.TryGetValue(_id, out tosaveitemscript _tosave))
                {
                    if (_tosave.npc != null)
                    {
                        _tosave.npc.UpdState(_sleeping, _isSeeing, _isChasing, (CSteamID)_steamID);
                    }
                }
                else
                {
                    SendAskItemData(_id);
                }
            }
            else
            {
                uint _id;
                bool _sleeping;
                bool _isSeeing;
                bool _isChasing;
                Vector3d _targetPos;
                DataByteConverterScript.Receive(_bytes, out _hasTarget, out _targetIsPlayer, out _id, out _sleeping, out _isSeeing, out _isChasing, out _targetPos);
                if (savedatascript.s.items.TryGetValue(_id, out tosaveitemscript _tosave))
                {
                    if (_tosave.npc != null)
                    {
                        _tosave.npc.UpdState(_sleeping, _isSeeing, _isChasing, _targetPos);
                    }
                }
                else
                {
                    SendAskItemData(_id);
                }
            }
        }
        else
        {
            uint _id;
            bool _sleeping;
            bool _isSeeing;
            bool _isChasing;
            DataByteConverterScript.Receive(_bytes, out _hasTarget, out _targetIsPlayer, out _id, out _sleeping, out _isSeeing, out _isChasing);
            if (savedatascript.s.items.TryGetValue(_id, out tosaveitemscript _tosave))
            {
                if (_tosave.npc != null)
                {
                    _tosave.npc.UpdState(_sleeping, _isSeeing, _isChasing);
                }
            }
            else
            {
                SendAskItemData(_id);
            }
        }
    }
    public void SendAskItemPos(uint _idInSave)
    {
        // Gated like the other ask messages, so nothing is sent before SendAskStartStuff has run.
        if (!sentAskStartStuff)
        {
            return;
        }
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.askItemPos, _idInSave);
    }
    /// <summary>
    /// Only the client in charge of the item answers, by forcing a position update while the send
    /// mode is set to the asker. If the item does not exist, only the host answers, with a removal.
    /// </summary>
    public void RecAskItemPos(byte[] _bytes, CSteamID _sender)
    {
        uint _id;
        DataByteConverterScript.Receive(_bytes, out _id);
        if (savedatascript.s.items.ContainsKey(_id))
        {
            if (savedatascript.s.items[_id].ThisOneInCharge())
            {
                SetSendUnusualToOne(_sender);
                savedatascript.s.items[_id].ForcePosUpd(true, false, false);
                ResetSendUnusual();
            }
        }
        else
        {
            if (IsHost())
            {
                SendRemoveItem(_id);
            }
        }
    }
    public void SendStepSound(Vector3d _pos, mainscript.walkSoundType _type, int _index, float _volume)
    {
        // The position is global and double precision. The receiver converts it back with
        // UnityPosFromGlobal and picks the clip from type and index.
        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.stepSound, _pos, (int)_type, _index, _volume);
    }
    public void RecStepSound(byte[] _bytes)
    {
        Vector3d _pos;
        int _type;
        int _index;
        float _volume;
        DataByteConverterScript.Receive(_bytes, out _pos, out _type, out _index, out _volume);
        mainscript.PlayClipAtPoint(mainscript.GetWalkClip((mainscript.walkSoundType)_type, _index), mainscript.UnityPosFromGlobal(_pos), _volume, true, mainscript.AudioPriorities[3]);
    }
    /// <summary>
    /// Syncs an outfit that belongs to a saved item, keyed by save id. Player outfits use
    /// SendPlayerOutfit instead, keyed by Steam id.
    /// </summary>
    public void SendOutfit(uint _id, playermodeloutfitscript _script)
    {
        int _character;
        bool[] _bools;
        Color[] _colors;
        _script.GetData(out _character, out _bools, out _colors);

        SteamP2PNetworkingUnderTheHoodScript.Send(msgType.outfit, _id, _character, _bools, _colors);
    }
    public void RecOutfit(byte[] _bytes)
    {
        uint _id;
        int _character;
        bool[] _bools;
        Color[] _colors;
        DataByteConverterScript.Receive(_bytes, out _id, out _character, out _bools, out _colors);

        if (savedatascript.s.items.TryGetValue(_id, out tosaveitemscript _item) && _item.outfit != null)
        {
            _item.outfit.SetData(_character, _bools, _colors);
            _item.outfit.Refresh(true);
        }
    }

    /// <summary>
    /// Per-remote-player state: the spawned avatar, the time of the last packet, sitting state and
    /// four pose samples. GotUpd writes them from packets, and Upd reads them every frame to move
    /// the avatar.
    /// </summary>
    [System.Serializable]
    public class playerSyncClass
    {
        public ulong steamID;
        public GameObject player;
        /// <summary>
        /// realtimeSinceStartup of the last position packet. Upd compares it against
        /// playerRemoveTime.
        /// </summary>
        public float lastTime;
        public mpplayerscript mpscript;
        public bool sitting;
        /// <summary>
        /// Interpolation progress between last and next as computed in the latest Upd, from 0 to 1.
        /// </summary>
        public float lerp;
        public Vector3 tempV;
        /// <summary>
        /// The seat transform the avatar is parented to while sitting. After standing up, GotUpd
        /// uses it to turn the stored seat-local sample back into global space.
        /// </summary>
        public Transform sitObjParent;
        public playerSyncClass(CSteamID _id)
        {
            steamID = (ulong)_id;
        }
        //interp stuff
        public posStruct current, next, last, lerped;
        /// <summary>
        /// One pose sample: a receive time, a double-precision global position and a rotation.
        /// While sitting, pos holds the seat-local position instead.
        /// </summary>
        [System.Serializable]
        public struct posStruct
        {
            public float time;
            public Vector3d pos;
            public Quaternion rot;
        }
        /// <summary>
        /// Each frame: removes the avatar if packets stopped, otherwise places it. Seated avatars
        /// are placed directly from the latest sample, and standing ones are blended toward the
        /// time-interpolated point between last and next.
        /// </summary>
        public void Upd()
        {
            if(mpscript != null)
            {
                mpscript.Upd();
            }
            // The avatar is destroyed once packets stop for longer than playerRemoveTime, but this
            // object stays in players, so the next packet spawns a new avatar.
            if (Time.realtimeSinceStartup - lastTime > syncScript.s.playerRemoveTime)
            {
                RemovePlayer();
                return;
            }
            if (player != null)
            {
                lerped.time = Time.realtimeSinceStartup;
                // Example: with last.time at 10.0, next.time at 10.2 and the time now at 10.05,
                // lerp is 0.25. The value clamps at 1, so the avatar stops at next until a new
                // packet arrives.
                lerp = Mathf.InverseLerp(last.time, next.time, lerped.time);
                lerped.pos = Vector3d.Lerp(last.pos, next.pos, lerp);
                lerped.rot = Quaternion.Slerp(last.rot, next.rot, lerp);
                //sitting
                if (sitting)
                {
                    // While sitting, the latest sample is applied directly in seat space with no
                    // prediction, since the seat already carries the motion.
                    if (sitObjParent != null)
                    {
                        UpdSit(sitObjParent, current.pos, current.rot.eulerAngles);
                    }
                }
                else
                {
                    // Exponential smoothing toward the interpolated pose. Example:
                    // playerSmoothMovLerp 10 at 60 fps closes about a sixth of the gap each frame.
                    player.transform.position = Vector3.Lerp(player.transform.position, mainscript.UnityPosFromGlobal(lerped.pos), Time.unscaledDeltaTime * syncScript.s.playerSmoothMovLerp);
                    player.transform.rotation = Quaternion.Slerp(player.transform.rotation, lerped.rot, Time.unscaledDeltaTime * syncScript.s.playerSmoothRotLerp);
                }
            }
        }
        /// <summary>
        /// Stores a position packet. It spawns the avatar on first use, shifts the pose samples,
        /// parents the avatar to a seat or to nothing, and computes the predicted next sample when
        /// standing.
        /// </summary>
        public void GotUpd(Vector3d _pos, Vector3 _rot, float _duckValue, bool _sitting, bool _sitAtPoi, uint _sitObjID, int _seatID, int _sitPoiGenID, Vector3d _sitPoiID)
        {
            lastTime = Time.realtimeSinceStartup;
            if (player == null)
            {
                // Spawns at the origin with a -90 degree yaw. The Upd that follows moves it toward
                // the received position.
                player = Instantiate(syncScript.s.playerPrefab, Vector3.zero, Quaternion.Euler(0.0f, -90.0f, 0.0f));
                foreach (IKscript _ik in player.GetComponentsInChildren<IKscript>())
                {
                    _ik.FStart();
                }
                player.GetComponent<playermodeloutfitscript>().isMultiplayer = true;
                mpscript = player.GetComponent<mpplayerscript>();
                mpscript.steamID = steamID;
                mpscript.nameText = player.GetComponentInChildren<helptextscript>();
                mpscript.nameText.Text = new string[1];
                mpscript.nameText.Text[0] = "Unknown";
                // The label keeps "Unknown" if looking up the Steam persona name throws.
                try
                {
                    mpscript.nameText.Text[0] = SteamFriends.GetFriendPersonaName((CSteamID)steamID);
                }
                catch
                {

                }
                syncScript.s.UpdShowNames();
                if (menuhandler.s.currentMainMap != null)
                {
                    // The current map starts generating around the new avatar.
                    menuhandler.s.currentMainMap.AddGenAround(player.transform);
                }
            }
            //set interp stuff
            last = current;
            // last was copied from current just above, before current is overwritten, so the pair
            // always spans the two most recent packets.
            current.time = Time.realtimeSinceStartup;
            current.pos = _pos;
            current.rot = Quaternion.Euler(_rot);
            if (_sitting)
            {
                if (_sitAtPoi)
                {
                    // The seat is resolved through the generator, chunk, poi and seat index. Any
                    // missing link leaves the avatar unparented for this packet.
                    if (menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.poiGens != null && _sitPoiGenID >= 0 && _sitPoiGenID < menuhandler.s.currentMainMap.poiGens.Count)
                    {
                        Vector3d _chunkPos = mainscript.GetChunkPos(_sitPoiID, menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunkSize);
                        if (menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks.ContainsKey(_chunkPos) && menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[_chunkPos].pois.ContainsKey(_sitPoiID) && menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[_chunkPos].pois[_sitPoiID].pobj != null && menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[_chunkPos].pois[_sitPoiID].pobj.seats != null && _seatID >= 0 && _seatID < menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[_chunkPos].pois[_sitPoiID].pobj.seats.Count && menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[_chunkPos].pois[_sitPoiID].pobj.seats[_seatID] != null)
                        {
                            ParentPlayer(menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[_chunkPos].pois[_sitPoiID].pobj.seats[_seatID].parentObj);
                            sitObjParent = menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[_chunkPos].pois[_sitPoiID].pobj.seats[_seatID].parentObj;
                            // The seated pose is applied at once, and Upd keeps reapplying it
                            // every frame.
                            UpdSit(sitObjParent, _pos, _rot);
                            // The seat is marked as used by a remote player, with a timestamp of
                            // this packet.
                            menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[_chunkPos].pois[_sitPoiID].pobj.seats[_seatID].inUseMulti = true;
                            menuhandler.s.currentMainMap.poiGens[_sitPoiGenID].chunks[_chunkPos].pois[_sitPoiID].pobj.seats[_seatID].inUseMultiTime = Time.realtimeSinceStartup;
                        }
                        else
                        {
                            ParentPlayer(null);
                        }
                    }
                    else
                    {
                        ParentPlayer(null);
                    }
                }
                else
                {
                    if (savedatascript.s.items.ContainsKey(_sitObjID))
                    {
                        // For an item seat, the seat index is range-checked against the item's
                        // seats array before it is used.
                        if (_seatID >= 0 && _seatID < savedatascript.s.items[_sitObjID].seats.Length && savedatascript.s.items[_sitObjID].seats[_seatID] != null)
                        {
                            ParentPlayer(savedatascript.s.items[_sitObjID].seats[_seatID].parentObj);
                            sitObjParent = savedatascript.s.items[_sitObjID].seats[_seatID].parentObj;
                            UpdSit(sitObjParent, _pos, _rot);
                            savedatascript.s.items[_sitObjID].seats[_seatID].inUseMulti = true;
                            savedatascript.s.items[_sitObjID].seats[_seatID].inUseMultiTime = Time.realtimeSinceStartup;
                        }
                        else
                        {
                            ParentPlayer(null);
                        }
                    }
                    else
                    {
                        ParentPlayer(null);
                    }
                }
            }
            else
            {
                ParentPlayer(null);
                // Just stood up: the last sample is still seat-local, so it is turned into a
                // global position and rotation. Interpolation then starts from where the avatar
                // actually sat.
                if (sitting)
                {
                    if (sitObjParent != null)
                    {
                        last.pos = mainscript.GlobalFromUnityPos(sitObjParent.TransformPoint((Vector3)last.pos));
                        last.rot = Quaternion.Euler(sitObjParent.eulerAngles) * last.rot;
                    }
                }
                // Extrapolates past the newest sample. Example: with last.time at 10.0, the time
                // now at 10.1 and a factor of 2, next.time is 10.2. With last.pos at 0 and
                // current.pos at 1, a position factor of 2 gives next.pos 2.
                next.time = Mathf.LerpUnclamped(last.time, Time.realtimeSinceStartup, syncScript.s.playerSmoothPredictLerpTime);
                next.pos = Vector3d.LerpUnclamped(last.pos, current.pos, syncScript.s.playerSmoothPredictLerpPos);
                next.rot = Quaternion.SlerpUnclamped(last.rot, current.rot, syncScript.s.playerSmoothPredictLerpPos);
            }
            //needs to be drive car, so after pos because it resets velocitys
            sitting = _sitting;
            mpscript.UpdCollider(_duckValue, _sitting);
        }
        public void ParentPlayer(Transform _parent)
        {
            player.transform.SetParent(_parent);
        }
        /// <summary>
        /// Places the avatar from a seat-local position, with per-axis Euler angles added. Example:
        /// a seat yaw of 30 plus a sent 70 gives 100.
        /// </summary>
        public void UpdSit(Transform _sitObjParent, Vector3d _pos, Vector3 _rot)
        {
            player.transform.position = _sitObjParent.TransformPoint((Vector3)_pos);
            player.transform.eulerAngles = _sitObjParent.transform.eulerAngles + _rot;
        }
        /// <summary>
        /// Items parented under the avatar are released first, so destroying the avatar does not
        /// also destroy them.
        /// </summary>
        public void RemovePlayer()
        {
            if (player != null)
            {
                DropStuff();
                Destroy(player);
            }
        }
        public void DropStuff()
        {
            if (player != null)
            {
                // The true argument includes inactive children, so stored items hidden by
                // UpdItemParent are released too.
                foreach (tosaveitemscript _tosave in player.GetComponentsInChildren<tosaveitemscript>(true))
                {
                    _tosave.mpequipped = false;
                    _tosave.mppickedup = false;
                    _tosave.mpstored = false;
                    _tosave.mpweared = false;
                    _tosave.transform.SetParent(null);
                    _tosave.gameObject.SetActive(true);
                    foreach (KeyValuePair<CSteamID, playerSyncClass> _pair in syncScript.s.players)
                    {
                        _pair.Value.mpscript.IgnoreCollision(_tosave.transform, false);
                    }
                    // With zero as the holder, UpdItemParent repeats the normal release path:
                    // flags cleared, item unparented and gravity updated.
                    syncScript.s.UpdItemParent((CSteamID)0, _tosave);
                }
            }
        }
    }
}
