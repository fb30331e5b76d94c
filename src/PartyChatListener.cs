/*
 * Bridges party events from the friend service into the ChatController on the same object, turning
 * each event into a styled chat line, and sends typed input out through the chat service. Start
 * waits for services before it looks up the ChatController and subscribes, and OnDestroy undoes
 * the friend-service subscriptions. Most notices are built as a bold username followed by a
 * localized suffix. The Print helpers route them to the chat with a PartyChatStyle constant, and
 * error lines also play a sound.
 */
using System.Collections;
using UnityEngine;
using TMPro;

[RequireComponent(typeof(ChatController))]
public class PartyChatListener : UIController
{
    public TMP_FontAsset Font;

    ChatController chatController;

    /// <summary>
    /// Starts as an empty delegate so RaiseOnPartyChatInitialized can invoke it with no
    /// subscribers; it fires once, after input and all friend-service listeners are hooked up.
    /// </summary>
    public event System.Action OnPartyChatInitialized = delegate { };

    protected void RaiseOnPartyChatInitialized()
    {
        OnPartyChatInitialized();
    }

    IEnumerator Start()
    {
        Debug.Log("Starting PartyChatListener.");

        // Everything below waits for service initialization, and the friend-service handlers are
        // only subscribed after chatController is assigned, so they never run with it unset.
        yield return new WaitForServiceInitialization();

        // RequireComponent keeps a ChatController on this object, so the lookup here finds one.
        chatController = GetComponent<ChatController>();
        chatController.OnChatInput += HandleOnChatInput;

        AddListeners();

        RaiseOnPartyChatInitialized();

        // Announces host status already held at startup, since HandleOnUpdateYouArePartyHost only
        // reacts to events raised after AddListeners.
        if (GlobalServiceLocator.FriendService.IAmPartyHost)
            PrintServerMessage(l10n("GUI_YOU_ARE_NOW_THE_HOST"));
    }

    void OnDestroy()
    {
        RemoveListeners();
    }

    void AddListeners()
    {
        GlobalServiceLocator.FriendService.OnPartyChatMessage += HandleOnChatMessage;
        GlobalServiceLocator.FriendService.OnPartyStatusChanged += HandleOnUpdatePartyStatus;
        GlobalServiceLocator.FriendService.OnHostSetPartyConfigs += HandleOnHostSetPartyConfigs;
        GlobalServiceLocator.FriendService.OnPartyMemberInviteUpdated += HandleOnPartyMemberInviteUpdated;
        GlobalServiceLocator.FriendService.OnPartyMemberKicked += HandleOnPartyMemberKicked;
        GlobalServiceLocator.FriendService.OnUpdateYouArePartyHost += HandleOnUpdateYouArePartyHost;
        GlobalServiceLocator.FriendService.OnPartyMemberHasInvitePower += HandleOnPartyMemberHasInvitePower;
        GlobalServiceLocator.FriendService.OnNewPartyHost += HandleOnNewPartyHost;
        GlobalServiceLocator.FriendService.OnAddPartyMember += HandleOnAddPartyMember;

        Debug.Log("PartyChatListener listeners added.");
    }

    void RemoveListeners()
    {
        // The service may already be gone at teardown; removing handlers that were never added,
        // for example when destroyed before Start finished, is a no-op in C#.
        if (GlobalServiceLocator.FriendService != null)
        {
			GlobalServiceLocator.FriendService.OnPartyChatMessage -= HandleOnChatMessage;
			GlobalServiceLocator.FriendService.OnPartyStatusChanged -= HandleOnUpdatePartyStatus;
			GlobalServiceLocator.FriendService.OnHostSetPartyConfigs -= HandleOnHostSetPartyConfigs;
			GlobalServiceLocator.FriendService.OnPartyMemberInviteUpdated -= HandleOnPartyMemberInviteUpdated;
			GlobalServiceLocator.FriendService.OnPartyMemberKicked -= HandleOnPartyMemberKicked;
			GlobalServiceLocator.FriendService.OnUpdateYouArePartyHost -= HandleOnUpdateYouArePartyHost;
            GlobalServiceLocator.FriendService.OnPartyMemberHasInvitePower -= HandleOnPartyMemberHasInvitePower;
            GlobalServiceLocator.FriendService.OnNewPartyHost -= HandleOnNewPartyHost;
            GlobalServiceLocator.FriendService.OnAddPartyMember -= HandleOnAddPartyMember;
        }

        Debug.Log("PartyChatListener listeners removed.");
    }

	protected void HandleOnUpdatePartyStatus(bool inParty)
    {
        Debug.Log("Entered PartyChatListener.HandleUpdatePartyStatus");

        // Only leaving a party clears the chat; true leaves existing lines in place.
        if (inParty == false)
        {
            Debug.Log("Clearing old party chats.");
            chatController.Clear();
        }
    }

	protected void HandleOnChatMessage(PartyChatMessageData messageData)
	{
		chatController.AddUserMessage (messageData.From, messageData.Message, PartyChatStyle.UserChat);
	}

	protected void HandleOnHostSetPartyConfigs(int brand, int gameMode, int result)
	{
		// Result 1 prints four localized error lines, each with its own error sound through
		// PrintErrorMessage. Result 2 prints one line with the raw numbers appended; for example,
		// mode 3 and brand 1 give '... 3 Brand: 1 Result: 2'. Any other result prints nothing.
		if(result == 1)
		{
			PrintErrorMessage (l10n("GUI_PARTY_SWITCH_BRAND_FAIL"));
			PrintErrorMessage (l10n("GUI_PARTY_SWITCH_BRAND_FAIL2"));
			PrintErrorMessage (l10n("GUI_PARTY_SWITCH_BRAND_FAIL3"));
			PrintErrorMessage (l10n("GUI_PARTY_SWITCH_BRAND_FAIL4"));
		}
		else if(result == 2)
		{
			PrintErrorMessage (l10n("GUI_PARTY_GAME_MODE_FAIL") + " " + gameMode + " Brand: " + brand + " Result: " + result);
		}
	}

