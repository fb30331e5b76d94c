// Stand-in for the Login scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] LoginValues =
		{
			"LoginSceneController.UsernameField.onValueChanged += @LoginSceneController.Username",
			"LoginSceneController.PasswordField.onValueChanged += @LoginSceneController.Password",
			// The login panel, hidden while the registration popup shows: the fields, the login button, Remember me, Facebook.
			"LoginSceneController.UsernameField.transform.parent = @LoginSceneController/LoginPanel",
			"LoginSceneController.PasswordField.transform.parent = @LoginSceneController/LoginPanel",
			"LoginSceneController.LoginButton.transform.parent = @LoginSceneController/LoginPanel",
			"LoginSceneController.RememberMe.transform.parent = @LoginSceneController/LoginPanel",
			"LoginSceneController.FacebookLoginButton.transform.parent = @LoginSceneController/LoginPanel",
			"LoginSceneController/RegisterButton.transform.parent = @LoginSceneController/LoginPanel",
			"LoginSceneController/LoginPanel/RegisterButton.Button.onClick += @LoginSceneController.HandleClickRegister",
			"LoginSceneController.LoginButton.onClick += @LoginSceneController.HandleClickLogin",
			// The registration popup, hidden until shown: the notices form, then the registration form.
			"LoginSceneController.RegistrationPanel.active = false",
			"RegistrationNoticesController.transform.parent = @LoginSceneController/RegistrationPanel",
			"LoginSceneController/registrationController.transform.parent = @LoginSceneController/RegistrationPanel",
			"LoginSceneController.NoticesForm = @RegistrationNoticesController",
			"LoginSceneController.RegistrationForm = @LoginSceneController/RegistrationPanel/registrationController",
			// The notices' buttons go on to the form or close the popup; the form's submit button sends it, its reset button
			// clears it.
			"RegistrationNoticesController/AgreeButton.Button.onClick += @LoginSceneController.HandleOnClickTOSAgree(true)",
			"RegistrationNoticesController/DisagreeButton.Button.onClick += @LoginSceneController.HandleOnClickTOSAgree(false)",
			"RegistrationController.SubmitButton.onClick += @RegistrationController.HandleClickSubmitRegistration",
			"RegistrationController.ResetButton.onClick += @RegistrationController.HandleClickResetRegistration",
			// The language list sets the chosen language.
			"LanguageSelectionController.dropdown.onValueChanged += @LanguageSelectionController.OnLanguageChanged",
			// The debug panel's fields and mode list.
			"DebugPanelController.UsernameField.onValueChanged += @DebugPanelController.Username",
			"DebugPanelController.PasswordField.onValueChanged += @DebugPanelController.Password",
			"DebugPanelController.GameModeDropdown.onValueChanged += @DebugPanelController.GameMode",
		};
	}
}
