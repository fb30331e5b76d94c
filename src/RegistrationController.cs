/*
 * Runs the account registration form. OnEnable subscribes to the user service's registration
 * status event, refreshes the field validity toggles and builds a welcome line from either the
 * Facebook id or the client platform. Submitting checks the trimmed fields in a fixed order and
 * shows the first rule that fails in a dialog. If every check passes, it disables both buttons and
 * sends a Facebook, Steam or web registration request. The server's reply comes back through
 * HandleServerOnRegistrationStatus, which either re-enables the buttons with a localized error or
 * fires OnRegistered. FacebookId and FacebookAuthToken must be set before the form is enabled,
 * because OnEnable reads them to pick the welcome text.
 */
using RSG;
using System;
using System.Net.Mail;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RegistrationController manages the registration form displayed by the 
/// LoginSceneController when a player clicks on the Register Button.
/// </summary>
public class RegistrationController : UIController
{
    // ===========================================================
    // Public Fields
    // ===========================================================

    [Header("Registration")]
    public GameObject TOSForm;

    public GameObject RegistrationForm;
    public TextMeshProUGUI WelcomeLabel;
    public TMP_InputField RegisterUsername;
    public TMP_InputField RegisterPassword;
    public TMP_InputField PasswordConfirm;
    public TMP_InputField Email;
    public TMP_InputField Referer;

    public Button SubmitButton;

    public Button ResetButton;

    [HideInInspector]
    public string FacebookId;

    [HideInInspector]
    public string FacebookAuthToken;

    [HideInInspector]
    public string SteamId;

    [HideInInspector]
    public string SteamToken;

    /// <summary>
    /// Starts as an empty delegate so invoking it with no subscribers does not throw;
    /// LoginSceneController adds HandleOnRegistered to it in its Start.
    /// </summary>
    public System.Action OnRegistered = () => { };

    /// <summary>
    /// A non-empty FacebookId selects both the Facebook welcome text and RegisterFacebookUser, and
    /// on submit it is checked before isSteam, so it wins when both ids are set.
    /// </summary>
    private bool isFacebook
    {
        get
        {
            return !string.IsNullOrEmpty(FacebookId);
        }
    }

    private bool isSteam
    {
        get
        {
            return !string.IsNullOrEmpty(SteamId);
        }
    }
    /// <summary>
    /// Holds the last dialog opened for a registration reply, so each new reply closes the previous
    /// one before showing its own.
    /// </summary>
    private DialogController currentDialog;

    // ===========================================================
    // MonoBehaviour Methods
    // ===========================================================

    void OnEnable()
    {
        // Subscribing here and removing in OnDisable keeps this handler attached only while the
        // form is active; LoginSceneController listens to the same event separately, so both
        // handlers run on each reply.
        GlobalServiceLocator.UserService.OnRegistrationStatus += HandleServerOnRegistrationStatus;

        // Runs before the welcome text so the validity toggles match whatever text the fields
        // still hold from an earlier visit.
        ValidateRegistrationForm();
        string welcomeMessage = string.Empty;
        string welcome = l10n("GUI_REGISTER_WELCOME1");

        // With no FacebookId but a non-empty SteamId, the empty branch below leaves WelcomeLabel
        // showing its previous text.
        if (isFacebook)
        {
            welcomeMessage = string.Format("{0} {1}", l10n("GUI_REGISTER_WELCOME0FACEBOOK"), welcome);
            WelcomeLabel.SetText(welcomeMessage);
        }
        else if (!string.IsNullOrEmpty(SteamId))
        {
        }
        else
        {
            // Any platform other than ANDROID, IOS or WEB only logs an error and returns, leaving
            // the label unchanged.
            Client.Platform platform = GlobalServiceLocator.UserService.Config.Platform;
            switch (platform)
            {
                case Client.Platform.ANDROID:
                    welcomeMessage = string.Format("{0} {1}", l10n("GUI_REGISTER_WELCOME0ANDROID"), welcome);
                    WelcomeLabel.SetText(welcomeMessage);
                    break;

                case Client.Platform.IOS:
                    welcomeMessage = string.Format("{0} {1}", l10n("GUI_REGISTER_WELCOME0IOS"), welcome);
                    WelcomeLabel.SetText(welcomeMessage);
                    break;

                case Client.Platform.WEB:
                    welcomeMessage = string.Format("{0} {1}", l10n("GUI_REGISTER_WELCOME0"), welcome);
                    WelcomeLabel.SetText(welcomeMessage);
                    break;

                default:
                    Debug.LogErrorFormat("Unsupported Platform in RegistrationController OnEnable(): {0}", platform);
                    return;
            }
        }
    }

