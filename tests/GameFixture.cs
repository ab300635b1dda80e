// Test helper: each test boots the program as the start does, with its own persistent folder.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string UserFolder;
	GameServer server;

	protected GameTest()
	{
		UserFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", UserFolder);
		Environment.SetEnvironmentVariable("GAME_LOG", "0");
	}

	/// <summary>Runs the game server stand-in (master data from data/) in this process on a free loopback port, for this test.</summary>
	protected ServerState StartServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var state = new ServerState(MasterData.Load(Resources.DataDirectory));
		server = new GameServer(state);
		server.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
		return state;
	}

	public virtual void Dispose()
	{
		if (server != null)
		{
			server.Stop();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		}
		EngineLoop.Reset();
		if (Directory.Exists(UserFolder))
		{
			Directory.Delete(UserFolder, true);
		}
	}
}
