// Stands in for the game server: the command line (port, --fast, --scale N, --user name:password[:games], --data DIR, --key FILE).
using System;
using System.Globalization;
using System.Threading;

namespace StandInServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 3600;
			double scale = 1;
			string data = null, key = null;
			System.Collections.Generic.List<string> users = new System.Collections.Generic.List<string>();
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
				case "--fast": scale = 10; break;
				case "--scale": scale = double.Parse(args[++i], CultureInfo.InvariantCulture); break;
				case "--user": users.Add(args[++i]); break;
				case "--data": data = args[++i]; break;
				case "--key": key = args[++i]; break;
				default:
					if (!int.TryParse(args[i], out port))
					{
						Console.Error.WriteLine("usage: Server [port] [--fast | --scale N] [--user name:password[:games]]... [--data XMLDIR] [--key ServerKey.xml]");
						return 2;
					}
					break;
				}
			}
			GameServer server = new GameServer(data, key) { TimeScale = scale };
			foreach (string user in users)
			{
				// name:password, then optionally the number of Casual games the account has already finished.
				string[] parts = user.Split(':');
				if (parts.Length < 2 || parts[0].Length == 0) continue;
				Account account = server.AddAccount(parts[0], parts[1]);
				if (parts.Length > 2) account.GamesPlayed = account.PracticeGames = In.Int(parts[2]);
			}
			server.Start(port);
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