	protected void HandleOnPartyMemberInviteUpdated(PartyMemberInvite partyMemberInvite)
	{
        Debug.LogFormat("Entered PartyChatListener.HandleOnPartyMemberInviteUpdated. Member: <b>{0}</b> | Status: <b>{1}</b>", partyMemberInvite.Username, partyMemberInvite.Status);

        // NoCoven and Locale print as errors, Accepted as a server notice, and Left in red without
        // the error sound; every other status is ignored here.
        switch (partyMemberInvite.Status)
        {
            case PartyMemberInviteStatus.NoCoven:
				PlaySound("Sound/Common/Error");
				string noCovenMessage = string.Format("<b>{0}</b>{1}", partyMemberInvite.Username, l10n("GUI_USER_DOES_NOT_OWN_COVEN"));
				PrintErrorMessage(noCovenMessage);
				break;

            case PartyMemberInviteStatus.Locale:
                string localeMessage = string.Format("<b>{0}</b>{1}", partyMemberInvite.Username, l10n("GUI_USER_LOCALE_DIFFERS"));
                PrintErrorMessage(localeMessage);
                break;

            case PartyMemberInviteStatus.Accepted:
				string joinedPartyMessage = string.Format ("<b>{0}</b>{1}", partyMemberInvite.Username, l10n ("GUI_JOINED_THE_PARTY"));
				PrintServerMessage (joinedPartyMessage);
				break;

			case PartyMemberInviteStatus.Left:
				string leftPartyMessage = string.Format ("<b>{0}</b>{1}", partyMemberInvite.Username, l10n ("GUI_LEFT_THE_PARTY"));
				PrintRedMessage (leftPartyMessage);
				break;

			default:
				break;
		}
	}

    /// <summary>
    /// Kept silent; member joins are reported through the Accepted case of
    /// HandleOnPartyMemberInviteUpdated.
    /// </summary>
    private void HandleOnAddPartyMember(PartyMember member)
    {
		//don't print anything
	}

	protected void HandleOnUpdateYouArePartyHost(bool IAmPartyHost)
    {
        if(IAmPartyHost)
        {
			string youAreNowHost = l10n("GUI_YOU_ARE_NOW_THE_HOST");
			PrintServerMessage (youAreNowHost);
		}
	}

	protected void HandleOnPartyMemberKicked(PartyMember partyMember)
    {
        if (partyMember != null)
        {
			string partyMemberKicked = string.Format("<b>{0}</b>{1}", partyMember.Username, l10n("GUI_KICKED_FROM_PARTY"));
			PrintServerMessage(partyMemberKicked);
		}
	}

	protected void HandleOnPartyMemberHasInvitePower(PartyMember partyMember)
	{
        if (partyMember != null && partyMember.HasInvitePowers)
        {
            string partyMemberHasInvitePower = string.Format("<b>{0}</b>{1}", partyMember.Username, l10n("GUI_HAS_INVITE_POWER"));
			PrintServerMessage(partyMemberHasInvitePower);
		}
	}

	protected void HandleOnNewPartyHost(PartyMember partyMember)
	{
        // Ignores members whose IsHost is false and skips the local user by case-insensitive name
        // match, because the local user's own promotion is announced by
        // HandleOnUpdateYouArePartyHost.
        if (partyMember != null && partyMember.IsHost && partyMember.Username.ToLower() != GlobalServiceLocator.UserService.UserInfo.Username.ToLower())
        {
			string newPartyHost = string.Format("<b>{0}</b>{1}", partyMember.Username, l10n("GUI_IS_NOW_THE_HOST"));
			PrintServerMessage(newPartyHost);
		}
	}

    /// <summary>
    /// Prints a bold help heading followed by instruction lines, all in the system style.
    /// </summary>
    protected void PrintPartyHelpCommands()
    {
        PrintSystemMessage(string.Format("<b>{0}</b>", l10n("GUI_LOBBY_HELP")));
        PrintSystemMessage(l10n("GUI_LOBBY_COMMAND_INSTRUCTION1"));
		PrintSystemMessage(l10n("GUI_LOBBY_COMMAND_INSTRUCTION3"));
        PrintSystemMessage(l10n("GUI_LOBBY_COMMAND_INSTRUCTION4"));
    }

    void PrintServerMessage(string serverMessage)
    {
        chatController.AddMessage(serverMessage, PartyChatStyle.ServerMessage);
    }

    void PrintSystemMessage(string systemMessage)
    {
        chatController.AddMessage(systemMessage, PartyChatStyle.SystemMessage);
    }

    /// <summary>
    /// Error output is red text plus the error sound; PrintRedMessage alone gives the red text
    /// silently.
    /// </summary>
    void PrintErrorMessage(string errorMessage)
    {
        PlaySound("Sound/Common/Error");
        PrintRedMessage(errorMessage);
    }

    void PrintRedMessage(string msg)
    {
		chatController.AddMessage(msg, PartyChatStyle.ErrorMessage);
    }

    /// <summary>
    /// The text is not added to the chat here; lines only show when they arrive through
    /// HandleOnChatMessage.
    /// </summary>
    public void HandleOnChatInput(string text)
    {
        GlobalServiceLocator.ChatService.SendPartyMessage(text);
    }
}
