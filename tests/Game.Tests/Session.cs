using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The server stand-in on a free port and the game started through the host, as a player starts it.
public class Session : IDisposable
{
	public readonly GameServer.Server server;
	public readonly Host host;
	public readonly string url;

	public Session(string sid = "player-1", int guidStep = 999)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new GameServer.Server(port, Path.Combine(Engine.resourcesPath, "Config"), Path.Combine(AppContext.BaseDirectory, "data.json"));
		server.Data.newPlayer.guidStep = guidStep;
		server.Start();
		url = "http://127.0.0.1:" + port + "/game/";
		host = new Host(url, sid);
		host.Frames(1);
	}

	public GameServer.Player Player => server.Players[Net.userId];

	// a new player on the main menu
	public static Session LoggedIn(string sid = "player-1", int guidStep = 999)
	{
		Session s = new Session(sid, guidStep);
		s.LogIn();
		return s;
	}

	// start, the name prompt, then the main menu
	public void LogIn()
	{
		host.Run("call UILogin StarGame");
		host.Frames(2);
		host.Run("type input Tester");
		host.Run("call UILogin CreateGamer");
		host.Frames(2);
		Assert.Equal(3, Engine.loadedLevel);
	}

	public void Dispose()
	{
		server.Stop();
		Engine.Reset();
	}
}
