/*
 * Runs the game against a local LobbyServer, while a second Photon peer (Other) joins the same
 * room and plays the other bird. Other stores every event and operation response it receives; its
 * Service method advances the game one frame, sleeps and services the peer, so both sides move
 * forward together. The tests raise events by numeric code with Hashtable payloads and check what
 * the game shows, which objects it creates or removes and which events it sends back. Every server
 * is stopped, so each test leaves no listener behind.
 */
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

// The other player: a plain Photon peer that keeps what reaches it.
class Other : IPhotonPeerListener
{
	public LiteLobbyPeer Peer;
	public List<EventData> Events = new List<EventData>();
	public List<byte> Answers = new List<byte>();
	public void DebugReturn(DebugLevel level, string message) { }
	public void OnOperationResponse(OperationResponse r) { Answers.Add(r.OperationCode); }
	/// <summary>
	/// Operations can only be sent once the connection is up, so the lobby is joined from the
	/// Connect status callback.
	/// </summary>
	public void OnStatusChanged(StatusCode s) { if (s == StatusCode.Connect) Peer.OpJoin(MUSScript.LobbyForGame); }
	public void OnEvent(EventData e) { Events.Add(e); }
	/// <summary>
	/// Also sets MUSScript.pServer, so the game's own later login connects to this same local
	/// server. The first 20 serviced frames let the connection and lobby join finish before the
	/// room join is sent.
	/// </summary>
	public Other(Play p, int nPort, string nRoom)
	{
		MUSScript.pServer = "127.0.0.1:" + nPort;
		Peer = new LiteLobbyPeer(this);
		Peer.Connect(MUSScript.pServer, "LiteLobby");
		Service(p, 20);
		Peer.OpJoinFromLobby(nRoom, MUSScript.LobbyForGame, null, true);
		Service(p, 20);
	}
	/// <summary>
	/// Every frame also sleeps 10 ms, so 20 frames take at least 200 ms of real time for the server
	/// traffic to arrive.
	/// </summary>
	public void Service(Play p, int nFrames) { for (int i = 0; i < nFrames; i++) { p.Frames(1); Thread.Sleep(10); Peer.Service(); } }
}

public class MultiplayerTests
{
	/// <summary>
	/// The payload of a position event (code 19): coordinates as strings, plus a ground flag,
	/// species and name.
	/// </summary>
	static Hashtable Where(string nName)
	{
		return new Hashtable { { "px", "0" }, { "py", "5" }, { "pz", "3" }, { "rx", "0" }, { "ry", "0" }, { "rz", "0" }, { "touchfloor", false }, { "species", "Robin" }, { "name", nName } };
	}

