/*
 * Shows one party member with a role icon and, for the local party host, an expandable action
 * panel to give host, give invite powers or kick that member. OnDataSet stores the member and sets
 * the name. The icon and panel are recomputed by Refresh, which runs on Start and on every click
 * of the player button. The action buttons only send their request through the friend service and
 * leave any visible change to later updates.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PartyMemberListItem : ListItem<PartyMember> {

    public Sprite HostSprite;
    public Sprite InviteSprite;
    public Sprite VanillaSprite;

    public Image PlayerImage;
    public TextMeshProUGUI PlayerName;

    public Button playerButton;
    public GameObject actionPanel;
    public GameObject giveHostButtonPanel;
    public GameObject giveInviteButtonPanel;
    public GameObject kickButtonPanel;

    public TintController Tinter;

    /// <summary>
    /// Toggled by each player-button click, and it only takes effect while the local user is host.
    /// </summary>
    private bool expanded_;
    private PartyMember partyMember_;

    /// <summary>
    /// Refresh reads partyMember_.IsHost before any null check, so OnDataSet must have run before
    /// Start.
    /// </summary>
    private void Start() {
        Refresh();
    }

    public void OnPlayerButtonClick() {
        this.expanded_ = !this.expanded_;
        Refresh();
    }

    public void OnGiveHostButtonClick() {
        Debug.LogFormat("Giving Host Powers to user {0}", this.partyMember_.Username);
        GlobalServiceLocator.FriendService.GiveHost(this.partyMember_);
    }

    public void OnGiveInviteButtonClick() {
        Debug.LogFormat("Giving Invite Powers to user {0}", this.partyMember_.Username);
        GlobalServiceLocator.FriendService.GiveInvitePermissions(this.partyMember_);
    }

    public void OnKickButtonClick() {
        Debug.LogFormat("Kicking user {0}", this.partyMember_.Username);
        GlobalServiceLocator.FriendService.Kick(this.partyMember_);
    }

    private void Refresh() {
        // Update the Image
        if (this.partyMember_.IsHost) {
            this.PlayerImage.sprite = this.HostSprite;
        } else if (!this.partyMember_.IsHost && this.partyMember_.HasInvitePowers) {
            this.PlayerImage.sprite = this.InviteSprite;
        } else {
            this.PlayerImage.sprite = this.VanillaSprite;
        }

        bool showActionPanel = GlobalServiceLocator.FriendService.IAmPartyHost && this.expanded_ && this.partyMember_ != null;
        if (showActionPanel) {
            actionPanel.SetActive(true);

            // A host row offers no give-host or kick action, and a member who already has invite
            // powers offers no give-invite action.
            giveHostButtonPanel.SetActive(!this.partyMember_.IsHost);
            giveInviteButtonPanel.SetActive(!this.partyMember_.HasInvitePowers);
            kickButtonPanel.SetActive(!this.partyMember_.IsHost);
        } else {
            giveHostButtonPanel.SetActive(false);
            giveInviteButtonPanel.SetActive(false);
            kickButtonPanel.SetActive(false);
            actionPanel.SetActive(false);
        }

        Tinter.UpdateTintColors(PermissionLevel.Unspecified, gameObject);
    }

    protected override void OnDataSet(PartyMember data) {
        this.partyMember_ = data;
        this.PlayerName.text = data.Username;
    }

}
