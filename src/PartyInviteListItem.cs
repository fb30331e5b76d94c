/*
 * One received party invite in the notifications view: the host's name, Accept and Decline.
 * Accept answers Loading (the party view then accepts once the party is joined), Decline answers
 * Deny; the friend service then drops the invite and the view its row.
 */
using TMPro;
using UnityEngine.UI;

public class PartyInviteListItem : ListItem<PartyInvite>
{
    public TextMeshProUGUI HostNameText;
    public Button AcceptButton;
    public Button DeclineButton;

    void Start()
    {
        AcceptButton.onClick.AddListener(HandleClickAccept);
        DeclineButton.onClick.AddListener(HandleClickDecline);
    }

    public void HandleClickAccept()
    {
        PlaySound("Sound/Common/ClickSound");
        GlobalServiceLocator.FriendService.SendPartyInviteResponse(Data, PartyResponse.Loading);
    }

    public void HandleClickDecline()
    {
        PlaySound("Sound/Common/ClickSound");
        GlobalServiceLocator.FriendService.SendPartyInviteResponse(Data, PartyResponse.Deny);
    }

    protected override void OnDataSet(PartyInvite invite)
    {
        HostNameText.SetText(invite.HostUsername);
    }
}
