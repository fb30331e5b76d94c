/*
 * Keeps a conversation's messages in the order they were added. GetMessages returns a read-only
 * wrapper over the live list, so later additions show through an earlier wrapper.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class FriendConversation
{
    protected List<FriendChatMessage> Messages = new List<FriendChatMessage>();

    public FriendConversation()
    {
    }

    public void AddMessage( FriendChatMessage message )
    {
        Messages.Add( message );
    }

    public ReadOnlyCollection<FriendChatMessage> GetMessages()
    {
        return new ReadOnlyCollection<FriendChatMessage>( Messages );
    }
}
