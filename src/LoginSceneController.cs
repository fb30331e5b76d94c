using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using RSG;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// LoginSceneController contains all logic that concerns displaying the Login View to the
/// player when the game initially boots. This view is used to login to the game as well
/// as display important information the user should be aware of like server maintenance.
/// </summary>
public class LoginSceneController : UIController
{
    // ===========================================================
    // Public Fields
    // ===========================================================

    /// <summary>
    /// UsernameField contains a reference to the login view's username input field.
    /// </summary>
    public TMP_InputField UsernameField;

    /// <summary>
    /// PasswordField holds a live reference to the Login form's password field.
    /// </summary>
    public TMP_InputField PasswordField;

    /// <summary>
    /// DialogController is used to show a dialog box. It can also be set as the
    /// current dialog controller by calling SetCurrentDialogController
    /// </summary>
    [HideInInspector]
    public DialogController StatusDialog;

    /// <summary>
    /// LoginButton is a reference to the LoginButton the user clicks to login to
    /// the game.
    /// </summary>
    public Button LoginButton;

    /// <summary>
    /// RememberMe holds a live reference to the RememberMe checkbox the player can use to
    /// remember their username and password.
    /// </summary>
    public Toggle RememberMe;

    /// <summary>
    /// BurgerMenu holds a live reference to the menu that lets the player determine
    /// a few application settings from within the LoginScene.
    /// </summary>
    public Drawer BurgerMenu;

    /// <summary>
    /// LoginPanel contains the full login panel that is displayed to the
    /// user when this scene is loaded. This panel can be turned on and off
    /// as needed.
    /// </summary>
    public GameObject LoginPanel;

    /// <summary>
    /// RegistrationPanel contains the game object for the registration
    /// popup that is displayed to the user when they click on the
    /// Register button on the login screen.
    /// </summary>
    [Header("Registration")]
    public GameObject RegistrationPanel;

    /// <summary>
    /// RegistrationForm contains the panel for the actual registration
    /// form the user has to fill in to register an account.
    /// </summary>
    public GameObject RegistrationForm;

    /// <summary>
    /// NoticesForm holds the reference to the panel that contains the initial
    /// notices and legal notes the user has to accept before proceeding to register
    /// an account.
    /// </summary>
    public GameObject NoticesForm;

    /// <summary>
    /// registrationController contains a reference to the registration
    /// controller for the UI that manages the registration form. This
    /// controller allows the login scene controller to set the registration
    /// form fields directly.
    /// </summary>
    public RegistrationController registrationController;

    /// <summary>
    /// FacebookLoginButton provides a direct live reference to the login button that should
    /// be used to login via facebook.
    /// </summary>
    [Header("Facebook")]
    public GameObject FacebookLoginButton;

    /// <summary>
    /// xmlAssetPopupPrefab is a reference to the prefab that will be used
    /// when the user clicks to read the story or view the patch notes.
    /// This prefab allows dynamically building pop ups that resolve to
    /// XML files located in the Resources/XML folder. This is used
    /// so that designers can easily make changes to the view without
    /// having to rely on a programmer to make custom code changes.
    /// </summary>
    [Header("Popups")]
    public XmlAssetPopup xmlAssetPopupPrefab;

    [Header("Testing")]
    public TMP_Dropdown ServerSelection;

    // ===========================================================
    // Private Fields
    // ===========================================================

    /// <summary>
    /// storyPopup holds a reference to the popup that is shown
    /// to the user when they click on the Read Story button.
    /// </summary>
    private XmlAssetPopup storyPopup;

    /// <summary>
    /// patchNotesPopup holds a reference to the popup that is shown
    /// to the user when they click on the PatchNotes button.
    /// </summary>
    private XmlAssetPopup patchNotesPopup;

    /// <summary>
    /// dialog holds a reference to the dialog control if one has
    /// been set. This field is used when the RegistrationController
    /// gets a registration error from the server.
    /// </summary>
    private DialogController dialog;

