/*
 * Restores the saved credentials and game-mode index once services are ready, and fills the
 * game-mode and promotion dropdowns from the rules and promotion services. Its buttons log in,
 * join a lobby, create a party, fake or request a promotion, and toggle account perks through
 * system commands. The handlers read the Username, Password and GameMode properties and index the
 * lists that Start builds, so Start must finish before they are used. Credentials go back to
 * PlayerPrefs only after a login reaches the home scene, or when SaveUsernamePassword is called
 * directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DebugPanelController : MonoBehaviour
{
    [Header("UI")]
    public InputField UsernameField;
    public InputField PasswordField;
    public Dropdown GameModeDropdown;

    [Header("Promos")]
    public Dropdown PromoDropdown;
    public TMP_InputField DurationField;
    public TMP_InputField DiscountField;

    public string Username { get; set; }
    public string Password { get; set; }

    /// <summary>
    /// index of the selected game mode from the dropdown list
    /// </summary>
    public int GameMode { get; set; }

    /// <summary>
    /// Holds the modes in the order of the rules dictionary's Values, the same order the dropdown
    /// options are added, so a dropdown index maps to the same position here.
    /// </summary>
    List<GameMode> gameModeList_;
    /// <summary>
    /// The promo dropdown has one more option than this list: a trailing empty entry whose index
    /// equals promoList_.Count.
    /// </summary>
    List<IPromotionService.PromotionInfo> promoList_;
    /// <summary>
    /// The scene-loaded handler added by the last HandleClickLoginToLobby call, if any.
    /// </summary>
    Action<Scene> loginToLobbyHandler_;

    private IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        // A missing key reads as 0, which the check below turns into 1.
        GameMode = PlayerPrefs.GetInt("DebugPanel.GameMode");
        Username = PlayerPrefs.GetString("DebugPanel.Username");
        Password = PlayerPrefs.GetString("DebugPanel.Password");

        if (!PlayerPrefs.HasKey("DebugPanel.GameMode"))
        {
            GameMode = 1;
        }

        UsernameField.text = Username;
        PasswordField.text = Password;

        // initialize the game mode drop down
        var modes = GlobalServiceLocator.GameRulesService.GetGameRules().GameModes;
        gameModeList_ = new List<GameMode>(modes.Values);
        List<string> gameModeDropdownList = new List<string>();

        foreach (GameMode mode in gameModeList_)
        {
            gameModeDropdownList.Add(mode.Label);
        }

        GameModeDropdown.AddOptions(gameModeDropdownList);
        // GameMode is used as a dropdown index, not as a mode id.
        GameModeDropdown.value = GameMode;

        // initialize the promo dropdown
        List<string> promoDropdownList = new List<string>();
        promoList_ = GlobalServiceLocator.PromotionsService.GetPromotions();

        foreach (var promo in promoList_)
        {
            promoDropdownList.Add(promo.name);
        }

        // add an extra one for no promotion at all
        promoDropdownList.Add(string.Empty);

        PromoDropdown.AddOptions(promoDropdownList);
    }

    public void HandleClickLoginToLobby()
    {
        // when we see the home scene, queue up the lobby
        Action<Scene> handler = null;
        // The delegate is declared as null first so the lambda can capture its own variable and
        // unsubscribe itself.
        handler = (Scene scene) =>
        {
            if (scene == Scene.Home)
            {
                // Joins by the Id of the mode at position GameMode, for example index 1 gives
                // gameModeList_[1].Id.
                GlobalServiceLocator.LobbyService.JoinGame(gameModeList_[GameMode].Id);
                // Without removing itself, every later load of the home scene would join a lobby
                // again.
                GlobalServiceLocator.ApplicationService.OnSceneLoaded -= handler;
                SaveUsernamePassword();
                PlayerPrefs.SetInt("DebugPanel.GameMode", GameMode);
            }
        };

        // Subscribes before starting the login so the home-scene load that follows it is not
        // missed.
        GlobalServiceLocator.ApplicationService.OnSceneLoaded -= loginToLobbyHandler_;
        loginToLobbyHandler_ = handler;
        GlobalServiceLocator.ApplicationService.OnSceneLoaded += handler;
        // kick off login
        GlobalServiceLocator.UserService.Login(Username, Password, Client.LoginType.Mobile, 1, 9999);
    }

    public void HandleClickLogin()
    {
        // Same login call, but it joins no lobby and saves nothing.
        GlobalServiceLocator.UserService.Login(Username, Password, Client.LoginType.Mobile, 1, 9999);
    }

    public void HandleClickCreateParty()
    {
        GlobalServiceLocator.FriendService.CreateParty();
    }

    public void HandleClickShowPromo()
    {
        Debug.LogFormat("HandleClickShowPromo {0}", PromoDropdown.value);

        if (!GlobalServiceLocator.UserService.IsLoggedIn)
        {
            Debug.LogWarningFormat("Must be logged in for the Promo Tester to function correctly.");
            return;
        }

        IPromotionService.PromotionDetails d = new IPromotionService.PromotionDetails();

        // The promotion id is the dropdown index, which is the position in promoList_; the
        // trailing empty option gives promoList_.Count.
        d.PromotionId = PromoDropdown.value;
        d.PromotionInstanceId = 0;
        // The field holds a percentage, so "25" becomes 0.25. Non-numeric text makes float.Parse
        // or Convert.ToInt32 throw, and then no promotion is raised and the panel stays open.
        d.Discount = (float.Parse(DiscountField.text)) * 0.01f;
        d.DurationSeconds = Convert.ToInt32(DurationField.text);

        // Raises the event locally as if the server had sent it, then hides this panel.
        GlobalServiceLocator.PromotionsService.RaiseOnPromotionReceived(d);
        this.gameObject.SetActive(false);
    }

    public void HandleClickRequestPromo()
    {
        Debug.LogFormat("HandleClickRequestPromo {0}", PromoDropdown.value);
        // Sends the dropdown index as text, so the trailing empty option sends promoList_.Count.
        GlobalServiceLocator.ChatService.SendSystemCommand(Client.SystemCommandId.RequestPromotion, PromoDropdown.value.ToString());
    }

    public void HandleToggleCoven()
    {
        GlobalServiceLocator.ChatService.SendSystemCommand(Client.SystemCommandId.ToggleUserCoven, "2");
    }

    public void HandleToggleWebPremium()
    {
        GlobalServiceLocator.ChatService.SendSystemCommand(Client.SystemCommandId.ToggleUserWebPremium, "4");
    }

    public void HandleToggleMobilePremium()
    {
        GlobalServiceLocator.ChatService.SendSystemCommand(Client.SystemCommandId.ToggleUserMobilePremium, "8");
    }

    /// <summary>
    /// Public so the UI can call it directly; HandleClickLoginToLobby also calls it after reaching
    /// the home scene.
    /// </summary>
    public void SaveUsernamePassword()
    {
        PlayerPrefs.SetString("DebugPanel.Username", Username);
        PlayerPrefs.SetString("DebugPanel.Password", Password);
    }
}
