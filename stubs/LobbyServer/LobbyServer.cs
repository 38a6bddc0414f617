// Stand-in for the game's Photon "LiteLobby" server, which can't be had here: a console program
// that binds 127.0.0.1 only. It keeps a lobby of rooms, hands out actor numbers and relays raised
// events to the others in a room.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;

public class LobbyServer
{
	class Client
	{
		public TcpClient Socket;
		public int Actor;
		public string Lobby, Room;
	}

	TcpListener pListener;
	List<Client> pClients = new List<Client>();
	int pNextActor = 1;
	int pStart = Environment.TickCount;

	public int Port { get { return ((IPEndPoint)pListener.LocalEndpoint).Port; } }

	public static void Main(string[] nArgs)
	{
		LobbyServer lServer = new LobbyServer(nArgs.Length > 0 ? int.Parse(nArgs[0]) : 5055);
		Console.WriteLine("lobby server listening on 127.0.0.1:" + lServer.Port);
		Thread.Sleep(Timeout.Infinite);
	}

	public LobbyServer(int nPort)
	{
		pListener = new TcpListener(IPAddress.Loopback, nPort);
		pListener.Start();
		new Thread(Accept) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		pListener.Stop();
		lock (pClients) foreach (Client c in pClients) c.Socket.Close();
	}

	void Accept()
	{
		try
		{
			while (true)
			{
				Client lClient = new Client { Socket = pListener.AcceptTcpClient() };
				// Actor numbers here count connections over the whole server, from 1, and are
				// never reused. Photon numbers actors per room as they join.
				lock (pClients) { lClient.Actor = pNextActor++; pClients.Add(lClient); }
				new Thread(() => Serve(lClient)) { IsBackground = true }.Start();
			}
		}
		catch (Exception) { }
	}

	void Serve(Client nClient)
	{
		try
		{
			while (Wire.Read(nClient.Socket.GetStream(), out byte lKind, out byte lCode, out int lTime, out Dictionary<byte, object> lParams))
			{
				lock (pClients) Handle(nClient, lCode, lParams);
			}
		}
		catch (Exception) { }
		lock (pClients)
		{
			Leave(nClient);
			pClients.Remove(nClient);
		}
		nClient.Socket.Close();
	}

	void Handle(Client nClient, byte nCode, Dictionary<byte, object> nParams)
	{
		switch (nCode)
		{
			case 255:
				if (nParams.ContainsKey(242))
				{
					nClient.Lobby = (string)nParams[242];
					nClient.Room = (string)nParams[255];
					Send(nClient, 1, 255, new Dictionary<byte, object> { { 254, nClient.Actor } });
					foreach (Client c in Others(nClient)) Send(c, 2, 255, new Dictionary<byte, object> { { 254, nClient.Actor } });
					Counts(nClient.Lobby, null);
				}
				else
				{
					nClient.Lobby = (string)nParams[255];
					nClient.Room = null;
					Send(nClient, 1, 255, new Dictionary<byte, object> { { 254, nClient.Actor } });
					Send(nClient, 2, 252, new Dictionary<byte, object> { { 245, RoomCounts(nClient.Lobby) } });
				}
				break;
			case 253:
				foreach (Client c in Others(nClient))
					Send(c, 2, (byte)nParams[244], new Dictionary<byte, object> { { 254, nClient.Actor }, { 245, nParams[245] } });
				break;
			case 254:
				Leave(nClient);
				Send(nClient, 1, 254, new Dictionary<byte, object>());
				break;
		}
	}

	IEnumerable<Client> Others(Client nClient)
	{
		return pClients.Where(c => c != nClient && c.Room != null && c.Room == nClient.Room).ToList();
	}

	Hashtable RoomCounts(string nLobby)
	{
		Hashtable lCounts = new Hashtable();
		foreach (IGrouping<string, Client> g in pClients.Where(c => c.Lobby == nLobby && c.Room != null).GroupBy(c => c.Room))
			lCounts[g.Key] = g.Count();
		return lCounts;
	}

	// Tells those in the lobby the rooms' player counts; a room just left empty counts 0.
	void Counts(string nLobby, string nLeft)
	{
		Hashtable lCounts = RoomCounts(nLobby);
		if (nLeft != null && !lCounts.ContainsKey(nLeft)) lCounts[nLeft] = 0;
		foreach (Client c in pClients.Where(c => c.Lobby == nLobby && c.Room == null).ToList())
			Send(c, 2, 251, new Dictionary<byte, object> { { 245, lCounts } });
	}

	void Leave(Client nClient)
	{
		if (nClient.Room == null) return;
		foreach (Client c in Others(nClient)) Send(c, 2, 254, new Dictionary<byte, object> { { 254, nClient.Actor } });
		string lLeft = nClient.Room;
		nClient.Room = null;
		Counts(nClient.Lobby, lLeft);
	}

	void Send(Client nClient, byte nKind, byte nCode, Dictionary<byte, object> nParams)
	{
		byte[] lFrame = Wire.Pack(nKind, nCode, Environment.TickCount - pStart, nParams);
		try { nClient.Socket.GetStream().Write(lFrame, 0, lFrame.Length); }
		catch (Exception) { }
	}
}
