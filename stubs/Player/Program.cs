// Stand-in for the engine's player executable: `dotnet run --project stubs/Player [--scene NAME] [--seconds N] [--data DIR] [--platform NAME]`.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace StandInPlayer
{
	public static class Program
	{
		// Loads the first scene (Loading unless --scene names another), then runs frames of 1/30 s of game time paced by the wall clock; typed commands are
		// read on a reader thread and run between frames. At the end of input, frames go on until quit or --seconds.
		public static int Main(string[] args)
		{
			float seconds = -1f;
			string data = null;
			string scene = "Loading";
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--seconds" && i + 1 < args.Length)
				{
					seconds = float.Parse(args[++i], CultureInfo.InvariantCulture);
				}
				else if (args[i] == "--scene" && i + 1 < args.Length)
				{
					scene = args[++i];
				}
				else if (args[i] == "--data" && i + 1 < args.Length)
				{
					data = args[++i];
				}
				else if (args[i] == "--platform" && i + 1 < args.Length && Enum.TryParse(args[i + 1], out RuntimePlatform platform))
				{
					Application.platform = platform;
					i++;
				}
				else
				{
					Console.Error.WriteLine("usage: Player [--scene NAME] [--seconds N] [--data DIR] [--platform NAME]");
					return 2;
				}
			}

			BlockingCollection<string> commands = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
				{
					commands.Add(line);
				}
				commands.CompleteAdding();
			});
			reader.IsBackground = true;

			PlayerHost host = new PlayerHost();
			host.Start(scene, data);
			reader.Start();

			while (!host.Quit && (seconds < 0f || Time.unscaledTime < seconds))
			{
				if (commands.TryTake(out string line))
				{
					host.Execute(line);
					Console.Out.Flush();
					continue;
				}
				host.Step();
			}
			if (!host.Quit)
			{
				Application.Quit();
			}
			Console.Out.Flush();
			return 0;
		}
	}
}
