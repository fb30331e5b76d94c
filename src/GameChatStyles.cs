/// <summary>
/// Names the chat message styles as string constants, so callers tag a message by name instead of
/// repeating literals. There are fourteen, covering kinds such as system notices, whispers in each
/// direction, ability results and dead chat.
/// </summary>
public class GameChatStyles
{
    public const string Default = "";
    public const string System = "system";
    public const string Moderator = "moderator";
    public const string AbilityResult = "ability_feedback";
    public const string Dead = "dead_notification";
    public const string Spy = "spy";
    public const string Anonymous = "anonymous";
    public const string WhisperTo = "whisper_to";
    public const string WhisperFrom = "whisper_from";
    public const string MayorReveal = "mayor_reveal";
    public const string Server = "server";
    public const string Vital = "vital";
    public const string DeadChat = "dead_chat";
    public const string FullMoon = "full_moon";
}