	[Fact]
	public void PlayersJoinARoomAndSeeEachOther()
	{
		// Port 0 lets the system pick a free port, which the test reads back from Port. The
		// finally block stops the server even when an assert fails.
		LobbyServer lServer = new LobbyServer(0);
		try
		{
			using (Play p = new Play())
			{
				Other lOther = new Other(p, lServer.Port, "cityscape1");

				p.Click("Multi-player", "Crow");
				// The typed name becomes "me2" in the asserts below: lowercased, with the space,
				// comma and "!" dropped.
				p.Type("Me, 2!");
				p.Click("Log in");
				Assert.Contains("Please Wait", p.Screen);
				lOther.Service(p, 30);
				Assert.Contains("log: connected successfully to 127.0.0.1:" + lServer.Port, p.Host);
				Assert.Contains("[cityscape1...1/20]", p.Screen);
				Other lThird = new Other(p, lServer.Port, "islands1");
				Assert.Contains("[islands1...1/20]", p.Screen);
				// Feeds the room list a room of 20 players directly. DownBut pages to it, shows it
				// as full and locked, and pushes cityscape1 off the page.
				MUSScript.gMUS.RoomsToLists(new Hashtable { { "hillscape1", 20 } });
				p.Click("DownBut");
				Assert.Contains("[hillscape1...FULL] (locked)", p.Screen);
				Assert.DoesNotContain("[cityscape1", p.Screen);
				p.Click("UpBut");
				p.Click("cityscape1...1/20");
				lOther.Service(p, 30);
				Assert.Contains("level: cityscape", p.Host);
				// Ann joined first as actor 1, so this player is actor 2.
				Assert.Equal(2, GameScript.gID);

				lOther.Peer.OpRaiseEvent(19, Where("Ann"), false);
				// Code 17 carries chat. It arrives with the name lowercased and the word "Crap"
				// masked as four asterisks.
				lOther.Peer.OpRaiseEvent(17, new Hashtable { { "talk", "Ann: hi Crap" } }, false);
				lOther.Service(p, 20);
				MUBirdScript lAnn = MUBirdScript.Find(1);
				Assert.NotNull(lAnn);
				Assert.Contains("Ann is here", p.Screen);
				Assert.Contains("ann: hi ****", p.Screen);
				Assert.Contains("Birds: Ann,", p.Screen);
				Assert.InRange((lAnn.transform.position - new Vector3(0, 5, 3)).magnitude, 0, 1.5f);

				// Height 6 lets the Space press drop a poo; Tab opens the chat line and Return
				// sends it. In the events received, key 245 holds the Hashtable payload and key
				// 254 the sender's actor number; code 11 with id 2 is this bird's poo.
				goodyScript.gPos = new Vector3(0, 6, 0);
				p.Press(KeyCode.Space);
				p.Press(KeyCode.Tab);
				p.Type("hey");
				p.Press(KeyCode.Return);
				lOther.Service(p, 20);
				Assert.Contains(lOther.Events, e => e.Code == 17 && (string)((Hashtable)e[245])["talk"] == "me2: hey");
				EventData lWhere = lOther.Events.FindLast(e => e.Code == 19);
				Assert.Equal("me2", ((Hashtable)lWhere[245])["name"]);
				Assert.Equal(2, (int)lWhere[254]);
				Assert.Contains(lOther.Events, e => e.Code == 11 && (int)((Hashtable)e[245])["id"] == 2);

				// A fresh position keeps Ann present. Her OpLeave then removes her bird and shows
				// her departure.
				lOther.Peer.OpRaiseEvent(19, Where("Ann"), false);
				lOther.Service(p, 5);
				Assert.NotNull(MUBirdScript.Find(1));
				lOther.Peer.OpLeave();
				lOther.Service(p, 20);
				Assert.Contains("Ann has departed", p.Screen);
				Assert.Null(MUBirdScript.Find(1));

				// Escape leaves the room and closes the connection. The 254 among Other's answers
				// is the reply to its own OpLeave.
				p.Press(KeyCode.Escape);
				lOther.Service(p, 20);
				Assert.Contains("log: connection closed", p.Host);
				Assert.Contains("[Multi-player]", p.Screen);
				Assert.Contains(lOther.Answers, a => a == 254);
				lOther.Peer.Disconnect();
			}
		}
		finally { lServer.Stop(); }
	}

	[Fact]
	public void WithNoServerStopBringsTheMenuBack()
	{
		using (Play p = new Play())
		{
			// A server is started and stopped at once to get a port where nothing listens. The 200
			// ms sleep gives the connection attempt time to fail while the wait screen stays up.
			LobbyServer lServer = new LobbyServer(0);
			int lPort = lServer.Port;
			lServer.Stop();
			MUSScript.pServer = "127.0.0.1:" + lPort;
			p.Click("Multi-player", "Pigeon");
			p.Type("abc");
			p.Click("Log in");
			Thread.Sleep(200);
			p.Frames(5);
			Assert.Contains("Please Wait", p.Screen);
			Assert.Contains(p.Host, l => l.StartsWith("log: Connection failed."));
			p.Click("Stop");
			Assert.Contains("[Multi-player]", p.Screen);
		}
	}

