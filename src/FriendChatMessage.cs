/*
 * One chat message whose text, sender side and time are set once by the public constructor and are
 * read-only after that; isSelf true maps to Me, false to Them.
 */
using System;

public class FriendChatMessage
{
    public enum Sender { Me, Them }

    public string Message { get; private set; }
    public Sender From { get; private set; }
    public DateTime At { get; private set; }

    private FriendChatMessage()
    {
        // hidden
    }

    public FriendChatMessage( string message, bool isSelf, DateTime time )
    {
        Message = message;
        From = isSelf ? Sender.Me : Sender.Them;
        At = time;
    }
}
