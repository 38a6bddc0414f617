// Replacement for the Photon client library (ExitGames.Client.Photon), which no registry serves:
// the members that MUSScript calls, talking to the lobby server stand-in (stubs/LobbyServer) over
// TCP in the small wire format of Wire.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
	public enum DebugLevel : byte { OFF, ERROR, WARNING, INFO, ALL }

	public enum StatusCode
	{
		Connect = 1024, Disconnect = 1025, Exception = 1026, ExceptionOnConnect = 1023, SecurityExceptionOnConnect = 1022,
		TimeoutDisconnect = 1040, DisconnectByServerTimeout = 1041, DisconnectByServerUserLimit = 1042, DisconnectByServerLogic = 1043
	}

	public interface IPhotonPeerListener
	{
		void DebugReturn(DebugLevel level, string message);
		void OnOperationResponse(OperationResponse operationResponse);
		void OnStatusChanged(StatusCode statusCode);
		void OnEvent(EventData eventData);
	}

	public class EventData
	{
		public byte Code;
		public Dictionary<byte, object> Parameters;
		public object this[byte nKey] { get { return Parameters[nKey]; } }
	}

	public class OperationResponse
	{
		public byte OperationCode;
		public Dictionary<byte, object> Parameters;
		public object this[byte nKey] { get { return Parameters[nKey]; } }
	}

	// A frame: length, kind (0 operation, 1 response, 2 event), code, server time, parameters.
	// Values are ints, strings, bools, floats, bytes and Hashtables of them.
	public static class Wire
	{
		public static byte[] Pack(byte nKind, byte nCode, int nTime, Dictionary<byte, object> nParams)
		{
			MemoryStream lBody = new MemoryStream();
			BinaryWriter w = new BinaryWriter(lBody);
			w.Write(nKind); w.Write(nCode); w.Write(nTime); w.Write((short)nParams.Count);
			foreach (KeyValuePair<byte, object> p in nParams) { w.Write(p.Key); Put(w, p.Value); }
			byte[] lFrame = new byte[lBody.Length + 4];
			BitConverter.GetBytes((int)lBody.Length).CopyTo(lFrame, 0);
			lBody.ToArray().CopyTo(lFrame, 4);
			return lFrame;
		}

		static void Put(BinaryWriter w, object v)
		{
			switch (v)
			{
				case int i: w.Write('i'); w.Write(i); break;
				case string s: w.Write('s'); w.Write(s); break;
				case bool b: w.Write('b'); w.Write(b); break;
				case float f: w.Write('f'); w.Write(f); break;
				case byte y: w.Write('y'); w.Write(y); break;
				case Hashtable h:
					w.Write('h'); w.Write((short)h.Count);
					foreach (DictionaryEntry e in h) { Put(w, e.Key); Put(w, e.Value); }
					break;
				default: w.Write('n'); break;
			}
		}

		static object Get(BinaryReader r)
		{
			switch (r.ReadChar())
			{
				case 'i': return r.ReadInt32();
				case 's': return r.ReadString();
				case 'b': return r.ReadBoolean();
				case 'f': return r.ReadSingle();
				case 'y': return r.ReadByte();
				case 'h':
					Hashtable h = new Hashtable();
					for (int n = r.ReadInt16(); n > 0; n--) { object k = Get(r); h[k] = Get(r); }
					return h;
				default: return null;
			}
		}

		// Reads one frame; false at the end of the stream.
		public static bool Read(Stream nStream, out byte nKind, out byte nCode, out int nTime, out Dictionary<byte, object> nParams)
		{
			BinaryReader r = new BinaryReader(nStream);
			nKind = nCode = 0; nTime = 0; nParams = null;
			byte[] lLength = r.ReadBytes(4);
			if (lLength.Length < 4) return false;
			BinaryReader b = new BinaryReader(new MemoryStream(r.ReadBytes(BitConverter.ToInt32(lLength, 0))));
			nKind = b.ReadByte(); nCode = b.ReadByte(); nTime = b.ReadInt32();
			nParams = new Dictionary<byte, object>();
			for (int n = b.ReadInt16(); n > 0; n--) { byte k = b.ReadByte(); nParams[k] = Get(b); }
			return true;
		}
	}

	// Incoming messages wait in a queue until the caller dispatches them on its own thread.
	public class LiteLobbyPeer
	{
		IPhotonPeerListener pListener;
		TcpClient pClient;
		Queue<Action> pIncoming = new Queue<Action>();
		List<byte[]> pOutgoing = new List<byte[]>();
		bool pConnected, pClosing;
		int pTimeOffset;

		public LiteLobbyPeer(IPhotonPeerListener nListener) { pListener = nListener; }

		public int ServerTimeInMilliSeconds { get { return Environment.TickCount + pTimeOffset; } }

		void Arrive(Action nCall) { lock (pIncoming) pIncoming.Enqueue(nCall); }

		public bool Connect(string nAddress, string nApp)
		{
			string[] lParts = nAddress.Split(':');
			pClosing = false;
			pClient = new TcpClient();
			new Thread(() => Receive(lParts[0], int.Parse(lParts[1]))) { IsBackground = true }.Start();
			return true;
		}

		void Receive(string nHost, int nPort)
		{
			try { pClient.Connect(nHost, nPort); }
			catch (Exception)
			{
				Arrive(() => pListener.OnStatusChanged(StatusCode.ExceptionOnConnect));
				Arrive(() => pListener.OnStatusChanged(StatusCode.Disconnect));
				return;
			}
			pConnected = true;
			Arrive(() => pListener.OnStatusChanged(StatusCode.Connect));
			try
			{
				while (Wire.Read(pClient.GetStream(), out byte lKind, out byte lCode, out int lTime, out Dictionary<byte, object> lParams))
				{
					pTimeOffset = lTime - Environment.TickCount;
					if (lKind == 1) Arrive(() => pListener.OnOperationResponse(new OperationResponse { OperationCode = lCode, Parameters = lParams }));
					else Arrive(() => pListener.OnEvent(new EventData { Code = lCode, Parameters = lParams }));
				}
			}
			catch (Exception) { }
			if (!pClosing)
			{
				pConnected = false;
				Arrive(() => pListener.OnStatusChanged(StatusCode.Disconnect));
			}
		}

		bool Send(byte nCode, Dictionary<byte, object> nParams)
		{
			lock (pOutgoing) pOutgoing.Add(Wire.Pack(0, nCode, 0, nParams));
			return true;
		}

		public void SendOutgoingCommands()
		{
			lock (pOutgoing)
			{
				if (!pConnected) return;
				try { foreach (byte[] lFrame in pOutgoing) pClient.GetStream().Write(lFrame, 0, lFrame.Length); }
				catch (Exception) { }
				pOutgoing.Clear();
			}
		}

		public bool DispatchIncomingCommands()
		{
			Action lCall;
			lock (pIncoming)
			{
				if (pIncoming.Count == 0) return false;
				lCall = pIncoming.Dequeue();
			}
			lCall();
			return true;
		}

		public void Service()
		{
			SendOutgoingCommands();
			while (DispatchIncomingCommands()) ;
		}

		public bool OpJoin(string nLobby) { return Send(255, new Dictionary<byte, object> { { 255, nLobby } }); }

		/// <summary>
		/// The props and broadcast arguments are never sent in this stub, whereas Photon passes the
		/// joining player's properties to the room and can broadcast them to the other players.
		/// </summary>
		public bool OpJoinFromLobby(string nRoom, string nLobby, Hashtable nProps, bool nBroadcast)
		{
			return Send(255, new Dictionary<byte, object> { { 255, nRoom }, { 242, nLobby } });
		}

		/// <summary>
		/// The reliable flag is ignored and every event goes over the one TCP stream, whereas
		/// Photon sends unreliable events without acknowledging or resending them.
		/// </summary>
		public bool OpRaiseEvent(byte nCode, Hashtable nData, bool nReliable)
		{
			return Send(253, new Dictionary<byte, object> { { 244, nCode }, { 245, nData } });
		}

		public bool OpLeave() { return Send(254, new Dictionary<byte, object>()); }

		public void Disconnect()
		{
			SendOutgoingCommands();
			pClosing = true;
			if (pConnected) Arrive(() => pListener.OnStatusChanged(StatusCode.Disconnect));
			pConnected = false;
			pClient?.Close();
		}

		public void StopThread() { pClient?.Close(); }
	}
}
