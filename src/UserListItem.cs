/*
 * Shows one lobby user with either a player icon or a host icon. OnDataSet stores the name, loads
 * the user's lobby icon sprite asynchronously and sets the host icon. Each item also listens for
 * host changes and shows the host icon only if the new host matches its stored name. Clicking the
 * required Button plays a sound and raises activation.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UserListItem : ListItem<LobbyUser>
{
    public TextMeshProUGUI UserName;
    public Image PlayerIcon;
    public Image HostIcon;
    private string userName;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => 
        { 
            this.PlaySound("Sound/Common/ClickSound");
            this.RaiseOnItemActivated();
        });

        GlobalServiceLocator.LobbyService.OnHostChanged += HandleOnHostChanged;
    }

    void OnDestroy()
    {
        GlobalServiceLocator.LobbyService.OnHostChanged -= HandleOnHostChanged;
    }

    void HandleOnHostChanged(LobbyUser user)
    {
        // Names are compared after trimming and lower-casing, so "Host " and "host" match; every
        // other item switches back to the player icon.
        var host = user.IsHost && user.Username.Trim().ToLower() == userName.Trim().ToLower();
        HostIcon.enabled = host;
        PlayerIcon.enabled = !host;
    }

    protected override void OnDataSet(LobbyUser user)
    {
        userName = user.Username;
        UserName.SetText(user.Username);

        var cosmeticData = GlobalServiceLocator.CustomizationService.GetLobbyIconData(user.LobbyIconId);
        if (cosmeticData != null)
        {
            // The sprite arrives later, and when it does, the player icon is enabled only for
            // users who are not the host.
            CreateSprite(cosmeticData.PreviewFile).Then(sprite =>
            {
                PlayerIcon.sprite = sprite;
                PlayerIcon.enabled = !user.IsHost;
            });
        }

        HostIcon.enabled = user.IsHost;
    }
}