    void OnDisable()
    {
        GlobalServiceLocator.UserService.OnRegistrationStatus -= HandleServerOnRegistrationStatus;
    }

    // ===========================================================
    // Event Handlers
    // ===========================================================

    /// <summary>
    /// Handles if TOS accepted.
    /// </summary>
    public void HandleClickTOSAgree()
    {
        TOSForm.SetActive(false);
        RegistrationForm.SetActive(true);
    }

    public void HandleClickResetRegistration()
    {
        PlaySound("Sound/Common/ClickSound");

        // Clears all five fields, then revalidates so the toggles show the empty required fields
        // as invalid and the empty referrer as valid.
        RegisterUsername.text = string.Empty;
        Email.text = string.Empty;
        RegisterPassword.text = string.Empty;
        PasswordConfirm.text = string.Empty;
        Referer.text = string.Empty;

        ValidateRegistrationForm();
    }

    public void HandleClickSubmitRegistration()
    {
        PlaySound("Sound/Common/ClickSound");

        string header = l10n("GUI_ERROR_REG_INVALID_INPUT");
        DialogDetails.IconType iconType = DialogDetails.IconType.ERROR;
        // Only the first failing rule is reported, in this order: username length, password
        // length, password match, quote characters, empty email, then referrer format. Email is
        // only required to be non-empty here.
        if (!IsUsernameValidFormat (RegisterUsername.text.Trim ())) 
        {
            ShowDialog (header, l10n("GUI_ERROR_REG_USERNAME_LENGTH"), iconType, DialogDetails.Preset.OK).AutoClose();
        } 
        else if (!IsPasswordValidFormat (RegisterPassword.text.Trim ())) 
        {
            ShowDialog (header, l10n("GUI_ERROR_REG_PASSWORD_LENGTH"), iconType, DialogDetails.Preset.OK).AutoClose();
        } 
        else if (RegisterPassword.text.Trim () != PasswordConfirm.text.Trim ()) 
        {
            ShowDialog (header, l10n("GUI_ERROR_REG_PASSWORD_MISMATCH"), iconType, DialogDetails.Preset.OK).AutoClose();
        }
        else if (RegisterPassword.text.Trim().IndexOfAny("'\"".ToCharArray()) != -1)
        {
            // Rejects a password containing a single or double quote character, for example
            // ab'cdef.
            ShowDialog(header, l10n("GUI_ERROR_REG_PASSWORD_INVALID_CHARS"), iconType, DialogDetails.Preset.OK).AutoClose();
        }
        else if (string.IsNullOrEmpty(Email.text.Trim()))
        {
            ShowDialog(header, l10n("GUI_ERROR_REG_EMAIL_EMPTY"), iconType, DialogDetails.Preset.OK).AutoClose();
        }
        else if (!string.IsNullOrEmpty (Referer.text.Trim ()) && !IsUsernameValidFormat (Referer.text.Trim ())) 
        {
            ShowDialog (header, l10n("GUI_ERROR_REG_REFER_INVALID"), iconType, DialogDetails.Preset.OK).AutoClose();
        }
        else
        {
            // Both buttons stay disabled until a status reply arrives, which blocks duplicate
            // submissions; only a failure reply re-enables them in this class.
            ResetButton.interactable = false;
            SubmitButton.interactable = false;

            string username = RegisterUsername.text.Trim();
            string password = RegisterPassword.text.Trim();
            string email = Email.text.Trim();
            string referer = Referer.text.Trim();

            if (isFacebook)
            {
                GlobalServiceLocator.UserService.RegisterFacebookUser(username, password, email, referer, FacebookId, FacebookAuthToken);
            }
            else if (isSteam)
            {
                GlobalServiceLocator.UserService.RegisterSteamUser(username, password, email, referer, string.Empty);
            }
            else
            {
                GlobalServiceLocator.UserService.RegisterWebUser(username, password, email, referer);
            }
        }
    }

