/*
 * Connects the game to a Photon LiteLobby server and relays multiplayer state in both directions.
 * ConnectServer builds the room table and a fresh peer, and the peer's status callback then joins
 * the lobby. JoinRoom moves into a chosen room, and the join response switches the game into play.
 * Outbound, the static Submit methods raise numbered events that carry hashtables; inbound,
 * OnEvent looks up the sending bird by its actor number and hands the hashtable to the matching
 * game script. Update pumps the peer about ten times a second, and that pumping is when queued
 * sends go out and callbacks fire.
 */
using System;
using System.Collections;
using System.Threading;

using UnityEngine;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;
using ExitGames.Client.Photon;
using Hashtable = System.Collections.Hashtable;

using System.Globalization;

/// <summary>
/// Registered as the peer's listener in SetupMUS, so Photon calls OnEvent, OnOperationResponse and
/// OnStatusChanged on the instance held in gMUS.
/// </summary>
public class MUSScript : MonoBehaviour, IPhotonPeerListener
{
	//IF YOU EVER WANT DIFFERENT SERVERS, CHANGE THIS!
	public static string pServer = "203.0.113.10:5055"; // or use IP of your server, eg. "127.0.0.1:9090";

	/// <summary>
	/// Used both for the lobby joined on connect and for the lobby each game room is attached to in
	/// JoinRoom, so the two calls share one name.
	/// </summary>
	public const string LobbyForGame = "flylikeabird_lobby"; // use whatever you like. would be a good idea to use some string from the game, to make the app id more uniquie.

	//IF YOU WISH TO INCREASE MAX PLAYERS, CHANGE THIS!
	private const int pMaxPlayers = 20;

	/// <summary>
	/// Number of room names fillRooms generates; RoomsToLists drops counts for any room name
	/// outside this set.
	/// </summary>
	private const int pMaxRooms = 24;

	/// <summary>
	/// Codes 251 to 255 are the room-list and lobby codes; 254 and 255 are matched both as event
	/// codes in OnEvent and as operation codes in OnOperationResponse.
	/// </summary>
	private const byte RLUPDATE = 251;      //event for updating room list
	private const byte RLSTART = 252;      //event for updating room list

	private const byte PLAYPROPSCHANGED = 253;

	private const byte LEAVEROOM = 254;      //opcode for leaving room event - true in game
	private const byte JOINROOM = 255;       //opcode for joining room event - false in game

	/// <summary>
	/// Each Submit method raises one of these codes and OnEvent switches on the same value, so
	/// every code must be unique and the same on all clients.
	/// </summary>
	private const byte POO = 11;             //1k event for pooing
	private const byte EGG = 12;             //1k event for laying eggs
	private const byte FOOD = 13;             //1k event for changing food state	
	private const byte NEST = 14;             //1k event for updating nest
	private const byte TWIG = 15;             //1k event for creating twigs
	private const byte OUCH = 16;             //1k event for hurt birds
	private const byte TALK = 17;             //1k event for teehee
	private const byte DEAD = 18;             //1k event for death

	private const byte WHERE = 19;          //1k event for where I am

	private const byte GOTCHA = 21;         //1k event for hit folk
	private const byte FOLK = 22;           //1k event for folk info
	private const byte FOLKHURT = 23;       //1k event for nest's hurt
	private const byte BINRAKE = 24;         //1k event for rubbish bins

	private const byte FOODVEG = 25;             //1k event for changing food state	
	private const byte FOODMEAT = 26;             //1k event for changing food state	

	private const byte CHICK = 27;             //1k event for chick found
	private const byte FLEDGLING = 28;             //1k event for flegling found

	/// <summary>
	/// Set in Start; SetupMUS dereferences it, so ConnectServer needs Start to have run first.
	/// </summary>
	public static MUSScript gMUS;

	/// <summary>
	/// Free-form state string. The join response tests it for "joininglobby" to tell a lobby join
	/// from a game join, so the exact spellings matter.
	/// </summary>
	private static string STATE_CURRENT;   //main connection state of program (doesn't cover stuff like sent through OpResponses)

