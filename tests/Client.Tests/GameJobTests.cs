// Jobs of the lobby and game scenes, played from the game's start against the stand-in server.
using System;
using Xunit;
using Xunit.Abstractions;

public class GameJobTests
{
	private readonly ITestOutputHelper log_;

	public GameJobTests(ITestOutputHelper log)
	{
		log_ = log;
	}

	[Fact]
	public void Explore()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Server.Logger = Console.WriteLine;
			log_.WriteLine(game.Run("call LoginSceneController/UsernameField.text alice"));
			log_.WriteLine(game.Run("call LoginSceneController/PasswordField.text secret"));
			log_.WriteLine(game.Run("call LoginSceneController.Username alice"));
			log_.WriteLine(game.Run("call LoginSceneController.Password secret"));
			log_.WriteLine(game.Run("call LoginSceneController.HandleClickLogin"));
			game.WaitUntil(() => false, 3f);
			log_.WriteLine(game.Run("show"));
			log_.WriteLine(game.Run("call HomeSceneController.PlayHandler"));
			game.WaitUntil(() => false, 1f);
			log_.WriteLine(game.Run("show"));
			log_.WriteLine(game.Run("call GameModeListItem.HandleClick"));
			log_.WriteLine(game.Run("call GameModeSelectViewController.HandleClickPlay"));
			bool lobby = game.WaitForScene("Lobby", 10f);
			log_.WriteLine("lobby " + lobby);
			log_.WriteLine(game.Run("show"));
			bool g = game.WaitForScene("Game", 60f);
			log_.WriteLine("game " + g);
			log_.WriteLine(game.Run("show"));
		}
	}
}