    /// <summary>
    /// LOGIN_KEY contains the name of the player preference
    /// we hold the username to load during the game lifetime.
    /// </summary>
    private const string LOGIN_KEY = "Login.Username";

    /// <summary>
    /// PASSWORD_KEY contains the name of the player preference
    /// we hold the password in during the game lifetime.
    /// </summary>
    private const string PASSWORD_KEY = "Login.Password";

    /// <summary>
    /// PATCH_NOTES_XMLPATH contains a constant for the path to the patch notes
    /// XML file.
    /// </summary>
    private const string PATCH_NOTES_XMLPATH = "XMLData/XMLAssetPopups/PatchNotes.xml";

    /// <summary>
    /// LOGIN_STORY_XMLPATH contains a constant for the path to the login story
    /// XML file.
    /// </summary>
    private const string LOGIN_STORY_XMLPATH = "XMLData/XMLAssetPopups/LoginStory.xml";

    /// <summary>
    /// LAST_PATCH_VERSION_SEEN_SETTING contains the name of the player setting where
    /// we check the patch that is currently being shown for XML file comparison purposes.
    /// </summary>
    private const string LAST_PATCH_VERSION_SEEN_SETTING = "AppSetting.LastPatchNotesVersionSeen";

    private IFacebookService facebookService;

    // ===========================================================
    // Public Properties
    // ===========================================================

    /// <summary>
    /// Username holds a reference to the username the player has inputted into the
    /// login form.
    /// </summary>
    public string Username { get; set; }

    /// <summary>
    /// Password holds a reference to the password the player has inputted into the
    /// login form.
    /// </summary>
    public string Password { get; set; }

    // ===========================================================
    // MonoBehavior Methods
    // ===========================================================

    /// <summary>
    /// Start waits for the services to initialize and then sets up
    /// all the references we need.
    /// </summary>
    public IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        // Clear the friends list
        GlobalServiceLocator.FriendService.ClearLists();

        facebookService = GlobalServiceLocator.FacebookService;

        // Sound Preload
        PreloadSounds(new[] {"Sound/Common/ClickSound", "Sound/Common/Error"});

        // Register with the registration controller OnRegistered event
        registrationController.OnRegistered += HandleOnRegistered;

        // No matter where you are, you should try to handle these statuses
        GlobalServiceLocator.UserService.OnConnectionStatusReceived += HandleOnConnectionStatusReceived;
        GlobalServiceLocator.UserService.OnRegistrationStatus += HandleServerOnRegistrationStatus;
        GlobalServiceLocator.UserService.OnLoginFailed += HandleServerOnLoginFailed;
        GlobalServiceLocator.UserService.OnFacebookLogin += HandleServerOnFacebookLogin;
        GlobalServiceLocator.ApplicationService.OnDisconnected += HandleServerOnDisconnected;

        // Only register if we support Facebook login
        if (facebookService.IsSupported)
        {
            facebookService.OnFacebookInitializationFailed += HandleOnFacebookInitializationFailed;
            facebookService.OnFacebookLoginFailed += HandleOnFacebookLoginFailed;
            facebookService.OnFacebookLoginCancelled += HandleOnFacebookLoginCancelled;
            facebookService.OnFacebookLoginSucceeded += HandleOnFacebookLoginSucceeded;
            facebookService.OnFacebookRefreshAccessTokenFailed += HandleOnFacebookRefreshAccessTokenFailed;
            facebookService.OnFacebookRefreshAccessTokenCancelled += HandleOnFacebookRefreshAccessTokenCancelled;
            facebookService.OnFacebookRefreshAccessTokenSucceeded += HandleOnFacebookRefreshAccessTokenSucceeded;
        }
        else
        {
            FacebookLoginButton.SetActive(false);
        }

        // 1. Fill in the username password template fields if we have any keys saved
        UsernameField.text = PlayerPrefs.GetString(LOGIN_KEY);
        PasswordField.text = PlayerPrefs.GetString(PASSWORD_KEY);

        // 2. Display the temporary reason the player is on the login screen
        ShowLoginMessage();

