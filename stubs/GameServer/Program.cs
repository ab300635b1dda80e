// Stand-in for the game's server: the program. Serves on 127.0.0.1 at GAME_SERVER_PORT (default 8085),
// and runs the co-op (Photon) server stand-in at the port it hands out (GAME_PHOTON_PORT, default 5055),
// until it is stopped (Ctrl+C).
using System;
using System.Net.Sockets;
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
			try
			{
				new PhotonServer().Start(server.State.PhotonPort);
				Console.WriteLine("photon server on 127.0.0.1:" + server.State.PhotonPort);
			}
			catch (SocketException e)
			{
				// Another server's co-op server has the port: the game server goes on without one.
				Console.WriteLine("photon server not started on port " + server.State.PhotonPort + ": " + e.Message);
			}
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