	/// <summary>
	/// Null until SetupMUS runs. Update returns early while it is null, but the Submit and leave
	/// methods use it directly.
	/// </summary>
	private static LiteLobbyPeer Peer; 	//my main interface connection to 

	/// <summary>
	/// Refreshed by GetServerTime after every operation response.
	/// </summary>
	public static long gOldServerTime;

	public enum ServerStates : byte                //things server can be thinking
	{
		Offline,             // not connected at all
		OutsideOfRooms,      // connected, but outside of rooms - not in a room
		JoiningLobbyRoom,           // we are entering the lobby
		InLobbyRoom,                // in the lobby, seeing list of games that exist
		JoiningChatRoom,     // in progress of entering a game
		InChatRoom,          // in a game, play boy
	};

	public string asid;

	/// <summary>
	/// Parallel arrays that share an index: fillRooms builds them, RoomsToLists updates the counts,
	/// and ShowRooms and JoinRoom read them.
	/// </summary>
	private static string[] pRoomIDs;
	private static int[] pRoomCounts;
	private static int pRoomNum = 0;

	/// <summary>
	/// Set true by the game-room join response and false on disconnect; TotalLeave loops until it
	/// turns false.
	/// </summary>
	private static bool isInGame = false;          //whether we are in game right now;
	/// <summary>
	/// Time.time of the last pump, used for the 0.1 second throttle in Update.
	/// </summary>
	private static float lastSend = 0.0f;
	/// <summary>
	/// Passed to every OpRaiseEvent. It starts false and nothing in this class sets it.
	/// </summary>
	private static bool reliable = false;
	/// <summary>
	/// When true, the next Update pumps the peer regardless of the throttle; the flag is then
	/// cleared.
	/// </summary>
	private static bool sendInstantly = false;

	private GUISkin pSkin;

	public static float gMUSSteps = 5.0f;

	/// <summary>
	/// Keeping Update running while the window is unfocused keeps the peer serviced.
	/// DontDestroyOnLoad keeps this listener alive across scene loads, such as the title load in
	/// leaveroom.
	/// </summary>
	void Start()
	{
		gMUS = this;
		Application.runInBackground = true; // don't change this. or server will be sadge
		DontDestroyOnLoad(this);
	}
	void Update()
	{
		switch( STATE_CURRENT)
		{
			case "joininglobby":
			break;

			case "joined":
			// "joined" comes from the game-room join response and becomes "recieving" on the next
			// frame.
			STATE_CURRENT = "recieving";
			break;

			case "can't connect":
				isInGame = false;
			break;
		}

		float now = Time.time;
		if (MUSScript.Peer == null)
		{
			return;
		}
		// Throttle example: at 60 fps, frames are about 0.0167 seconds apart, so the peer is
		// pumped roughly every sixth or seventh frame.
		if (sendInstantly || (now - lastSend > 0.1f))
		{
			sendInstantly = false;
			lastSend = now;

			// Queued outgoing events are sent first. The dispatch loop then runs the callbacks on
			// the main thread, and DispatchIncomingCommands returns true while more commands
			// remain.
			MUSScript.Peer.SendOutgoingCommands();
			while (MUSScript.Peer.DispatchIncomingCommands()); //Dispatch until everything is Dispatched...
		}
	}

