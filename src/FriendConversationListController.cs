/*
 * Keeps a chat list in step with one friend's conversation. SetFriend clears the list and replays
 * the stored history from the friend service. Live messages from the service's event are appended
 * only when they belong to the current friend. Each message is rebuilt as a bold speaker label
 * plus escaped text and shown with the Me or Them template.
 */
using UnityEngine;

public class FriendConversationListController : ListController<FriendChatMessage>
{
    public FriendConversationListItem ItemTemplateMe;
    public FriendConversationListItem ItemTemplateThem;
    protected Friend friend_;

	void Start ()
    {
        GlobalServiceLocator.FriendService.OnFriendChatMessage += HandleOnFriendChatMessage;
	}

    void OnDestroy()
    {
        GlobalServiceLocator.FriendService.OnFriendChatMessage -= HandleOnFriendChatMessage;
    }

    public void SetFriend(Friend friend)
    {
        // Choosing the current friend again keeps the list as it is instead of rebuilding it.
        if (friend_ == friend)
        {
            return;
        }


        friend_ = friend;
        Clear();

        InitializeNewConversation();
    }

    void HandleOnFriendChatMessage(Friend friend, FriendChatMessage message)
    {
        if (friend == friend_)
        {
            HandleNewConversationMessage(friend, message);
        }
    }

    protected void InitializeNewConversation()
    {
        if (friend_ == null)
        {
            return;
        }

        FriendConversation conversation = GlobalServiceLocator.FriendService.GetFriendConversation(friend_);

        if (conversation == null)
        {
            return;
        }

        var messages = conversation.GetMessages();

        foreach (FriendChatMessage message in messages)
        {
            HandleNewConversationMessage(friend_, message);
        }
    }

    private void HandleNewConversationMessage(Friend friend, FriendChatMessage message)
    {
        FriendConversationListItem itemTemplate = message.From == FriendChatMessage.Sender.Me ? ItemTemplateMe : ItemTemplateThem;

        // The copy's timestamp is the moment it is added, not the send time, so replayed history
        // all carries the time it was loaded.
        FriendChatMessage addMessage = new FriendChatMessage((message.From == FriendChatMessage.Sender.Me) ? string.Format("<b>{0}:</b>{1}", l10n("GUI_ME"),  EscapeRichText(message.Message)) : string.Format("<b>{0}:</b>{1}", EscapeRichText(friend.UserName),  EscapeRichText(message.Message)), (message.From == FriendChatMessage.Sender.Me), System.DateTime.Now);
        AddListData(addMessage, itemTemplate);

        // Resets the scrollbar to 0 after every added line.
        scrollBar.value = 0;
        Debug.LogFormat("Scrollbar value is: {0}", scrollBar.value);
    }

    // Shows plain text literally by keeping "<" from opening a rich text tag.
    private static string EscapeRichText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        // For example, "a<b>" becomes "a<", a zero-width space, then "b>", which no longer matches
        // a tag.
        return text.Replace("<", "<\u200B");
    }
}