    /// <summary>
    /// HandleServerOnRegistrationStatus is an async method from the server
    /// that handles the moment where the server responds with the
    /// registration status. If the registration was a failure, we
    /// show the user an explanation of why the registration failed.
    /// </summary>
    /// <param name="status">Status contains the registration status returned from the server.</param>
    private void HandleServerOnRegistrationStatus(RegistrationStatus status)
    {
        if(status != RegistrationStatus.Success)
        {
            ResetButton.interactable = true;
            SubmitButton.interactable = true;

            string header = l10n("GUI_ERROR_REG_FAILED");
            // The message key is built from the numeric status, so a status whose value is 3 looks
            // up GUI_ERROR_REG_3.
            string message = l10n(string.Format("GUI_ERROR_REG_{0}", (int)status));

            if (currentDialog != null)
            {
                currentDialog.Close();
                currentDialog = null;
            }

            currentDialog = ShowDialog(header, message, DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();
        }
        else
        {
            if(currentDialog != null)
            {
                currentDialog.Close();
                currentDialog = null;
            }

            // On success, LoginSceneController's HandleOnRegistered hides the registration panel,
            // shows the login panel and starts a Facebook login.
            OnRegistered();
        }    
    }

    public void ValidateRegistrationForm()
    {
        bool validUsername = IsUsernameValidFormat (RegisterUsername.text.Trim ());
        ValidateControl (validUsername, RegisterUsername);

        bool validPassword = IsPasswordValidFormat(RegisterPassword.text.Trim());
        ValidateControl (validPassword, RegisterPassword);

        // The confirm field counts as valid only when the password itself passes its length rule
        // and both trimmed texts are equal, so a too-short password also marks the confirm field
        // invalid.
        bool matchedPasswords = IsPasswordValidFormat(RegisterPassword.text.Trim()) && RegisterPassword.text.Trim() == PasswordConfirm.text.Trim();
        ValidateControl (matchedPasswords, PasswordConfirm);

        // The referrer is optional: empty counts as valid, and any other value must pass the same
        // 3 to 20 character rule as a username.
        bool refererEmpty = string.IsNullOrEmpty (Referer.text.Trim ()) || IsUsernameValidFormat (Referer.text.Trim ());
        ValidateControl (refererEmpty, Referer);
    }

    /// <summary>
    /// Username must be at least 3 chars and at most 20 chars long.
    /// </summary>
    private bool IsUsernameValidFormat(string username)
    {
        // Null, empty or whitespace-only input fails before Length is read. The trimmed length
        // must be 3 to 20 inclusive, so ab fails and abc passes.
        var pass = (!string.IsNullOrEmpty(username) && username.Trim() != string.Empty);
        pass = pass && !(username.Trim().Length < 3 || username.Trim().Length > 20);
        return pass;
    }

    /// <summary>
    /// Password must be at least 6 chars and at most 32 chars long.
    /// </summary>
    private bool IsPasswordValidFormat(string password)
    {
        var pass = (!string.IsNullOrEmpty(password) && password.Trim() != string.Empty);
        // The trimmed length must be 6 to 32 inclusive; a 5-character password fails, 32
        // characters pass and 33 fail.
        pass = pass && !(password.Trim().Length < 6 || password.Trim().Length > 32);
        return pass;
    }

    private void ValidateControl(bool isValid, TMP_InputField inputField)
    {
        // Searches the field's child Toggles for the first one named ToggleValid or ToggleInvalid
        // and switches it on, then stops. It never switches the other toggle off itself, and if no
        // toggle has the name, nothing changes.
        string toggleName = isValid ? "ToggleValid" : "ToggleInvalid";
        var children = inputField.gameObject.GetComponentsInChildren<Toggle> ();
        if(children != null)
        {
            foreach (Toggle toggle in children) 
            {
                if(toggle.name == toggleName)
                {
                    toggle.isOn = true;
                    return;
                }
            }
        }
    }
}