	/// <summary>
	/// Receivers compare "hitid" with their own GameScript.gID to decide whether they were the one
	/// hit.
	/// </summary>
	public static void SubmitGotcha(int nID, string nHitBy)
	{
		Hashtable evData = new Hashtable();
		evData.Add("hitid", nID);
		evData.Add("hitby", nHitBy);

		MUSScript.Peer.OpRaiseEvent(GOTCHA, evData, MUSScript.reliable);
	}			
	/// <summary>
	/// On receivers, the message text is shown as feedback, and two exact phrases also hurt the
	/// sender's bird, so the strings must match the checks in OnEvent.
	/// </summary>
	public static void SubmitBinRake(string nmessage, int nID)
	{
		Hashtable evData = new Hashtable();
		evData.Add("event", nmessage);
		evData.Add("binid", nID);

		MUSScript.Peer.OpRaiseEvent(BINRAKE, evData, MUSScript.reliable);
	}			
	public static void SubmitTalk(string nmessage)
	{
		Hashtable evData = new Hashtable();
		evData.Add("talk", nmessage);

		MUSScript.Peer.OpRaiseEvent(TALK, evData, MUSScript.reliable);
	}			
	/// <summary>
	/// Hashtable submitters send the table as given; receivers add "birdid" from the sender's actor
	/// number.
	/// </summary>
	public static void SubmitFolk(Hashtable nData)
	{
		MUSScript.Peer.OpRaiseEvent(FOLK, nData, MUSScript.reliable);
	}			
	public static void SubmitFolkHurt(Hashtable nData)
	{
		MUSScript.Peer.OpRaiseEvent(FOLKHURT, nData, MUSScript.reliable);
	}			
	/// <summary>
	/// Carries no data; receivers remove the bird and folk found by the sender's number.
	/// </summary>
	public static void SubmitDead()
	{
		Hashtable evData = new Hashtable();
		MUSScript.Peer.OpRaiseEvent(DEAD, evData, MUSScript.reliable);
	}			
	public static void SubmitOuch(Hashtable nData)
	{
		MUSScript.Peer.OpRaiseEvent(OUCH, nData, MUSScript.reliable);
	}			
	public static void SubmitNest(Hashtable nData)
	{
		MUSScript.Peer.OpRaiseEvent(NEST, nData, MUSScript.reliable);
	}			
	public static void SubmitEgg(Hashtable nData)
	{
		MUSScript.Peer.OpRaiseEvent(EGG, nData, MUSScript.reliable);
	}			
	
	public static void SubmitFledgling(Hashtable nData)
	{
		MUSScript.Peer.OpRaiseEvent(FLEDGLING, nData, MUSScript.reliable);
	}			
	public static void SubmitChick(Hashtable nData)
	{
		MUSScript.Peer.OpRaiseEvent(CHICK, nData, MUSScript.reliable);
	}			
	public static void SubmitTwig(Hashtable nData)
	{
		MUSScript.Peer.OpRaiseEvent(TWIG, nData, MUSScript.reliable);
	}			
	public static void SubmitPoo(Hashtable nData)
	{
		MUSScript.Peer.OpRaiseEvent(POO, nData, MUSScript.reliable);
	}			
	public static void SubmitWhere(Hashtable nData)
	{
		MUSScript.Peer.OpRaiseEvent(WHERE, nData, MUSScript.reliable);
	}			
	public static void SubmitFood(Hashtable nData)
	{
		MUSScript.Peer.OpRaiseEvent(FOOD, nData, MUSScript.reliable);
	}			
	public static void SubmitFoodVeg(Hashtable nData)
	{
		MUSScript.Peer.OpRaiseEvent(FOODVEG, nData, MUSScript.reliable);
	}			
	public static void SubmitFoodMeat(Hashtable nData)
	{
		MUSScript.Peer.OpRaiseEvent(FOODMEAT, nData, MUSScript.reliable);
	}			
	/// <summary>
	/// Replays the local player's nest, and then its egg or else its chick, as "new" events, so a
	/// newly seen player can build them. It looks each one up by the player's own gID, and an egg
	/// takes precedence over a chick.
	/// </summary>
	public static void SubmitAboutMe()
	{
		NestScript vThisNest =  NestScript.FindNest(GameScript.gID);

		if (vThisNest != null)
		{
			vThisNest.PrepareSubmit("newnest");

			EggScript vThisEgg = EggScript.Find(GameScript.gID);
			if (vThisEgg != null)
			{
				vThisEgg.PrepareSubmit("newegg");
			}
			else
			{
				ChickScript vThisChick = ChickScript.Find(GameScript.gID);
				if (vThisChick != null)
				{
					vThisChick.PrepareSubmit("newchick");
				}
			}
		}
	}

	/// <summary>
	/// Loads the title scene, then asks the server to leave; the LEAVEROOM response then
	/// disconnects the peer.
	/// </summary>
	public static void leaveroom()
	{
		Application.LoadLevel("titles");
		Peer.OpLeave();
		STATE_CURRENT = "leaving";
	}
	/// <summary>
	/// fillRooms reads GameScript.gLandScapes, so those must be loaded first. A new peer is created
	/// on each call, so a reconnect starts fresh.
	/// </summary>
	public static void SetupMUS()
	{
		gMUS.fillRooms(pMaxRooms);

		MUSScript.Peer = new LiteLobbyPeer(gMUS);
		STATE_CURRENT = "noname";
		isInGame = false;
	}
	public void DebugReturn(DebugLevel level, string message)
	{

	}

