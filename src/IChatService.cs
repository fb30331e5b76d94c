/*
 * Defines the chat service contract. SystemCommand describes how /system names map to server
 * commands. The abstract base exposes public delegate fields that implementations fire through
 * protected Raise helpers.
 */
using System;

/// <summary>
/// CommandId is the server command. A non-null Code replaces any typed argument with one byte, and
/// Append supplies a fixed text argument.
/// </summary>
public struct SystemCommand
{
  public int CommandId;
  public int? Code;
  public string Append;
  public SystemCommand(int commandId, int? code = null, string append = null)
  {
    CommandId = commandId;
    Code = code;
    Append = append;
  }
}

public abstract class IChatService
{
  /// <summary>
  /// Each field starts as an empty delegate, so the Raise helpers can invoke it without a null
  /// check. Listeners should add with +=, because assigning null makes the matching Raise throw.
  /// </summary>
  public Action<int, string, int> OnMessageReceived = delegate { };
  public Action<ModeratorMessageInfo> OnModeratorMessageReceived = delegate { };
  public Action<string> OnSystemMessageReceived = delegate { };
  public Action OnDoNotSpam = delegate { };
  public Action<string> OnInvalidChatCommand = delegate { };
  public Action<int, bool> OnIgnoreStatusChanged = delegate { };
  public Action OnUserVotedRepick = delegate { };
  public Action<int, string> OnUserWhispered = delegate { };
  public abstract void SendSystemCommand(int command, string data);
  public abstract void SendMessage(string text);
  public abstract void SendPartyMessage(string text);
  public abstract void SendWhisper(int position, string text);
  protected void RaiseOnMessageReceived(int position, string text, int source)
  {
    OnMessageReceived(position, text, source);
  }

  protected void RaiseOnModeratorMessageReceived(ModeratorMessageInfo moderatorMessageInfo)
  {
    OnModeratorMessageReceived(moderatorMessageInfo);
  }

  protected void RaiseOnSystemMessageReceived(string message)
  {
    OnSystemMessageReceived(message);
  }

  protected void RaiseOnDoNotSpam()
  {
    OnDoNotSpam();
  }

  protected void RaiseOnInvalidChatCommand(string command)
  {
    OnInvalidChatCommand(command);
  }

  protected void RaiseOnIgnoreStatusChanged(int position, bool isIgnored)
  {
    OnIgnoreStatusChanged(position, isIgnored);
  }

  protected void RaiseOnUserVotedRepick()
  {
    OnUserVotedRepick();
  }

  protected void RaiseOnUserWhispered(int position, string message)
  {
    OnUserWhispered(position, message);
  }
}
