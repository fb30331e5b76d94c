/*
 * The notifications view of the friends panel. It shows the oldest pending friend request (the
 * sender's name, Accept and Decline) and answers it through the friend service, which removes it
 * and brings up the next one. Below it, a row from PartyInviteTemplate for each received party
 * invite. It raises OnNotificationsUpdated whenever anything counted as a notification changes:
 * friend requests, party invites, kicks and friend chat messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start waits for the services, wires the buttons and subscribes to the friend service, then draws
/// once. Every later friend-request or party-invite event redraws the whole view from the service's
/// current lists rather than applying the single change it reports. Accept and Decline act on the
/// same first request that Refresh shows.
/// </summary>
public class FriendsNotificationController : UIController
{
    public TextMeshProUGUI RequestNameText;
    public Button AcceptButton;
    public Button DeclineButton;
    public PartyInviteListItem PartyInviteTemplate;

    public Action OnNotificationsUpdated = () => { };

    /// <summary>
    /// Set only after every subscription is made. An object destroyed before services were ready
    /// therefore skips unsubscribing in OnDestroy.
    /// </summary>
    private bool listening_ = false;
    private List<PartyInviteListItem> partyInviteItems_ = new List<PartyInviteListItem>();

    IEnumerator Start()
    {
        // Start is a coroutine, so nothing below touches GlobalServiceLocator until the services
        // report they are initialized.
        yield return new WaitForServiceInitialization();

        if (AcceptButton != null)
        {
            AcceptButton.onClick.AddListener(HandleClickAccept);
        }

        if (DeclineButton != null)
        {
            DeclineButton.onClick.AddListener(HandleClickDecline);
        }

        IFriendService friendService = GlobalServiceLocator.FriendService;
        friendService.OnReceivedFriendRequests += HandleOnReceivedFriendRequests;
        friendService.OnRemoveFriendRequest += HandleOnRemoveFriendRequest;
        friendService.OnAddPartyInvite += HandleOnPartyInviteChanged;
        friendService.OnRemovePartyInvite += HandleOnPartyInviteChanged;
        friendService.OnKickedFromParty += HandleOnNotificationChanged;
        friendService.OnRemovedKick += HandleOnNotificationChanged;
        friendService.OnFriendChatMessage += HandleOnFriendChatMessage;
        listening_ = true;

        // The first draw picks up requests and invites that already existed before these
        // subscriptions.
        Refresh();
    }

    void OnDestroy()
    {
        // During shutdown the locator may already be gone, and then there is no service left to
        // unsubscribe from.
        if (listening_ && GlobalServiceLocator.Instance != null)
        {
            IFriendService friendService = GlobalServiceLocator.FriendService;
            friendService.OnReceivedFriendRequests -= HandleOnReceivedFriendRequests;
            friendService.OnRemoveFriendRequest -= HandleOnRemoveFriendRequest;
            friendService.OnAddPartyInvite -= HandleOnPartyInviteChanged;
            friendService.OnRemovePartyInvite -= HandleOnPartyInviteChanged;
            friendService.OnKickedFromParty -= HandleOnNotificationChanged;
            friendService.OnRemovedKick -= HandleOnNotificationChanged;
            friendService.OnFriendChatMessage -= HandleOnFriendChatMessage;
        }
    }

    public void HandleClickAccept()
    {
        FriendRequest request = GetShownRequest();
        if (request != null)
        {
            PlaySound("Sound/Common/ClickSound");
            // The view does not redraw here. The next request appears only when a friend-service
            // event triggers Refresh.
            GlobalServiceLocator.FriendService.AcceptFriendRequest(request);
        }
    }

    public void HandleClickDecline()
    {
        FriendRequest request = GetShownRequest();
        if (request != null)
        {
            PlaySound("Sound/Common/ClickSound");
            GlobalServiceLocator.FriendService.DeclineFriendRequest(request);
        }
    }

    private FriendRequest GetShownRequest()
    {
        if (GlobalServiceLocator.Instance == null)
        {
            return null;
        }

        List<FriendRequest> requests = GlobalServiceLocator.FriendService.FriendRequests;
        // An empty or null list gives null, and Refresh then hides the name and both buttons, and
        // the click handlers do nothing.
        return requests != null && requests.Count > 0 ? requests[0] : null;
    }

    private void Refresh()
    {
        FriendRequest request = GetShownRequest();
        bool hasRequest = request != null;

        if (RequestNameText != null)
        {
            RequestNameText.SetText(hasRequest ? request.UserName : string.Empty);
            RequestNameText.gameObject.SetActive(hasRequest);
        }

        if (AcceptButton != null)
        {
            AcceptButton.gameObject.SetActive(hasRequest);
        }

        if (DeclineButton != null)
        {
            DeclineButton.gameObject.SetActive(hasRequest);
        }

        // Every refresh destroys all existing rows and rebuilds one per current invite, so the
        // rows always match PartyInvites in order and count.
        partyInviteItems_.ForEach(item => Destroy(item.gameObject));
        partyInviteItems_.Clear();
        foreach (PartyInvite invite in GlobalServiceLocator.FriendService.PartyInvites)
        {
            // Copies are parented to this view and activated explicitly, so the template itself
            // can stay hidden.
            PartyInviteListItem item = Instantiate(PartyInviteTemplate, transform);
            item.gameObject.SetActive(true);
            item.SetData(invite);
            partyInviteItems_.Add(item);
        }

        // Raised only after the rows are rebuilt, so listeners see the finished state.
        OnNotificationsUpdated();
    }

    /// <summary>
    /// The passed list is ignored; Refresh reads the service's own FriendRequests.
    /// </summary>
    private void HandleOnReceivedFriendRequests(List<FriendRequest> requests)
    {
        Refresh();
    }

    private void HandleOnRemoveFriendRequest(FriendRequest request)
    {
        Refresh();
    }

    private void HandleOnPartyInviteChanged(PartyInvite invite)
    {
        Refresh();
    }

    /// <summary>
    /// Kicks and friend chat messages change nothing drawn in this view, so they only raise the
    /// event.
    /// </summary>
    private void HandleOnNotificationChanged()
    {
        OnNotificationsUpdated();
    }

    private void HandleOnFriendChatMessage(Friend friend, FriendChatMessage message)
    {
        OnNotificationsUpdated();
    }
}