	[Fact]
	public void SharedEventsReachTheOtherPlayersThings()
	{
		LobbyServer lServer = new LobbyServer(0);
		try
		{
			using (Play p = new Play())
			{
				Other lOther = new Other(p, lServer.Port, "hillscape1");
				p.Click("Multi-player", "Robin");
				p.Type("Bo");
				p.Click("Log in");
				lOther.Service(p, 30);
				p.Click("hillscape1...1/20");
				lOther.Service(p, 30);
				lOther.Peer.OpRaiseEvent(19, Where("Ann"), false);
				lOther.Service(p, 10);

				// Events from Ann: 14 creates her nest, 15 moves the twig to (9, 0, 9) as taken by
				// her, and 11 drops her poo. That poo is counted either as a falling poo or as a
				// splat, depending on whether it has landed yet.
				Hashtable lNest = new Hashtable { { "action", "newnest" }, { "nestid", 1 }, { "state", 0 }, { "species", "Robin" }, { "px", "4" }, { "py", "0" }, { "pz", "4" }, { "rx", "0" }, { "ry", "0" }, { "rz", "0" } };
				lOther.Peer.OpRaiseEvent(14, lNest, false);
				lOther.Peer.OpRaiseEvent(15, new Hashtable { { "action", "gottwig" }, { "id", 1 }, { "px", "9" }, { "py", "0" }, { "pz", "9" }, { "norx", "0" }, { "nory", "1" }, { "norz", "0" } }, false);
				lOther.Peer.OpRaiseEvent(11, new Hashtable { { "id", 1 }, { "px", "0" }, { "py", "5" }, { "pz", "3" }, { "rx", "0" }, { "ry", "0" }, { "rz", "0" }, { "low", "0" } }, false);
				lOther.Service(p, 30);
				Assert.NotNull(NestScript.FindNest(1));
				Assert.Equal(new Vector3(9, 0, 9), twigScript.gThis.transform.position);
				Assert.Contains("Ann took the twig", p.Screen);
				Assert.Equal(1, Engine.Objects.Count(o => o.name == "PooSplat") + Play.Find<PooScript>().Count);
				// Ann's chick leaves her: it glides off for 10 s, and the life it earns is hers, not ours.
				Assert.Contains("Lives: 3", p.Screen);
				// Code 28 with "new" adds Ann's chick and "bye" turns it into a fledgling. The 12
				// rounds of 30 frames run 12 s, past the 10 s glide, and each round resends Ann's
				// position.
				lOther.Peer.OpRaiseEvent(28, new Hashtable { { "action", "new" }, { "chickid", 1 }, { "species", "Robin" }, { "px", "2" }, { "py", "0" }, { "pz", "2" } }, false);
				lOther.Service(p, 10);
				lOther.Peer.OpRaiseEvent(28, new Hashtable { { "action", "bye" }, { "chickid", 1 } }, false);
				for (int i = 0; i < 12; i++) { lOther.Peer.OpRaiseEvent(19, Where("Ann"), false); lOther.Service(p, 30); }
				Assert.Null(FledglingScript.Find(1));
				Assert.Contains("Lives: 3", p.Screen);
				// Code 18 with an empty table removes Ann's bird and her nest together.
				lOther.Peer.OpRaiseEvent(18, new Hashtable(), false);
				lOther.Service(p, 20);
				Assert.Null(MUBirdScript.Find(1));
				Assert.Null(NestScript.FindNest(1));

				// The twig is moved onto this bird through both its transform and its private
				// pPos, as Play.Put does. The pickup then sends a "gottwig" event (code 15) to the
				// other player.
				twigScript.gThis.transform.position = goodyScript.gPos;
				typeof(twigScript).GetField("pPos", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(twigScript.gThis, goodyScript.gPos);
				lOther.Service(p, 10);
				Assert.Contains(lOther.Events, e => e.Code == 15 && (string)((Hashtable)e[245])["action"] == "gottwig");
			}
		}
		finally { lServer.Stop(); }
	}
}
