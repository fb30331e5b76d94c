// Stand-in for the Login scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] LoginValues =
		{
			"LoginSceneController.UsernameField.onValueChanged += @LoginSceneController.Username",
			"LoginSceneController.PasswordField.onValueChanged += @LoginSceneController.Password",
		};
	}
}
