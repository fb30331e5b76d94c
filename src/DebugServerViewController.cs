/*
 * Once services are ready, subscribes to user and lobby events and restores the saved credentials
 * into the login fields. It then shows the user's currencies and name and keeps a list of lobby
 * players. HandleLogin saves the credentials before calling the user service. Lobby join and leave
 * events add or remove list items, and lobby creation switches to the lobby scene. OnDestroy
 * removes the same four subscriptions that Start adds.
 */
using System.Collections;
using System.Collections.Generic;
using Client.Home;
using UnityEngine;
using UnityEngine.UI;

public class DebugServerViewController : MonoBehaviour
{
    /// <summary>
    /// These keys differ from DebugPanelController's, so the two panels keep separate saved
    /// credentials.
    /// </summary>
    private const string PREF_USERNAME = "__DEBUG__USERNAME";
    private const string PREF_PASSWORD = "__DEBUG__PASSWORD";

    [Header("Login")]
    public InputField UsernameInput;
    public InputField PasswordInput;

    [Header("User Information")]
    public Text MeritPointValue;
    public Text TownPointValue;
    public Text UsernameValue;

    [Header("Lobby")]
    public Button ListItem;
    public GameObject RoleListContainer;
    public GameObject PlayerListContainer;
    
    private IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        GlobalServiceLocator.UserService.OnUserInformationChanged += HandleOnUserInformationChanged;
        GlobalServiceLocator.LobbyService.OnUserJoinedLobby += HandleOnUserJoinedLobby;
        GlobalServiceLocator.LobbyService.OnUserLeftLobby += HandleOnUserLeftLobby;
        GlobalServiceLocator.LobbyService.OnLobbyCreated += HandleOnLobbyCreated;

        UsernameInput.text = PlayerPrefs.GetString(PREF_USERNAME, string.Empty);
        PasswordInput.text = PlayerPrefs.GetString(PREF_PASSWORD, string.Empty);
    }
    
    public void HandleLogin()
    {
        // Both fields must be non-empty; otherwise nothing is saved and no login starts.
        if (!string.IsNullOrEmpty(UsernameInput.text) && !string.IsNullOrEmpty(PasswordInput.text))
        {
            PlayerPrefs.SetString(PREF_USERNAME, UsernameInput.text);
            PlayerPrefs.SetString(PREF_PASSWORD, PasswordInput.text);
            GlobalServiceLocator.UserService.Login(UsernameInput.text, PasswordInput.text, Client.LoginType.Mobile, 1, 9999);
        }
    }

    void HandleOnUserInformationChanged(UserInformation info)
    {
        MeritPointValue.text = info.CurrencyTotal[CurrencyType.MeritPoints].ToString();
        TownPointValue.text = info.CurrencyTotal[CurrencyType.TownPoints].ToString();
        UsernameValue.text = info.Username;
    }

    public void HandleOnUserJoinedLobby(LobbyUser user, bool ShouldShowChat)
    {
        // Clones the ListItem template once for each user who joins.
        Button listItem = Instantiate(ListItem);
        // Items are appended in join order, so the sibling index follows that order.
        listItem.GetComponent<RectTransform>().SetParent(PlayerListContainer.transform);

        var texts = listItem.gameObject.transform.GetComponentsInChildren<Text>();

        // Only the first Text found under the item gets the username.
        if(texts.Length > 0)
        {
            texts[0].text = user.Username;
        }
    }

    public void HandleOnUserLeftLobby(LobbyUser user)
    {
        // Removes the child at user.Position, so it relies on the container's child order matching
        // lobby positions.
        Destroy(PlayerListContainer.transform.GetChild(user.Position).gameObject);
    }

    public void HandleOnLobbyCreated(bool isHost, GameMode mode)
    {
        // Switches scene whatever isHost and mode are.
        GlobalServiceLocator.ApplicationService.ShowScene(Scene.Lobby);
    }

    public void HandlePurchaseProductClicked()
    {     
        GlobalServiceLocator.NetworkService.SendMessage(new PurchaseProductMessage("30200600", 1));
    }

    public void HandleJoinLobby()
    {
        int gameModeId = 1; // right now our supported gamemode is always 1

        GlobalServiceLocator.LobbyService.JoinGame(gameModeId);
    }

    public void HandleClickAddRandomRole()
    {
    }  

    /// <summary>
    /// Mirrors the subscriptions in Start so a destroyed view receives no further callbacks.
    /// </summary>
    private void OnDestroy()
    {
        GlobalServiceLocator.UserService.OnUserInformationChanged -= HandleOnUserInformationChanged;
        GlobalServiceLocator.LobbyService.OnUserJoinedLobby -= HandleOnUserJoinedLobby;
        GlobalServiceLocator.LobbyService.OnUserLeftLobby -= HandleOnUserLeftLobby;
        GlobalServiceLocator.LobbyService.OnLobbyCreated -= HandleOnLobbyCreated;
    }
}
