// Stand-in for the Login scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] LoginValues =
		{
			"LoginSceneController.UsernameField.onValueChanged += @LoginSceneController.Username",
			"LoginSceneController.PasswordField.onValueChanged += @LoginSceneController.Password",
			// The registration popup, hidden until shown: the notices form, then the registration form.
			"LoginSceneController.RegistrationPanel.active = false",
			"RegistrationNoticesController.transform.parent = @LoginSceneController/RegistrationPanel",
			"LoginSceneController/registrationController.transform.parent = @LoginSceneController/RegistrationPanel",
			"LoginSceneController.NoticesForm = @RegistrationNoticesController",
			"LoginSceneController.RegistrationForm = @LoginSceneController/RegistrationPanel/registrationController",
			// The debug panel's fields and mode list.
			"DebugPanelController.UsernameField.onValueChanged += @DebugPanelController.Username",
			"DebugPanelController.PasswordField.onValueChanged += @DebugPanelController.Password",
			"DebugPanelController.GameModeDropdown.onValueChanged += @DebugPanelController.GameMode",
		};
	}
}