	public virtual void OnEvent(EventData photonEvent)
	{
		// Parameter 254 carries the sender's actor number and parameter 245 carries the sender's
		// hashtable.
		int vBirdNum = 0;

		MUBirdScript otherBird = null;
		folkScript otherFolk = null;

		// Defaults to an empty table, so events without data give null lookups instead of a null
		// table.
		Hashtable vParams = new Hashtable();

		if (photonEvent.Parameters.ContainsKey(254))
		{
			vBirdNum = (int)photonEvent[254];
			otherBird = MUBirdScript.Find( vBirdNum);
			otherFolk = folkScript.FindFolk( vBirdNum);
		}

		//Mandatory data sent back:
		if (photonEvent.Parameters.ContainsKey(245))
		{
			vParams = (Hashtable)photonEvent[245];
			// Senders must not include their own "birdid" key, because Hashtable.Add throws on a
			// duplicate key.
			vParams.Add("birdid", vBirdNum);
		}

		byte thecode = photonEvent.Code;

		// When the sender has no bird yet, only WHERE creates one; other game events from it are
		// dropped. Room-list events also take this branch.
		if (otherBird == null)
		{
			if (thecode == WHERE) //interrogate
			{
				// Creates the bird, then answers with our own nest so the newcomer sees it.
				MUBirdScript.NewMUBird( vParams);
				MUSScript.SubmitAboutMe();
			}
			else if (thecode == RLUPDATE)
			{
				RoomsToLists( vParams);
			}
			else if (thecode == RLSTART)
			{
				RoomsToLists( vParams);
			}
			else if (thecode == JOINROOM)
			{
				//silence was golden
			}
			else if (thecode == PLAYPROPSCHANGED)
			{
				//silence was golden
			}

			// Any folk stored under an unknown sender's number is removed.
			if (otherFolk != null)
			{
				otherFolk.Die();
			}
		}
		else
		{
			string otherUserName = otherBird.pName;
			switch(thecode)
			{
				case FOLK:
				if (otherFolk == null)
				{
					// Created when missing, then updated in either case.
					otherFolk = folkScript.NewFolk( vParams);
				}
				otherFolk.NewData(vParams);
				break;


				case FOLKHURT:
					folkScript vFolk = folkScript.FindFolk( (int)vParams["folkid"]);
					if (vFolk != null)
					{
						vFolk.Hurt();
					}

					// Example: a name of "Sky", a hitby of "poo" and a type of "car" give "Sky
					// just pooed on a car".
					goodyScript.Feedback( otherBird.pName+" just "+vParams["hitby"]+"ed on a "+vParams["type"]);
				break;


				case TALK:
					otherBird.Talk();
					string vTalker = ""+vParams["talk"];

					// Incoming chat is filtered before it is shown.
					vTalker = ProfanityScript.CleanRudeness(vTalker);
					
					goodyScript.Feedback(vTalker);
				break;

				case WHERE:
					otherBird.NewStuff(vParams);
				break;

				case POO:
				PooScript.NewPoo( vParams);
				break;

				case NEST:
					int vNestID = (int)vParams["nestid"];
					NestScript vNest =  NestScript.FindNest( vNestID);
					if (vNest == null)
					{
						// NewNest sets the state to 0, so the NewData call that follows restores
						// the sent state and applies the action.
						vNest = NestScript.NewNest( vParams);
					}

					vNest.NewData( vParams);
				break;

				case FOOD:
					FoodScript.gThis.NewStuff( vParams);
				break;

				case FOODVEG:
					FoodVegScript.gThis.NewStuff( vParams);
				break;

				case FOODMEAT:
					FoodMeatScript.gThis.NewStuff( vParams);
				break;
				
				case EGG:
					int vEggID = (int)vParams["eggid"];
					EggScript thisEgg = EggScript.Find( vEggID);
					if (thisEgg == null)
					{
						// Unlike nests, eggs are either created or updated, never both.
						EggScript.NewEgg( vParams);
					}
					else
					{
						thisEgg.NewData( vParams);
					}
				break;

				case CHICK:
					int vChickID = (int)vParams["chickid"];
					ChickScript thisChick = ChickScript.Find( vChickID);
					if (thisChick == null)
					{
						ChickScript.NewChick( vParams);
					}
					else
					{
						thisChick.NewData( vParams);
					}
				break;

				case FLEDGLING:
					// Fledgling events reuse the "chickid" key.
					int vFledglingID = (int)vParams["chickid"];
					FledglingScript thisFledgling = FledglingScript.Find( vFledglingID);
					if (thisFledgling == null)
					{
						FledglingScript.NewFledgling( vParams);
					}
					else
					{
						thisFledgling.NewData( vParams);
					}
				break;

		
				case TWIG:
				twigScript.gThis.NewStuff(vParams);
				break;

				case GOTCHA:
					int vID = (int)vParams["hitid"];
					string vByWho = (string)vParams["hitby"];
					// A hit on the local player shows as the player's own hurt message; a hit on
					// another known bird hurts that bird and reports it.
					if (vID == GameScript.gID)
					{
						goodyScript.Hurt( "got "+vByWho+ " on by "+otherUserName);
					}
					else
					{
						MUBirdScript vHitBird = MUBirdScript.Find( vID);
						if (vHitBird != null)
						{
							vHitBird.Hurt();
							goodyScript.Feedback(otherUserName+" "+vByWho+ " on "+vHitBird.pName);
						}
					}
				break;

				case BINRAKE:
					int vBinID = (int)vParams["binid"];

					BinScript.TriggerBin( vBinID);

					string vAction = (string)vParams["event"];
					// These exact phrases, sent through SubmitBinRake, also hurt the sender's
					// bird.
					if (vAction == "got caught on some string" || vAction == "got caught on some plastic")
					{
						otherBird.Hurt();
					}

					goodyScript.Feedback(otherUserName+" "+vAction+" from a bin");
				break;


				case OUCH:
					otherBird.Hurt();
				break;

				case DEAD:
					if (otherBird != null)
					{
						otherBird.Die();
					}
					if (otherFolk != null)
					{
						otherFolk.Die();
					}

				break;

				// When received as an event, this removes the departing player's bird and folk.
				case LEAVEROOM:
					if (otherBird != null)
					{
						otherBird.Die();
					}
					if (otherFolk != null)
					{
						otherFolk.Die();
					}

				break;
			}
		}
	}

