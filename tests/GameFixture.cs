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
		// A new start: the flags an earlier test's quest or tutorial left up in the process's statics are down.
		GlobalDialog.NowDisplayingGenericDialog = false;
		TutorialSequence.IsTutorial = false;
		IngameTutorialManager.IsTutorial = false;
	}

	/// <summary>A tap as the start makes it (it must reach its handler), then frames until the game waits again.</summary>
	protected static void Tap(string target, string argument = null)
	{
		Assert.Null(GameStart.Tap(target, argument));
		EngineLoop.RunUntilIdle();
	}

	/// <summary>Runs frames until the condition holds (at most the given game seconds).</summary>
	protected static void RunUntil(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds / EngineLoop.FrameStep && !done(); i++)
		{
			EngineLoop.RunFrame();
		}
		Assert.True(done());
	}

	/// <summary>Drags the gacha's gem up to its goal as a player does, until the draw show offers its skip.</summary>
	protected static void DragTheGachaGem()
	{
		GameStart.Swipe(new Vector2(540, 576), new Vector2(540, 1344), 10);
		RunUntil(() => UnityEngine.Object.FindObjectOfType<MenuGachaResultView>().transform.Find("SkipButton").gameObject.activeSelf, 1);
	}

	/// <summary>Boots and loads the local master data as start-up does.</summary>
	protected static void LoadMasterData()
	{
		GameStart.Boot();
		new GameObject("LocalMasterDataManager").AddComponent<LocalMasterDataManager>();
		LocalMasterDataManager.LoadLocalMasterData(() => { });
		EngineLoop.RunUntilIdle();
	}

	/// <summary>A loopback port that no one listens on.</summary>
	protected static int FreePort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>Runs the game server stand-in (master data from data/) in this process on a free loopback port, for this test.</summary>
	protected ServerState StartServer()
	{
		int port = FreePort();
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
		// A request still on its way ends first (the next test's requests would wait for it).
		for (int i = 0; i < 600 && HttpLitJsonRequest.ConnectWaiting; i++)
		{
			EngineLoop.RunFrame();
		}
		EngineLoop.Reset();
		if (Directory.Exists(UserFolder))
		{
			Directory.Delete(UserFolder, true);
		}
	}
}

/// <summary>Test helper: the game server stand-in in the test process on a free loopback port, with one signed-in user.</summary>
public abstract class ServerTest : GameTest
{
	protected readonly GameServerStandIn.GameServer server;
	protected readonly GameServerStandIn.ServerState state;
	protected readonly GameServerStandIn.UserState user;

	protected ServerTest(GameServerStandIn.MasterData master)
	{
		state = new GameServerStandIn.ServerState(master);
		server = new GameServerStandIn.GameServer(state);
		int port = FreePort();
		server.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
		user = state.CreateUser(Guid.NewGuid().ToString(), "Tester");
		HttpLitJsonRequest.SessionID = state.NewSession(user);
	}

	public override void Dispose()
	{
		server.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		HttpLitJsonRequest.SessionID = null;
		base.Dispose();
	}

	/// <summary>
	/// A new account of this device, logged in from the title into the main menu, its first login bonus
	/// and the news seen: the server's user of it.
	/// </summary>
	protected GameServerStandIn.UserState GotoMainMenu()
	{
		Guid uuid = Guid.NewGuid();
		APIAccountManager.SaveUUIDToPrefs(uuid);
		HttpLitJsonRequest.SessionID = null;
		GameStart.Boot();
		foreach (string tap in new[] { "TitleManager.OnClickedGameStartBtn", "MenuLoginBonusPopup.OnTapGenericDialogOKButton", "MenuNewsPopup.OnTapGenericDialogCloseButton" })
		{
			GameStart.Tap(tap, null);
			EngineLoop.RunUntilIdle();
		}
		return state.UserByUuid(uuid.ToString());
	}

	/// <summary>Sends a request and runs the loop until it has been answered; the callback's result (null when refused).</summary>
	protected static T Call<T>(Func<Action<T>, Coroutine> request) where T : class
	{
		T result = null;
		request(r => result = r);
		EngineLoop.RunUntilIdle();
		return result;
	}
}
