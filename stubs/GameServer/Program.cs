// Stand-in for the game's server: command-line entry point, "GameServer <port>".
using System;
using System.Globalization;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port;
			if (args.Length != 1 || !int.TryParse(args[0], NumberStyles.None, CultureInfo.InvariantCulture, out port) || port < 1 || port > 65535)
			{
				Console.Error.WriteLine("Usage: GameServer <port>");
				return 2;
			}
			ManualResetEventSlim quit = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => quit.Set();
			using (Server server = new Server(port))
			{
				server.Start();
				Console.WriteLine("Game server stand-in listening on http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/");
				quit.Wait();
			}
			return 0;
		}
	}
}