	//opcode is the response to specific calls you sent to the server, such as connection response to previous connection calls
	public virtual void OnOperationResponse(OperationResponse operationResponse)
	{
		// Responses to the peer's own requests; every response then refreshes the server time.
		switch (operationResponse.OperationCode)
		{
			case JOINROOM:

				// Our actor number becomes gID. Other clients see the same number as the sender
				// key and as our nest id. In state "joininglobby" this response was the lobby
				// join; otherwise it was the game-room join.
				GameScript.gID = (int)operationResponse[254];
				if (MUSScript.STATE_CURRENT == "joininglobby")
				{
					GameScript.gState = "Choose Room";
				}
				else
				{
					GameScript.gState = "Start game";
					isInGame = true;
					MUSScript.STATE_CURRENT = "joined";
				}
			break;

			case LEAVEROOM:
				// After leaving a room the peer disconnects; the Disconnect status later clears
				// isInGame.
				MUSScript.Peer.Disconnect();
				STATE_CURRENT = "disconnecting";
			break;
		}
		GetServerTime();
	}
	
	/// <summary>
	/// Logs each entry as "(type)key=(type)value*" on one line; a null table logs nothing.
	/// </summary>
	public static void HashtableToConsole(Hashtable neutronEvent)
	{
		if (neutronEvent == null) return;
		string thehash = string.Empty;
		foreach (object key in neutronEvent.Keys)
		{
			thehash = thehash + "(" + key.GetType() + ")" + key + "=(" + neutronEvent[key].GetType() + ")" + neutronEvent[key] + "*";
		}
		Debug.Log("thehash=" + thehash);
	}
	
