// Runs the game from its start in the Player, against the stand-in server in this process, for the job tests.
using System;
using System.IO;
using System.Reflection;
using StandInPlayer;
using StandInServer;
using UnityEngine.Internal;
using Xunit;

public sealed class JobHarness : IDisposable
{
	public readonly GameServer Server;
	public readonly PlayerHost Player;
	public readonly StringWriter Output = new StringWriter();

	// Starts the server on a free port with these accounts ("name:password"), then the game up to its Login scene,
	// pointed at that port as a profile naming it would.
	public JobHarness(params string[] accounts)
	{
		Server = new GameServer { TimeScale = 20, Logger = null };
		foreach (string account in accounts)
		{
			string[] parts = account.Split(':');
			Server.AddAccount(parts[0], parts[1]);
		}
		Server.Start(0);
		Player = new PlayerHost(Output) { Paced = false };
		Start(Path.Combine(Path.GetTempPath(), "client-tests", Guid.NewGuid().ToString("N")));
	}

	// Quits the game and starts it again on the same data folder, up to its Login scene.
	public void Restart()
	{
		Start(UnityEngine.Application.persistentDataPath);
	}

	// Starts the game again in that scene instead, as the Player's --scene does, on the same data folder.
	public void StartIn(string scene)
	{
		Player.Start(scene, UnityEngine.Application.persistentDataPath);
		PointAtServer();
	}

	private void Start(string dataFolder)
	{
		Player.Start("Loading", dataFolder);
		Assert.True(WaitForScene("Login"), "the game did not reach Login");
		PointAtServer();
	}

	private void PointAtServer()
	{
		PointAt(Server.Port);
	}

	// Points the game at that port, as a profile naming it would.
	public void PointAt(int port)
	{
		typeof(INetworkService).GetField("port_", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GlobalServiceLocator.NetworkService, port);
	}

	// Runs frames (a few ms of wall clock each, so the server's replies arrive) until the scene is loaded.
	public bool WaitForScene(string scene, float seconds = 30f)
	{
		return WaitUntil(() => Engine.ActiveScene == scene, seconds);
	}

	public bool WaitUntil(Func<bool> condition, float seconds = 30f)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.UtcNow > end)
				return false;
			Player.Step();
			System.Threading.Thread.Sleep(2);
		}
		return true;
	}

	// Types a command as the Player reads it from standard input (`call Type.Member args`, `show`...).
	public string Run(string command)
	{
		Output.GetStringBuilder().Clear();
		Player.Execute(command);
		return Output.ToString();
	}

	// What the game logs (Debug.Log) while the action runs.
	public static string Log(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	// Logs in through the Login scene's fields and button, as a person would, and waits for Home.
	public void LogIn(string name, string password)
	{
		Run("call LoginSceneController/LoginPanel/UsernameField.text " + name);
		Run("call LoginSceneController/LoginPanel/PasswordField.text " + password);
		Run("call LoginSceneController/LoginPanel/LoginButton.OnPointerClick null");
		Assert.True(WaitForScene("Home"), "login did not reach Home: " + Output);
	}

	public void Dispose()
	{
		Server.Stop();
	}
}
