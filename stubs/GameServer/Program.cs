// Stand-in for the game's server: the program. Serves on 127.0.0.1 at GAME_SERVER_PORT (default 8085)
// until it is stopped (Ctrl+C).
using System;
using System.Threading;

namespace GameServerStandIn
{
	public static class Program
	{
		public static void Main()
		{
			int port;
			if (!int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port))
			{
				port = GameServer.DefaultPort;
			}
			var server = new GameServer(ServerState.FromSettings());
			server.Start(port);
			Console.WriteLine("game server on http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