	/// <summary>
	/// Returns a window of display rows and pulls the start back if the window would run past the
	/// end. Example: with 24 rooms, an index of 22 and a count of 5 give 27, which is over 24, so
	/// the start becomes 19 and rows 19 to 23 are shown as "name...n/20" or "name...FULL".
	/// </summary>
	public static string[] ShowRooms( int nIndex, int nHowmany)
	{
		if (nIndex + nHowmany > pRoomIDs.Length)
		{
			nIndex = pRoomIDs.Length-nHowmany;
		}

		string[] pRooms = new string[nHowmany];
		for( int i = nIndex; i < nHowmany+nIndex; i++)
		{
			string nRooms = string.Empty;
			// Any slot past the end of the table stays an empty string.
			if (i < pRoomIDs.Length)
			{
				if (pRoomCounts[i] < pMaxPlayers)
				{
					nRooms = pRoomIDs[i]+"..."+pRoomCounts[i]+"/"+ pMaxPlayers;
				}
				else
				{
					nRooms = pRoomIDs[i]+"...FULL";
				}
			}
			pRooms[i-nIndex] = nRooms;
		}
		return pRooms;
	}

	//get room-list (room-name) and respective number of players
	//called from update on opcode to update room list
	public void RoomsToLists(Hashtable neutronEvent)
	{
		// Keys are room names and values are player counts. Names not in the table are ignored,
		// and rooms missing from the event keep their old count.
		foreach (object key in neutronEvent.Keys)
		{
			string vRoomID = string.Empty+key;
			// Convert.ToInt32 accepts whatever numeric type the server sends.
			int vCount = Convert.ToInt32(neutronEvent[key]);
			for (int i = 0; i < pRoomIDs.Length; i++)
			{
				if (pRoomIDs[i] == vRoomID)
				{
					pRoomCounts[i] = vCount;
				}
			}
		}
	}

	//get them rooms
	private void fillRooms( int nLength)
	{
		// Names cycle through the landscapes, and the number rises after each full cycle. Example:
		// with three landscapes, the first names are landscape 0, 1 and 2 each followed by 1, then
		// each followed by 2.
		pRoomIDs = new string[nLength];
		pRoomCounts = new int[nLength];

		int pRoomByNum = 1;
		for (int i =0; i < pRoomIDs.Length; i++)
		{
			int vLandCount = GameScript.gLandScapes.Length;

			int vLandNum = i % vLandCount;
			
			String vLandScape = GameScript.gLandScapes[vLandNum];
			
			pRoomIDs[i] = string.Empty+vLandScape+pRoomByNum;
			pRoomCounts[i] = 0;
			if (vLandNum == vLandCount-1)
			{
				pRoomByNum++;
			}
		}
	}

	/// <summary>
	/// Selects the landscape whose name appears in the room id; when several match, the last one
	/// wins. The state "joining" makes the join response treat this as a game join.
	/// </summary>
	public static void JoinRoom(int nRoomNum)
	{
		pRoomNum = nRoomNum;
		string vRoomID = pRoomIDs[pRoomNum];

		for(int i =0; i < GameScript.gLandScapes.Length; i++)
		{
			if ( FrontMenuScript.ContainsString(vRoomID, GameScript.gLandScapes[i]))
			{
				GameScript.gLandScape = GameScript.gLandScapes[i];
			}
		}

		Peer.OpJoinFromLobby(pRoomIDs[pRoomNum], LobbyForGame, null, false);
		MUSScript.STATE_CURRENT = "joining";
	}
	
	//leave da room babay
	public static void LeaveRoom()
	{
		Peer.OpLeave();
		TotalLeave();
	}
	
	public static void TotalLeave()
	{
		Peer.Disconnect();

		// Service sends and dispatches commands, so OnStatusChanged can run inside this loop and
		// set isInGame to false.
		while(isInGame == true)
		{
			Peer.Service();
		}
		Peer.StopThread();
	}
	
	/// <summary>
	/// Connecting is asynchronous: the result arrives through OnStatusChanged while Update pumps
	/// the peer.
	/// </summary>
	public static void ConnectServer()
	{
		SetupMUS();

		Peer.Connect( pServer, "LiteLobby");
		STATE_CURRENT = "connecting";
		GameScript.gState = STATE_CURRENT;
	}
	

