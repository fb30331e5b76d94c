/*
 * Shows one sent party invitation as a row with the invitee's name and a status icon chosen from
 * the invite's status. Each status maps to one of the sprite fields set on the prefab, and several
 * statuses share a sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PartyMemberInviteListItem : ListItem<PartyMemberInvite> {
    public TextMeshProUGUI PlayerName;
    public Image InviteStatusImage;

    public Sprite InvitePending;
    public Sprite InviteDenied;
    public Sprite InviteAccepted;
    public Sprite InviteCanceled;
    public Sprite InviteLeft;
    public Sprite InviteLocaleDiffers;
    public Sprite InviteNoCoven;
    public Sprite InviteFailed;

    protected override void OnDataSet(PartyMemberInvite data) {
        this.PlayerName.text = data.Username;

        // Loading and Pending both show the pending icon, and Kicked reuses the left icon, so
        // eight sprites cover ten statuses.
        switch (data.Status) {
            case PartyMemberInviteStatus.Accepted:
                this.InviteStatusImage.sprite = InviteAccepted;
                break;
            case PartyMemberInviteStatus.Canceled:
                this.InviteStatusImage.sprite = InviteCanceled;
                break;
            case PartyMemberInviteStatus.Denied:
                this.InviteStatusImage.sprite = InviteDenied;
                break;
            case PartyMemberInviteStatus.Left:
                this.InviteStatusImage.sprite = InviteLeft;
                break;
            case PartyMemberInviteStatus.Failed:
                this.InviteStatusImage.sprite = InviteFailed;
                break;
            case PartyMemberInviteStatus.NoCoven:
                this.InviteStatusImage.sprite = InviteNoCoven;
                break;
            case PartyMemberInviteStatus.Locale:
                this.InviteStatusImage.sprite = InviteLocaleDiffers;
                break;
            case PartyMemberInviteStatus.Loading:
                this.InviteStatusImage.sprite = InvitePending;
                break;
            case PartyMemberInviteStatus.Pending:
                this.InviteStatusImage.sprite = InvitePending;
                break;
            case PartyMemberInviteStatus.Kicked:
                this.InviteStatusImage.sprite = InviteLeft;
                break;
            // A status outside these cases is logged as a warning and shown as pending, so the row
            // still displays an icon.
            default:
                Debug.LogWarningFormat("Unrecognized PartyMemberInviteStatus passed to PartyMemberInviteListItem. Status: {0}", data.Status);
                this.InviteStatusImage.sprite = InvitePending;
                break;
        }
    }
}
