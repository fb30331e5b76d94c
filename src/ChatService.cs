/*
 * Sends typed chat to the server or runs it locally as a slash command, and turns incoming chat,
 * moderator, system and anti-spam messages into events. Both send methods pass text through
 * ProcessMessage first. Text beginning with "/" is parsed by commandRegex, dispatched through
 * slashCommands and never sent as plain chat; any other text goes out as a chat or party message.
 * The whisper, ignore, unignore and repick handlers only raise events, while /system builds a
 * SystemCommandMessage from the systemCommands table and sends it itself.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Server;
using Client.Home;

public class ChatService : IChatService
{
  private INetworkService networkService_;
  /// <summary>
  /// Slash words are matched case-sensitively, because the dictionary uses the default comparer, so
  /// "/W" is not found. Each handler gets the trimmed text after the word and returns false to have
  /// the command reported as invalid.
  /// </summary>
  private Dictionary<string, Func<string, bool>> slashCommands;
  /// <summary>
  /// Group 1 is the word after the slash and group 2 is the untrimmed rest, so "/w 3 hi" gives "w"
  /// and " 3 hi".
  /// </summary>
  private Regex commandRegex;
  /// <summary>
  /// Keys are lowercase because SlashSystem lowercases the typed name. A Code is sent as a single
  /// byte, and an Append string is sent as a fixed argument. Several names share one command id and
  /// differ only in that fixed argument, as the three ToggleUserPaid entries do.
  /// </summary>
  private Dictionary<string, SystemCommand> systemCommands = new Dictionary<string, SystemCommand>()
  {
    { "message", new SystemCommand((int)Client.Global.SystemCommands.Message) },
    { "gamemessage", new SystemCommand((int)Client.Global.SystemCommands.GameMessage) },
    { "ban", new SystemCommand((int)Client.Global.SystemCommands.Ban) },
    { "identify", new SystemCommand((int)Client.Global.SystemCommands.Identify) },
    { "restart", new SystemCommand((int)Client.Global.SystemCommands.Restart) },
    { "cancelrestart", new SystemCommand((int)Client.Global.SystemCommands.CancelRestart) },
    { "grantpoints", new SystemCommand((int)Client.Global.SystemCommands.GrantPoints) },
    { "suspend", new SystemCommand((int)Client.Global.SystemCommands.Suspend) },
    { "reloadxml", new SystemCommand((int)Client.Global.SystemCommands.ReloadXML) },
    { "whisper", new SystemCommand((int)Client.Global.SystemCommands.Whisper) },
    { "unban", new SystemCommand((int)Client.Global.SystemCommands.Unban) },
    { "accountinfo", new SystemCommand((int)Client.Global.SystemCommands.AccountInfo) },
    { "grantachievement", new SystemCommand((int)Client.Global.SystemCommands.GrantAchievement) },
    { "devlogin", new SystemCommand((int)Client.Global.SystemCommands.DevLogin) },
    { "requestpromotion", new SystemCommand((int)Client.Global.SystemCommands.RequestPromotion) },
    { "resetaccount", new SystemCommand((int)Client.Global.SystemCommands.ResetAccount, 1) },
    { "grantcharacter", new SystemCommand((int)Client.Global.SystemCommands.GrantCharacter) },
    { "grantbackground", new SystemCommand((int)Client.Global.SystemCommands.GrantBackground) },
    { "grantdeathanimation", new SystemCommand((int)Client.Global.SystemCommands.GrantDeathAnimation) },
    { "granthouse", new SystemCommand((int)Client.Global.SystemCommands.GrantHouse) },
    { "grantlobbyicon", new SystemCommand((int)Client.Global.SystemCommands.GrantLobbyIcon) },
    { "grantpack", new SystemCommand((int)Client.Global.SystemCommands.GrantPack) },
    { "grantpet", new SystemCommand((int)Client.Global.SystemCommands.GrantPet) },
    { "grantscroll", new SystemCommand((int)Client.Global.SystemCommands.GrantScroll) },
    { "resettutorialprogress", new SystemCommand((int)Client.Global.SystemCommands.ResetTutorialProgress, 1) },
    { "reloadpromotionxml", new SystemCommand((int)Client.Global.SystemCommands.ReloadPromotionXML, 1) },
    { "grantpromotion", new SystemCommand((int)Client.Global.SystemCommands.GrantPromotion) },
    { "setrole", new SystemCommand((int)Client.Global.SystemCommands.SetRole) },
    { "grantaccountitem", new SystemCommand((int)Client.Global.SystemCommands.GrantAccountItem) },
    { "forcenamechange", new SystemCommand((int)Client.Global.SystemCommands.ForceNameChange) },
    { "grantmerit", new SystemCommand((int)Client.Global.SystemCommands.GrantMerit) },
    { "doubleglobalfreecurrencymultiplier", new SystemCommand((int)Client.Global.SystemCommands.ToggleGlobalFreeCurrencyMultiplier, null, "2") },
    { "resetglobalfreecurrencymultiplier", new SystemCommand((int)Client.Global.SystemCommands.ToggleGlobalFreeCurrencyMultiplier, null, "1") },
    { "grantreferafriend", new SystemCommand((int)Client.Global.SystemCommands.GrantReferAFriend) },
    { "reloadcaches", new SystemCommand((int)Client.Global.SystemCommands.ReloadCacheData) },
    { "resetcauldroncooldown", new SystemCommand((int)Client.Global.SystemCommands.ResetCauldronCooldown, 1) },
    { "toggletestpurchases", new SystemCommand((int)Client.Global.SystemCommands.ToggleTestPurchases) },
    { "togglefreecoven", new SystemCommand((int)Client.Global.SystemCommands.ToggleFreeCoven, 1) },
    { "toggleusercoven", new SystemCommand((int)Client.Global.SystemCommands.ToggleUserPaid, null, "2") },
    { "toggleuserwebpremium", new SystemCommand((int)Client.Global.SystemCommands.ToggleUserPaid, null, "4") },
    { "toggleusermobilepremium", new SystemCommand((int)Client.Global.SystemCommands.ToggleUserPaid, null, "8") },
    { "unlinksteam", new SystemCommand((int)Client.Global.SystemCommands.UnlinkSteam) },
    { "unlinkcoven", new SystemCommand((int)Client.Global.SystemCommands.UnlinkCoven) },
    { "grantcoven", new SystemCommand((int)Client.Global.SystemCommands.GrantCoven) },
    { "grantwebpremium", new SystemCommand((int)Client.Global.SystemCommands.GrantWebPremium) },
    { "kickuser", new SystemCommand((int)Client.Global.SystemCommands.KickUser) },
    { "grantmobilepremium", new SystemCommand((int)Client.Global.SystemCommands.GrantMobilePremium) },
    { "ipban", new SystemCommand((int)Client.Global.SystemCommands.IPBan) }
  };

  public ChatService(INetworkService networkService)
  {
    commandRegex = new Regex(@"/(\w+)(.*)", RegexOptions.IgnoreCase);
    networkService_ = networkService;
    // Each handler below casts to the class that matches its MessageType, so a mismatched pairing
    // would throw InvalidCastException.
    networkService_.RegisterCallback(MessageType.ChatBoxMessage, OnServerChatBoxMessage);
    networkService_.RegisterCallback(MessageType.ModeratorMessage, OnServerModeratorMessage);
    networkService_.RegisterCallback(MessageType.SystemMessage, OnServerSystemMessage);
    networkService_.RegisterCallback(MessageType.DoNotSpam, OnServerDoNotSpam);

    slashCommands = new Dictionary<string, Func<string, bool>>()
    {
      { "whisper", SlashWhisper },
      { "w", SlashWhisper },
      { "system", SlashSystem },
      { "ignore", SlashIgnore },
      { "unignore", SlashUnIgnore },
      { "repick", SlashRepick }
    };
  }

  //returns true to exit early.
  bool ProcessMessage(string text)
  {
    var isSlashCommand = false;
    var startsWithSlash = false;
    if (text.StartsWith("/", StringComparison.InvariantCulture))
    {
      var matches = commandRegex.Match(text);
      var command = string.Empty;

      startsWithSlash = true;

      // A failed match, such as "/" alone, leaves command empty, so OnInvalidChatCommand receives
      // "".
      if (matches.Success && matches.Groups.Count > 1)
      {
        command = matches.Groups[1].Value;
        if (slashCommands.ContainsKey(command))
        {
          var args = string.Empty;
          if (matches.Groups.Count > 2)
          {
            args = matches.Groups[2].Value.Trim();
          }
          // A handler's false counts as invalid: "/ignore abc" raises OnInvalidChatCommand with
          // "ignore".
          isSlashCommand = slashCommands[command](args);
        }
      }

      if (!isSlashCommand)
      {
        RaiseOnInvalidChatCommand(command);
      }
    }

    // The result says only whether the text began with "/", not whether the command worked, so an
    // invalid slash command is reported but never sent as chat.
    return startsWithSlash;
  }

  public override void SendMessage(string text)
  {
    if (ProcessMessage(text) == false)
    {
      networkService_.SendMessage(new Client.Global.ChatMessage(text));
    }
  }

  public override void SendPartyMessage(string text)
  {
    // Party text gets the same slash handling, so "/w 2 hi" typed here raises the whisper event
    // instead of posting to the party.
    if (ProcessMessage(text) == false)
    {
      networkService_.SendMessage(new PartyMessage(text));
    }
  }

  /// <summary>
  /// Sends the raw id and argument without consulting the systemCommands table.
  /// </summary>
  public override void SendSystemCommand(int command, string args)
  {
    networkService_.SendMessage(new Client.Global.SystemCommandMessage(command, args));
  }

  public override void SendWhisper(int position, string message)
  {
    networkService_.SendMessage(new Client.Game.PrivateMessage(position, message));
  }

  protected void OnServerChatBoxMessage(BaseMessage msg)
  {
    var chatBoxMessage = (ChatBoxMessage)msg;
    RaiseOnMessageReceived(chatBoxMessage.Position, chatBoxMessage.Text, chatBoxMessage.Source);
  }

  protected void OnServerModeratorMessage(BaseMessage msg)
  {
    var moderatorMessage = (ModeratorMessage)msg;
    RaiseOnModeratorMessageReceived(moderatorMessage.MessageInfo);
  }

  protected void OnServerSystemMessage(BaseMessage msg)
  {
    var systemMessage = (SystemMessage)msg;
    RaiseOnSystemMessageReceived(systemMessage.Message);
  }

  protected void OnServerDoNotSpam(BaseMessage msg)
  {
    RaiseOnDoNotSpam();
  }

  protected bool SlashWhisper(string args)
  {
    // The split is made only at the first space, so the message keeps its own spaces: "3 hello
    // there" gives "3" and "hello there". The typed number is one-based, so "3" becomes 2. "0", a
    // negative number or a non-number (TryParse leaves 0) ends at -1 or below, and the method
    // returns false.
    var parts = args.Split(" ".ToCharArray(), 2);
    var position = -1;
    var message = string.Empty;
    if (parts.Length == 2)
    {
      int.TryParse(parts[0], out position);
      position -= 1;
      message = parts[1];
      if (position > -1)
      {
        RaiseOnUserWhispered(position, message);
        return true;
      }
    }
    return false;
  }

  protected bool SlashSystem(string slashArgs)
  {
    var isValid = false;
    // Split always yields at least one element. A bare "/system" therefore gives the name "",
    // which is not in the table and returns false.
    var words = slashArgs.Split(" ".ToCharArray(), 2);
    if (words.Length > 0)
    {
      var command = words[0].ToLower();
      if (systemCommands.ContainsKey(command))
      {
        var systemCommand = systemCommands[command];
        // A Code takes priority and is sent as a one-byte array, ignoring typed arguments.
        // Otherwise a non-empty Append is sent; failing that, the text after the name is sent, or
        // else an empty string. For example, "/system toggleusercoven x" sends ToggleUserPaid with
        // "2", and "/system ban foo bar" sends Ban with "foo bar".
        if (systemCommand.Code.HasValue)
        {
          networkService_.SendMessage(new Client.Global.SystemCommandMessage(systemCommand.CommandId, new[] { (byte)systemCommand.Code.Value }));
        }
        else if (!string.IsNullOrEmpty(systemCommand.Append))
        {
          networkService_.SendMessage(new Client.Global.SystemCommandMessage(systemCommand.CommandId, systemCommand.Append));
        }
        else if (words.Length > 1)
        {
          networkService_.SendMessage(new Client.Global.SystemCommandMessage(systemCommand.CommandId, words[1]));
        }
        else
        {
          networkService_.SendMessage(new Client.Global.SystemCommandMessage(systemCommand.CommandId, string.Empty));
        }
        isValid = true;
      }
    }
    return isValid;
  }

  protected bool SlashIgnore(string slashArgs)
  {
    try
    {
      // int.Parse throws on empty or non-numeric input. The catch turns that, and any exception
      // from a listener, into false. There is no range check: "/ignore 4" gives position 3, and
      // "/ignore 0" gives -1.
      var position = (int.Parse(slashArgs)) - 1;
      RaiseOnIgnoreStatusChanged(position, true);
    }
    catch (Exception)
    {
      return false;
    }
    return true;
  }

  protected bool SlashUnIgnore(string slashArgs)
  {
    try
    {
      // Works like SlashIgnore but passes false for isIgnored.
      var position = (int.Parse(slashArgs)) - 1;
      RaiseOnIgnoreStatusChanged(position, false);
    }
    catch (Exception)
    {
      return false;
    }
    return true;
  }

  protected bool SlashRepick(string slashArgs)
  {
    try
    {
      // Arguments are ignored and the method always returns true, so /repick is never reported as
      // invalid, even when a listener throws.
      RaiseOnUserVotedRepick();
    }
    catch (Exception)
    {
    }
    return true;
  }
}
