/*
 * Runs the synchronisation layer in single play and as a lobby host, where the host's own messages
 * come back to it. Each test starts a new game with seed 3 and hosts through the networking menu
 * where needed. It then sends through syncScript and reads back either the echoed state or the
 * queued P2P packets.
 */
using System.Collections.Generic;
using AlletraSteamP2PBase;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	[Fact]
	public void WithNoLobbyTheGameIsSinglePlayer()
	{
		TestGame.NewGame(3);
		Assert.True(syncScript.IsHostOrSingle());
		Assert.False(syncScript.IsConnected());
		Assert.False(syncScript.IsHost());
		// Sent to nobody: nothing comes back.
		float t = napszakvaltakozas.s.t;
		// Without a lobby the send reaches nobody, so the time must stay within 0.01 of t rather
		// than jump by 0.25.
		syncScript.s.SendTime(t + 0.25f);
		Program.Frames(5);
		Assert.True(Mathf.Abs(napszakvaltakozas.s.t - t) < 0.01f, napszakvaltakozas.s.t.ToString());
	}

	[Fact]
	public void HostingALobbyMakesTheGameTheConnectedHost()
	{
		TestGame.NewGame(3);
		networkingScript.s.menu.APressedHost();
		Program.Frames(1);
		Assert.True(syncScript.IsHost());
		Assert.True(syncScript.IsConnected());
		Assert.True(syncScript.IsHostOrSingle());

		// After disconnecting, the game counts as single again, so IsHostOrSingle stays true.
		syncScript.Disconnect();
		Assert.False(syncScript.IsConnected());
		Assert.True(syncScript.IsHostOrSingle());
	}

	[Fact]
	public void ThePlayersPositionComesBackThroughTheLobbyAsAGhostPlayer()
	{
		TestGame.NewGame(3);
		networkingScript.s.menu.APressedHost();
		mainscript.s.player.Teleport(new Vector3(12f, 3f, -7f), new Vector3(0f, 70f, 0f));
		Program.Frames(4);
		fpscontroller p = mainscript.s.player;
		// The host's own player is looked up by its own ID. Its synced position, compared in
		// global coordinates, and its rotation must match the teleport.
		syncScript.playerSyncClass ghost = syncScript.s.GetPlayerBySteamID(syncScript.OwnID());
		Assert.NotNull(ghost);
		Assert.True(ghost.player);
		Assert.Equal(syncScript.OwnID().m_SteamID, ghost.mpscript.steamID);
		Assert.True((ghost.current.pos - mainscript.GlobalFromUnityPos(p.transform.position)).magnitude < 0.01);
		Assert.True(Quaternion.Angle(ghost.current.rot, p.BodyRot.rotation) < 0.1f);
	}

	[Fact]
	public void AnItemsFluidComesBackThroughTheLobby()
	{
		TestGame.NewGame(3);
		networkingScript.s.menu.APressedHost();
		var item = new GameObject("canister").AddComponent<tosaveitemscript>();
		var tank = new GameObject("tank").AddComponent<tankscript>();
		tank.transform.SetParent(item.transform, false);
		tank.F.maxC = 20f;
		item.tanks = new List<tankscript> { tank };
		item.manualStart = true;
		Program.Frames(2);
		tank.F.ChangeOne(3f, mainscript.fluidenum.water);
		tank.F.ChangeOne(1.5f, mainscript.fluidenum.oil);
		// Upd(true) sends the tank's contents. Clearing the local list afterwards shows that the
		// two fluids found three frames later came back through the lobby.
		tank.Upd(true);
		tank.F.fluids.Clear();
		Program.Frames(3);
		Assert.Equal(2, tank.F.fluids.Count);
		Assert.Equal(3f, tank.F.fluids.Find(f => f.type == mainscript.fluidenum.water).amount);
		Assert.Equal(1.5f, tank.F.fluids.Find(f => f.type == mainscript.fluidenum.oil).amount);
	}

	[Fact]
	public void TheHostKeepsAnItemThatAnotherPlayerHoldsWhenItsDataIsAskedFor()
	{
		TestGame.NewGame(3);
		networkingScript.s.menu.APressedHost();
		Program.Frames(2);
		pickupable box = TestGame.Item("box", new Vector3(3f, 1f, 3f));
		// Another player has it in hand: that player answers for it, not the host.
		box.tosave.mpequipped = true;
		// Marks the start data as already asked for, as a joined peer would have done.
		syncScript.s.sentAskStartStuff = true;
		syncScript.s.SendAskItemData(box.tosave.idInSave);
		Program.Frames(3);
		Assert.True(box != null);
		Assert.True(savedatascript.s.items.ContainsKey(box.tosave.idInSave));
	}

	[Fact]
	public void AnItemAnotherPlayerHoldsAsksForItsPositionOnceItDriftsFromTheLastWorldPose()
	{
		TestGame.NewGame(3);
		networkingScript.s.menu.APressedHost();
		tosaveitemscript item = TestGame.Item("crate", mainscript.s.player.transform.position + Vector3.forward * 2f).tosave;
		Program.Frames(2);
		// A joined peer; another player holds the crate, its last pose came in world space and the crate lies elsewhere now.
		syncScript.s.sentAskStartStuff = true;
		item.mppickedup = true;
		// The last synced pose is 3 units right of the crate, and the crate then moves 3 units
		// left. That 6-unit drift must make MultiUpd ask for its position.
		item.GotSync(item.transform.position + Vector3.right * 3f, Vector3.zero);
		item.transform.position += Vector3.left * 3f;
		Program.Frames(2);
		item.MultiUpd();
		var sent = new List<byte>();
		// Drains every queued packet and keeps its first byte, which the assert compares against a
		// message type.
		while (Steamworks.SteamNetworking.IsP2PPacketAvailable(out uint size)) { byte[] b = new byte[size]; Steamworks.SteamNetworking.ReadP2PPacket(b, size, out _, out _); sent.Add(b[0]); }
		Assert.Contains((byte)msgType.askItemPos, sent);
	}
}
