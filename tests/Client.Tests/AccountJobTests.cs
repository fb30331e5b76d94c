// Jobs of the Login scene and of the Home screen, played from the game's start against the stand-in server.
using StandInServer;
using Xunit;

public class AccountJobTests
{
	private const string Registration = "LoginSceneController/registrationController/";

	[Fact]
	public void StartShowsTheLoginSceneInTheLoadedLanguage()
	{
		using (JobHarness game = new JobHarness())
		{
			Assert.Contains("WelcomeLabel: \"Welcome! Create an account to play.", game.Run("show"));
		}
	}

	[Fact]
	public void LogInReachesHomeWithTheAccountsData()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.LogIn("alice", "secret");
			Assert.Equal("alice", GlobalServiceLocator.UserService.UserInfo.Username);
		}
	}

	[Fact]
	public void LogInWithAWrongPasswordShowsTheStatusDialog()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.Run("call LoginSceneController/UsernameField.text alice");
			game.Run("call LoginSceneController/PasswordField.text wrong");
			game.Run("call LoginSceneController.Username alice");
			game.Run("call LoginSceneController.Password wrong");
			game.Run("call LoginSceneController.HandleClickLogin");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("MessageText: \"Wrong account name or password.\""), 10f), game.Output.ToString());
			Assert.Equal("Login", UnityEngine.Internal.Engine.ActiveScene);
		}
	}

	[Fact]
	public void RegisteringCreatesAnAccountThatCanLogIn()
	{
		using (JobHarness game = new JobHarness())
		{
			game.Run("call RegistrationController.HandleClickTOSAgree");
			game.Run("call " + Registration + "RegisterUsername.text bobby");
			game.Run("call " + Registration + "RegisterPassword.text hunter22");
			game.Run("call " + Registration + "PasswordConfirm.text hunter22");
			game.Run("call " + Registration + "Email.text bobby@example.org");
			game.Run("call RegistrationController.HandleClickSubmitRegistration");
			Assert.True(game.WaitUntil(() => game.Server.FindAccount("bobby") != null, 10f), "the server made no account");
			game.LogIn("bobby", "hunter22");
			Assert.Equal("bobby", GlobalServiceLocator.UserService.UserInfo.Username);
		}
	}

	[Fact]
	public void ReadStoryShowsTheStoryPopup()
	{
		using (JobHarness game = new JobHarness())
		{
			game.Run("call LoginSceneController.HandleClickReadStory");
			Assert.True(game.WaitUntil(() => game.Run("show").Contains("Body: \"A quiet town hides a few killers."), 10f), game.Output.ToString());
		}
	}

	[Fact]
	public void AChangedSettingIsSentAndKept()
	{
		using (JobHarness game = new JobHarness("alice:secret"))
		{
			game.LogIn("alice", "secret");
			Account alice = game.Server.FindAccount("alice");
			game.Run("call SettingsController.MusicVolume 0.3");
			// Closing the settings panel disables the controller, which saves.
			game.Run("call SettingsController.enabled false");
			Assert.True(game.WaitUntil(() => alice.Settings[(int)UserSettings.Type.MusicVolume] == 30, 10f), "the server kept no volume");
			Assert.Equal(0.3f, UnityEngine.PlayerPrefs.GetFloat(UserSettings.USER_SETTING_KEY_PREFIX + UserSettings.Type.MusicVolume), 3);
		}
	}
}
