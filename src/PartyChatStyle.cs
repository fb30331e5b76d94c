/// <summary>
/// String keys passed to ChatController to choose how each chat line is styled.
/// </summary>
public class PartyChatStyle
{
    public const string UserChat = "user";
    public const string ModeratorMessage = "moderator";
    public const string ServerMessage = "server";
    public const string SystemMessage = "system";
    public const string ErrorMessage = "error";
}