	/// <summary>Called by photon, when the state of the connection is changed.</summary>
	public virtual void OnStatusChanged(StatusCode statusCode)
	{
		switch (statusCode)
		{
			case StatusCode.Connect:
				Debug.Log ("connected successfully to " + pServer);
				// Joining the lobby produces a JOINROOM response, which sets the game state to
				// "Choose Room".
				Peer.OpJoin( LobbyForGame);
				STATE_CURRENT = "joininglobby";
			break;
			case StatusCode.Disconnect:
				Debug.Log ("connection closed");
				STATE_CURRENT = "disconnected";
				// Clearing this flag releases the wait loop in TotalLeave.
				isInGame = false;
				break;
			case StatusCode.ExceptionOnConnect:
				Debug.Log ("Connection failed.\nIs the server online? Firewall open?");
				break;
			case StatusCode.SecurityExceptionOnConnect:
				Debug.Log ("Security Exception on connect.\nMost likely, the policy request failed.\nIs Photon and the Policy App running?");
				break;
			case StatusCode.Exception:
				Debug.Log ("Communication terminated by Exception.\nProbably the server shutdown locally.\nOr the network connection terminated.");
				break;
			case StatusCode.TimeoutDisconnect:
				Debug.Log ("Disconnect due to timeout.\nProbably the server shutdown locally.\nOr the network connection terminated.");
				break;
			case StatusCode.DisconnectByServerTimeout:
				Debug.Log ("Timeout Disconnect by server.\nThe server did not get responses in time.");
				break;
			case StatusCode.DisconnectByServerLogic:
				Debug.Log ("Disconnect by server.\nThe servers logic (application) disconnected this client for some reason.");
				break;
			case StatusCode.DisconnectByServerUserLimit:
				Debug.Log ("Server reached it's user limit.\nThe server is currently not accepting connections.\nThe license does not allow it.");
				break;
			default:
				Debug.Log ("StatusCode not handled: " + statusCode );
				break;
		}
	}

	/// <summary>
	/// en-US parsing reads "1.5" the same under any machine locale. Only x is tested: an empty x
	/// gives a zero vector, and otherwise all three parts are parsed.
	/// </summary>
	public static Vector3 StringToVector3(string nX, string nY, string nZ)
	{	
		CultureInfo mypref = new CultureInfo("en-US");

		Vector3 pos = new Vector3(0,0,0);
		if (nX != string.Empty)
		{				
			pos.x = Single.Parse(nX, mypref);
			pos.y = Single.Parse(nY, mypref);
			pos.z = Single.Parse(nZ, mypref);
		}
		else
		{
			Debug.Log("bummer in vectorland");
		}

		return pos;
	}
	
	public static float StringToFloat(string nNum)
	{	
		CultureInfo mypref = new CultureInfo("en-US");
		return Single.Parse(nNum, mypref);
	}	
	
	/// <summary>
	/// Formats with en-US so that StringToFloat and StringToVector3 can read the value back.
	/// </summary>
	public static string FloatToString(float nNum)
	{	
		CultureInfo mypref = new CultureInfo("en-US");
		return nNum.ToString(mypref);
	}	

	/// <summary>
	/// Adds three keys built from the prefix, such as "px", "py" and "pz" for "p", which NewNest
	/// reads. It fills and returns the same table.
	/// </summary>
	public static Hashtable VecToHash(Hashtable nData, Vector3 nVec, String nString)
	{
		CultureInfo mypref = new CultureInfo("en-US");

		nData.Add(nString+"x", nVec.x.ToString(mypref));
		nData.Add(nString+"y", nVec.y.ToString(mypref));
		nData.Add(nString+"z", nVec.z.ToString(mypref));
		return nData;
	}

	/// <summary>
	/// Reads the peer's estimate of server time in milliseconds and caches it in gOldServerTime.
	/// </summary>
	public static long GetServerTime()
	{
		gOldServerTime = Peer.ServerTimeInMilliSeconds;
		return gOldServerTime;
	}
}