        // 3. Play the music
        PlayMusic("Sound/Login/LoginMusic", true, AudioController.AudioChannel.Music);

        // 4. Auto show the patch notes
        AutoshowPatchNotes();

        if (ServerSelection != null)
        {
            if (PlayerPrefs.HasKey("debug.server_selection"))
            {
                ServerSelection.value = PlayerPrefs.GetInt("debug.server_selection");
            }

            if (PlayerPrefs.HasKey("debug.environment"))
            {
                GlobalServiceLocator.ShopService.SetEnvironment(PlayerPrefs.GetString("debug.environment"));
            }
        }
    }

    private void OnDestroy()
    {
        GlobalServiceLocator.UserService.OnConnectionStatusReceived -= HandleOnConnectionStatusReceived;
        GlobalServiceLocator.UserService.OnRegistrationStatus -= HandleServerOnRegistrationStatus;
        GlobalServiceLocator.UserService.OnLoginFailed -= HandleServerOnLoginFailed;
        GlobalServiceLocator.UserService.OnFacebookLogin -= HandleServerOnFacebookLogin;
        GlobalServiceLocator.ApplicationService.OnDisconnected -= HandleServerOnDisconnected;

        // Unregister from our facebook events if we are listening to events
        if (facebookService.IsSupported)
        {
            facebookService.OnFacebookInitializationFailed -= HandleOnFacebookInitializationFailed;
            facebookService.OnFacebookLoginFailed -= HandleOnFacebookLoginFailed;
            facebookService.OnFacebookLoginCancelled -= HandleOnFacebookLoginCancelled;
            facebookService.OnFacebookLoginSucceeded -= HandleOnFacebookLoginSucceeded;
            facebookService.OnFacebookRefreshAccessTokenFailed -= HandleOnFacebookRefreshAccessTokenFailed;
            facebookService.OnFacebookRefreshAccessTokenCancelled -= HandleOnFacebookRefreshAccessTokenCancelled;
            facebookService.OnFacebookRefreshAccessTokenSucceeded -= HandleOnFacebookRefreshAccessTokenSucceeded;
        }
    }

    // ===========================================================
    // Methods
    // ===========================================================

    private void ShowLoginMessage()
    {
        CloseStatusDialog();
        if (!string.IsNullOrEmpty(GlobalServiceLocator.ApplicationService.LoginMessagel10nKey))
        {
            StatusDialog = ShowDialog(l10n(GlobalServiceLocator.ApplicationService.LoginMessagel10nKey), DialogDetails.Preset.OK).AutoClose();
            GlobalServiceLocator.ApplicationService.LoginMessagel10nKey = string.Empty;
        }
    }

    /// <summary>
    /// HandleOnConnectionStatusReceived closes out the status dialog, looks up the appropriate string resource for
    /// the connection status, and then displays a dialog box based on the connection status. Some statuses require
    /// that the player closes the dialog box to proceed, others auto close.
    /// </summary>
    /// <param name="status">Status is a ConnectionStatus</param>
    private void HandleOnConnectionStatusReceived(int status, int suspensionTime = 0)
    {
        CloseStatusDialog();
        string message = l10n(string.Format("GUI_CONNECTION_STATUS_{0}", status));

        bool isAutoCloseStatus =
            status == 5 ||
            status == 6 ||
            status == 7 ||
            status == 8 ||
            status == 9 ||
            status == 10;

        DialogDetails.Preset buttonType = isAutoCloseStatus ? DialogDetails.Preset.NO_BUTTONS : DialogDetails.Preset.OK;

        UnityEngine.Debug.LogFormat("HandleOnConnectionStatusReceived - {0}", status);
        switch (status)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
                StatusDialog = ShowDialog(message, DialogDetails.IconType.INFORMATION, buttonType);
                break;

            case 5:
                var detailsLogging = l10n("GUI_FLUMMERY");
                StatusDialog = ShowDialog(detailsLogging, message, DialogDetails.IconType.ERROR, buttonType).AutoClose();
                break;

            case 6:
            case 9:
                var detailsLoadingFlummery = l10n("GUI_FLUMMERY");
                StatusDialog = ShowDialog(detailsLoadingFlummery, message, DialogDetails.IconType.ERROR, buttonType).AutoClose();
                break;

            case 7:
                var detailsAccountSuspended = l10n("GUI_LOGIN_ACCOUNT_SUSPENDED");
                string suspensionTimeString = TimeUtils.ConvertToDHMSwLargestTwoElements(suspensionTime, true, false);
                message = message.Replace("%suspensiontime%", suspensionTimeString);
                StatusDialog = ShowDialog(detailsAccountSuspended, message, DialogDetails.IconType.WARNING, buttonType).AutoClose();
                break;

            case 8:
                var detailsInvalidUsernamePassword = l10n("GUI_FLUMMERY");
                StatusDialog = ShowDialog(detailsInvalidUsernamePassword, message, DialogDetails.IconType.WARNING, buttonType).AutoClose();
                break;

            case 10:
                string strEmail = l10n("GUI_FROZEN_ACCOUNT_EMAIL");
                message = message.Replace("%email%", strEmail);
                StatusDialog = ShowDialog(message, DialogDetails.IconType.WARNING, buttonType).AutoClose();
                break;

            default:
                Debug.LogWarningFormat("Unrecognized connection status: {0}", status);
                break;
        }
    }

    /// <summary>
    /// HandleOnLoginStatusReceived handles the response of the LoginStatus request
    /// which occurs when the user attempts to log in
    /// </summary>
    /// <param name="status"></param>
    private void HandleOnLoginStatusReceived(LoginStatus status)
    {
        switch (status)
        {
            case LoginStatus.InvalidFacebookId:
                var message = l10n("CONNECTION_STATUS_9");
                var detailsLoadingFlummery = l10n("GUI_FLUMMERY");
                ShowDialog(detailsLoadingFlummery, message, DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();
                break;

        }
    }

    /// <summary>
    /// HandleServerOnLoginFailed handles a server response
    /// that occurs when the server itself failed to login the
    /// user and request permission to display the reason how
    /// login failed.
    /// </summary>
    /// <param name="reason">Reason contains a localized string of why login failed.</param>
    public void HandleServerOnLoginFailed(string reason)
    {
        CloseStatusDialog();
        PlaySound("Sound/Common/ClickSound");
        StatusDialog = ShowDialog(reason, DialogDetails.Preset.OK).AutoClose();
    }

    /// <summary>
    /// HandleServerOnDisconnected handles an event from the application service
    /// that occurs when we loose connection to the game server.
    /// </summary>
    public void HandleServerOnDisconnected()
    {
        PlaySound ("Sound/Common/Error");
        ShowLoginMessage();
    }

    /// <summary>
    /// HandleServerOnRegistrationStatus handles a server message when the server
    /// responds with whether or not the registration has succeeded. This is an async
    /// callback. The registration form doesn't know if registration has succeeded
    /// until its had the chance to check with the server.
    /// </summary>
    /// <param name="status">Status contains the registration status returned by the server.</param>
    private void HandleServerOnRegistrationStatus(RegistrationStatus status)
    {
        if (status == RegistrationStatus.Success)
        {
            CloseStatusDialog ();
            RegistrationPanel.SetActive(false);
            LoginPanel.SetActive(true);
            Debug.Log("Account Creation succeeded.");
        }
        else
        {
            ShowDialog(l10n("GUI_FLUMMERY"), l10n("GUI_ERROR_REG_10"), DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();
        }
    }

    private void HandleOnRegistered()
    {
        RegistrationPanel.SetActive(false);
        LoginPanel.SetActive(true);

        HandleClickFacebookLogin();
    }

    private void HandleServerOnFacebookLogin(bool success)
    {
        if(!success)
        {
            // The user likely doesn't exist - prompt them to register
            AccessToken accessToken = facebookService.GetAccessToken();
            registrationController.FacebookId = accessToken.UserId;
            registrationController.FacebookAuthToken = accessToken.TokenString;

            StatusDialog.Close();
            ShowRegistrationPopup();
        }
    }

    public void SetDebugHostAndEvn()
    {

    }

    // ===========================================================
    // Event Handlers
    // ===========================================================

    /// <summary>
    /// HandleClickLogin is wired into the Login button's onClick event.
    /// When the user presses on the login button, this login method is
    /// invoked.
    /// </summary>
    public void HandleClickLogin()
    {
        SetDebugHostAndEvn();

        PlaySound("Sound/Common/ClickSound");

        if (string.IsNullOrEmpty(UsernameField.text.Trim()) || string.IsNullOrEmpty(PasswordField.text.Trim()))
        {        
            string header = l10n("GUI_UNABLE_TO_PROCESS_LOGIN");
            string message = l10n("GUI_LOGIN_ERROR_EMPTYERROR");

            CloseStatusDialog();
            StatusDialog = ShowDialog(header, message, DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();
            return;
        }

        Client.LoginType loginType = GlobalServiceLocator.ApplicationService.IsMobilePlatform ? Client.LoginType.Mobile : Client.LoginType.Web;

        VersionInfo version = GlobalServiceLocator.ApplicationService.VersionInfo;
        int buildNumber = version.build;

        CloseStatusDialog();
        StatusDialog = ShowDialog(l10n("GUI_CONNECTING_TO_SERVER"), DialogDetails.IconType.INFORMATION, DialogDetails.Preset.NO_BUTTONS).AutoClose();
        GlobalServiceLocator.UserService.Login(Username, Password, loginType, (byte)1, buildNumber);
        
        if (RememberMe.isOn)
        {
            PlayerPrefs.SetString(LOGIN_KEY, Username);
            PlayerPrefs.SetString(PASSWORD_KEY, Password);
        }
        else
        {
            PlayerPrefs.DeleteKey(LOGIN_KEY);
            PlayerPrefs.DeleteKey(PASSWORD_KEY);
        }
    }

    /// <summary>
    /// HandleClickRegister is wired into the Register button's onClick
    /// event. When the user presses the Register button, this method
    /// is invoked.
    /// </summary>
    public void HandleClickRegister()
    {
        PlaySound("Sound/Common/ClickSound");

        registrationController.FacebookId = string.Empty;
        registrationController.FacebookAuthToken = string.Empty;

        ShowRegistrationPopup();
    }

    /// <summary>
    /// HandleClickCloseRegister is wired into the Close Register button's onClick
    /// event. When the user presses the close button, this method is invoked which
    /// closes the Register Panel and returns the user to the login view.
    /// </summary>
    public void HandleClickCloseRegister()
    {
        PlaySound("Sound/Common/ClickSound");
        LoginPanel.SetActive(true);
        RegistrationPanel.SetActive(false);
    }

    /// <summary>
    /// Handles if the user agreed to TOS and is ready to move on to registration.
    /// </summary>
    /// <param name="agree"> True is the user agrees to TOS. False if the user doesn't agree to TOS.</param>
    public void HandleOnClickTOSAgree(bool agree)
    {
        NoticesForm.SetActive(false);
        if (agree)
        {
            PlaySound("Sound/Common/ClickSound");
            RegistrationForm.SetActive(true);
        }
        else
        {
            HandleClickCloseRegister();
        }
    }

    /// <summary>
    /// HandleClickRememberMe is wired to RememberMe's onClick
    /// and is called when the user clicks on the RememberMe toggle button.
    /// </summary>
    public void HandleClickRememberMe()
    {
        PlaySound("Sound/Common/ClickSound");
    }

    /// <summary>
    /// HandleClickReadStory is called when the user clicks the text that reads
    /// Story. It opens the story view prefab with the story data. When the story
    /// is closed, the prefab is removed from the scene.
    /// </summary>
    public void HandleClickReadStory()
    {
        PlaySound("Sound/Common/ClickSound");
        Canvas canvas = GetComponentInChildren<Canvas>();

        if (canvas != null)
        {
            if (storyPopup != null)
            {
                Destroy(storyPopup.gameObject);
            }

            storyPopup = this.CreatePrefab(xmlAssetPopupPrefab, canvas.GetComponent<RectTransform>());
            storyPopup.ShowPopup(LOGIN_STORY_XMLPATH);
            storyPopup.OnXmlAssetAction += (action, data) =>
            {
                switch (action)
                {
                    case "close":
                        Destroy(storyPopup.gameObject);
                        break;

                    default:
                        Debug.LogWarningFormat("Unrecognized action: {0}", action);
                        break;
                }
            };
        }
        else
        {
            Debug.LogError("Unable to get reference to Canvas.");
        }
    }

    /// <summary>
    /// HandleClickPatchNotes is called when the user clicks on the Patch Notes
    /// test button on the Login screen. It loads the PatchNotes prefab, sends it
    /// the patch notes Text Asset, and opens it.
    /// </summary>
    public void HandleClickPatchNotes()
    {
        PlaySound("Sound/Common/ClickSound");
        ShowPatchNotes();
    }

    /// <summary>
    /// HandleClickFacebookLogin handles the scenario where the user is
    /// trying to login via their facebook account.
    /// </summary>
    public void HandleClickFacebookLogin()
    {
        SetDebugHostAndEvn();
        // Play Click
        PlaySound("Sound/Common/ClickSound");
        facebookService.Login();
    }

    // ===========================================================
    // Private Methods
    // ===========================================================

    /// <summary>
    /// ShowRegistrationPopup handles displaying the registration
    /// popup, starting with the notices form.
    /// </summary>
    private void ShowRegistrationPopup()
    {
        LoginPanel.SetActive(false);
        RegistrationPanel.SetActive(true);
        NoticesForm.SetActive(true);
        RegistrationForm.SetActive(false);
    }

    /// <summary>
    /// AutoshowPatchNotes checks to see if the patch notes have changed and
    /// if so, autoshows the newly updated patch notes to the user.
    ///
    /// The version is read from the /UI/Version node of the patch notes XML
    /// and compared with the last version seen, which is stored in the player
    /// preferences. If they differ, the patch notes are shown and the new
    /// version is saved.
    /// </summary>
    private void AutoshowPatchNotes()
    {
        string lastVersionSeen = string.Empty;
        if (PlayerPrefs.HasKey(LAST_PATCH_VERSION_SEEN_SETTING))
        {
            lastVersionSeen = PlayerPrefs.GetString(LAST_PATCH_VERSION_SEEN_SETTING);
        }

        string patchXmlBuildId = "N/A";
        GetText(PATCH_NOTES_XMLPATH)
            .Then(data =>
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(data);

                XmlNode node = document.SelectSingleNode("/UI/Version");
                if (node != null)
                {
                    patchXmlBuildId = node.InnerText;
                }

                if (lastVersionSeen != patchXmlBuildId)
                {
                    // Show the patch notes since this is new
                    Debug.LogFormat("Patch Notes Versions do not match - Last Seen Version: {0} | PatchNotesXML Version: {1}",
                        lastVersionSeen, patchXmlBuildId
                    );

                    ShowPatchNotes();
                    SavePatchNotesVersionSeen(patchXmlBuildId);
                }
                else
                {
                    Debug.LogFormat("Patch Notes Versions match - App Version: {0} | PatchNotesXML Version: {1}", lastVersionSeen, patchXmlBuildId);
                    // No need to show the patchnotes since they haven't changed
                }
            })
            .Catch(ex =>
            {
                Debug.LogException(ex);
            });
    }

    /// <summary>
    /// ShowPatchNotes sets up the PatchNotesPopup prefab by loading the patch notes
    /// XML into it together with the application version. It then shows the patch
    /// notes to the user.
    /// </summary>
    private void ShowPatchNotes()
    {
        VersionInfo version = GlobalServiceLocator.ApplicationService.VersionInfo;
        string strVersion = string.Format("{0}.{1}.{2} ({3})", version.major, version.minor, version.patch, version.build);

        Canvas canvas = GetComponentInChildren<Canvas>();
        if (canvas != null)
        {
            if (patchNotesPopup != null)
            {
                Destroy(patchNotesPopup.gameObject);
            }

            patchNotesPopup = this.CreatePrefab(xmlAssetPopupPrefab, canvas.GetComponent<RectTransform>());
            List<Tuple<string, string>> vars = new List<Tuple<string, string>>();
            vars.Add(Tuple.Create("VERSION", strVersion));
            vars.Add(Tuple.Create("PATCH_NOTES", l10n("GUI_PATCH_NOTES")));
            patchNotesPopup.ShowPopup(PATCH_NOTES_XMLPATH, vars);
            patchNotesPopup.OnXmlAssetAction += (action, data) =>
            {
                switch(action)
                {
                    case "close":
                        Destroy(patchNotesPopup.gameObject);
                        break;

                    case "navigateToUrl":
                        NavigateToUrl(data);
                        break;

                    default:
                        Debug.LogWarningFormat("Unrecognized action: {0}", action);
                        break;
                }
            };
        }
        else
        {
            Debug.LogError("Unable to get reference to Canvas.");
        }
    }

    /// <summary>
    /// SavePatchNotesVersionSeen saves the last patch notes version seen to
    /// a local user preference.
    /// </summary>
    /// <param name="buildId"></param>
    private void SavePatchNotesVersionSeen(string buildId)
    {
        PlayerPrefs.SetString(LAST_PATCH_VERSION_SEEN_SETTING, buildId);
        PlayerPrefs.Save();
    }

    private void NavigateToUrl(string url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }

    // ===========================================================
    // Facebook Callbacks
    // ===========================================================
    public void HandleOnFacebookLoginFailed(string reason)
    {
        // Close the loading dialog
        CloseStatusDialog();

        // Show the facebook connection error dialog
        PlaySound("Sound/Common/Error");
        ShowDialog(l10n("GUI_CONNECTION_STATUS_5"), DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();
    }

    public void HandleOnFacebookLoginCancelled(string result)
    {
        Debug.Log("LoginSceneController received the OnFacebookLoginCancelled event.");

        // Close the loading dialog
        CloseStatusDialog();
    }

    public void HandleOnFacebookLoginSucceeded(string result)
    {
        CloseStatusDialog();

        AccessToken accessToken = facebookService.GetAccessToken();
        if(accessToken != null)
        {
            StatusDialog = ShowDialog(l10n("GUI_VERIFYING_FACEBOOK_ACCOUNT"), DialogDetails.IconType.INFORMATION, DialogDetails.Preset.NO_BUTTONS).AutoClose();

            Client.LoginType loginType = GlobalServiceLocator.ApplicationService.IsMobilePlatform ? Client.LoginType.FBMobile : Client.LoginType.FBWeb;

            VersionInfo version = GlobalServiceLocator.ApplicationService.VersionInfo;
            int buildNumber = version.build;

            GlobalServiceLocator.UserService.LoginViaFacebook(accessToken.UserId, accessToken.TokenString, loginType, buildNumber);
        }
        else
        {
            // Show the facebook connection error dialog
            PlaySound("Sound/Common/Error");
            StatusDialog = ShowDialog(l10n("GUI_CONNECTION_STATUS_5"), DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();
        }
    }

    public void HandleOnFacebookInitializationFailed(string result)
    {

    }

    public void HandleOnFacebookRefreshAccessTokenFailed(string result)
    {

    }

    public void HandleOnFacebookRefreshAccessTokenCancelled(string result)
    {

    }

    public void HandleOnFacebookRefreshAccessTokenSucceeded(string result)
    {

    }

    // ===========================================================
    // Misc.
    // ===========================================================

    /// <summary>
    /// CloseStatusDialog closes the current status dialog, if there is one.
    /// </summary>
    private void CloseStatusDialog()
    {
        if (StatusDialog != null)
	    {
		    StatusDialog.Close();
	    }
    }
}
