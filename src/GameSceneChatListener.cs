/*
 * Turns game and chat service events into lines in the in-game chat box and the chat log. Each
 * handler builds a localized string, usually by key, fills placeholders such as %name%, %role% or
 * %number% with colored markup, and posts it to one or both views. Start waits for the services,
 * subscribes the handlers and captures the active game state, which the handlers read for player
 * names, the local player, the phase and the game mode; OnDestroy removes the same subscriptions.
 * A few results are held in two queues that the night start handler flushes right after clearing
 * the chat box. Outgoing chat and whispers are checked against the local player's Blackmailed tag
 * before they reach the chat service.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameSceneChatListener : UIController
{
    /// <summary>
    /// Messages that the jail, trap, mafia jail and vigilante handlers queue instead of posting.
    /// The night start handler clears the chat box first and then adds these, so they open the new
    /// night instead of being wiped by the clear.
    /// </summary>
    private List<ChatMessage> queuedNightChatBoxMessages_ = new List<ChatMessage>();
    /// <summary>
    /// Log twin of the box queue. The same ChatMessage object is added to both lists. This list is
    /// flushed right after the night header, so queued lines follow "Night N" in the log.
    /// </summary>
    private List<ChatMessage> queuedNightChatLogMessages_ = new List<ChatMessage>();

    public ChatController chatBox;
    public ChatLogController chatLog;
    /// <summary>
    /// Color used by both GetPlayerNameMarkup overloads. Only its RGB part reaches the markup,
    /// because ToHtmlStringRGB gives six hex digits without alpha.
    /// </summary>
    public Color PlayerNameColor;

    /// <summary>
    /// Player list read once in Start. The vote handlers index it by seat position, so source and
    /// target must be valid indexes.
    /// </summary>
    private List<Player> players_;
    /// <summary>
    /// Game state captured once in Start. Most handlers read players, the local player (Me), the
    /// phase, the night number and the game mode from it, so they depend on Start having reached
    /// this assignment.
    /// </summary>
    private GameState ActiveGameState;
    /// <summary>
    /// Trials left in the current day. It is set from the mode's TrialCount at each day start and
    /// decremented at each voting phase before the message is chosen.
    /// </summary>
    private int trialsRemaining_;

    /// <summary>
    /// Runs as a coroutine so that no subscription and no state read happens until
    /// WaitForServiceInitialization completes.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        // Each handler added here has a matching removal in OnDestroy. Adding a subscription here
        // without its removal leaves the service holding a delegate to this component after it is
        // destroyed.
        GlobalServiceLocator.GameService.OnUserLeftGame += HandleOnUserLeftGame;
        GlobalServiceLocator.ChatService.OnMessageReceived += HandleOnChatMessage;
        GlobalServiceLocator.ChatService.OnDoNotSpam += HandleOnDoNotSpam;

        GlobalServiceLocator.GameService.OnStringTableMessage += HandleOnStringTableMessage;
        GlobalServiceLocator.GameService.OnUserChosenName += HandleOnUserChosenName;
        GlobalServiceLocator.GameService.OnFullMoonNight += HandleOnFullMoonNight;
        GlobalServiceLocator.GameService.OnUserVoted += HandleOnUserVoted;
        GlobalServiceLocator.GameService.OnUserChangedVote += HandleOnUserChangedVote;
        GlobalServiceLocator.GameService.OnUserCanceledVote += HandleOnUserCanceledVote;
        GlobalServiceLocator.GameService.OnTellJudgmentVotes += HandleOnTellJudgementVotes;
        GlobalServiceLocator.GameService.OnGuilty += HandleOnGuilty;
        GlobalServiceLocator.GameService.OnInnocent += HandleOnInnocent;
        GlobalServiceLocator.GameService.OnPlayerDied += HandleServerOnPlayerDied;
        GlobalServiceLocator.GameService.OnFirstDayTransition += HandleServerOnFirstDayTransition;
        GlobalServiceLocator.GameService.OnNight += HandleServerOnNightStart;
        GlobalServiceLocator.GameService.OnDay += HandleServerOnDayStart;
        GlobalServiceLocator.GameService.OnVoting += HandleServerOnVoting;
        GlobalServiceLocator.GameService.OnLookoutNightAbilityMessage += HandleServerOnLookoutNightAbilityMessage;
        GlobalServiceLocator.GameService.OnUserDied += HandleOnUserDied;
        GlobalServiceLocator.GameService.OnResurrection += HandleOnResurrection;
        GlobalServiceLocator.GameService.OnBroughtBackToLife += HandleOnBroughtBackToLife;
        GlobalServiceLocator.GameService.OnBeingJailed += HandleOnBeingJailed;
        GlobalServiceLocator.GameService.OnJailedTarget += HandleOnJailedTarget;
        GlobalServiceLocator.GameService.OnJudgementVoted += HandleOnJudgementVoted;
        GlobalServiceLocator.GameService.OnChangedJudgementVote += HandleOnChangedJudgementVote;
        GlobalServiceLocator.GameService.OnCanceledJudgementVote += HandleOnCancelJudgementVote;
        GlobalServiceLocator.GameService.OnExecutionerCompletedGoal += HandleOnExecutionerCompletedGoal;
        GlobalServiceLocator.GameService.OnJesterCompletedGoal += HandleOnJesterCompletedGoal;
        GlobalServiceLocator.GameService.OnMayorRevealed += HandleOnMayorRevealed;
        GlobalServiceLocator.GameService.OnFactionTargeting += HandleOnFactionTargeting;
        GlobalServiceLocator.GameService.OnTellJanitorTargetsRole += HandleOnTellJanitorTargetsRole;
        GlobalServiceLocator.GameService.OnTellJanitorTargetsWill += HandleOnTellJanitorTargetsWill;
        GlobalServiceLocator.GameService.OnGameOver += HandleOnGameOver;
        GlobalServiceLocator.GameService.OnMafiosoPromoted += HandleOnMafiosoPromoted;
        GlobalServiceLocator.GameService.OnMafiaPromoted += HandleOnMafiaPromoted;
        GlobalServiceLocator.GameService.OnExecutionerConverted += HandleOnExecutionerConverted;
        GlobalServiceLocator.GameService.OnMafiaWasJailed += HandleOnMafiaWasJailed;
        GlobalServiceLocator.GameService.OnInvalidName += HandleOnInvalidName;
        GlobalServiceLocator.GameService.OnVigilanteKilledTown += HandleOnVigilanteKilledTown;
        GlobalServiceLocator.GameService.OnNotifyUsersOfPrivateMessage += HandleOnNotifyUsersOfPrivateMessage;
        GlobalServiceLocator.GameService.OnPrivateMessageSent += HandleOnPrivateMessageSent;
        GlobalServiceLocator.GameService.OnPrivateMessageReceived += HandleOnPrivateMessageReceived;
        GlobalServiceLocator.GameService.OnPrivateMessageCommunicated += HandleOnPrivateMessageCommunicated;
        GlobalServiceLocator.GameService.OnSpyNightAbilityMessage += HandleOnSpyNightAbilityMessage;
        GlobalServiceLocator.GameService.OnOneDayBeforeStalemate += HandleOnOneDayBeforeStalemate;
        GlobalServiceLocator.GameService.OnIdentify += HandleOnIdentify;
        GlobalServiceLocator.GameService.OnVampireHunterPromoted += HandleOnVampireHunterPromoted;
        GlobalServiceLocator.GameService.OnVampireVisited += HandleOnVampireVisited;
        GlobalServiceLocator.GameService.OnTrackerNightAbility += HandleOnTrackerNightAbility;
        GlobalServiceLocator.GameService.OnSpyNightInfo += HandleServerOnSpyNightInfo;
        GlobalServiceLocator.GameService.OnAmbusherNightAbility += HandleServerOnAmbusherNightAbility;
        GlobalServiceLocator.GameService.OnGuardianAngelProtection += HandleServerOnGuardianAngelProtection;
        GlobalServiceLocator.GameService.OnHasNecronomicon += HandleServerOnHasNecronomicon;
        GlobalServiceLocator.GameService.OnPsychicNightAbility += HandleOnPsychicNightAbility;
        GlobalServiceLocator.GameService.OnTrapperNightAbility += HandleOnTrapperNightAbility;
        GlobalServiceLocator.GameService.OnPestilenceConversion += HandleOnPestilenceConverstion;
        GlobalServiceLocator.GameService.OnJuggernautKills += HandleOnJuggernautKills;
        GlobalServiceLocator.GameService.OnCovenGotNecronomicon += HandleOnCovenGotNecronomicon;
        GlobalServiceLocator.GameService.OnGuardianAngelPromoted += HandleOnGuardianAngelPromoted;
        GlobalServiceLocator.GameService.OnVIPTarget += HandleOnVIPTarget;
        GlobalServiceLocator.GameService.OnLoverTarget += HandleOnLoverTarget;
        GlobalServiceLocator.GameService.OnRivalTarget += HandleOnRivalTarget;
        GlobalServiceLocator.GameService.OnPlaugeSpread += HandleOnPlagueSpread;
        GlobalServiceLocator.GameService.OnTellTownAmnesiacChangedRole += HandleOnTellTownAmnesiacChangedRole;
        GlobalServiceLocator.GameService.OnTrapperTrapReady += HandleOnTrapperTrapReady;
        GlobalServiceLocator.GameService.OnPirateDuelOutcome += HandleOnPirateDuelOutcome;
        GlobalServiceLocator.GameService.OnVampiresCanConvert += HandleOnVampiresCanConvert;
        GlobalServiceLocator.ChatService.OnIgnoreStatusChanged += HandleOnIgnoreStatusChanged;
        GlobalServiceLocator.ChatService.OnUserWhispered += HandleOnUserWhispered;
        GlobalServiceLocator.ChatService.OnInvalidChatCommand += HandleOnInvalidChatCommand;

        // The state is read after all subscriptions, in the same coroutine step with no yield
        // between them. Handlers that read players_ or ActiveGameState need these values set.
        players_ = GlobalServiceLocator.GameService.ActiveGameState.Players;
        ActiveGameState = GlobalServiceLocator.GameService.ActiveGameState;

        // Typed chat goes through HandleOnChatInput, so the blackmail check runs before anything
        // is sent to the chat service.
        chatBox.OnChatInput += HandleOnChatInput;
    }

    /// <summary>
    /// Posts the leave notice to both views. The name here is plain text, not wrapped in name
    /// markup.
    /// </summary>
    protected void HandleOnUserLeftGame(Player player)
    {
        string stringId = "GUI_XHAS_LEFT_THE_GAME";
        string message = l10n(stringId).Replace("%name%", player.Name);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// position selects the player whose ignored flag, alive state and name are used. source
    /// selects how the sender is labeled.
    /// </summary>
    protected void HandleOnChatMessage(int position, string text, int source)
    {
        // Lines from an ignored seat are dropped entirely, and no chat sound plays for them.
        if (!ActiveGameState.Players[position].Ignored)
        {
            // When position equals source, the player's own name is shown. Otherwise the label
            // comes from the CHAT_SOURCE_ key for that source; for example, source 2 reads
            // CHAT_SOURCE_2.
            string name = (position == source) ? ActiveGameState.Players[position].Name : l10n("CHAT_SOURCE_" + source);
            string nameStyle = string.Empty;

            // Dead players' lines get the dead_chat name style. Living players keep the empty
            // style.
            if (!ActiveGameState.Players[position].IsAlive)
            {
                nameStyle = "dead_chat";
            }

            chatBox.AddUserMessage(name, text, nameStyle);
            chatLog.AddUserMessage(name, text, nameStyle);

            PlaySound("Sound/Common/ChatboxSound");
        }
    }

    /// <summary>
    /// The spam warning goes to the chat box only, not to the log.
    /// </summary>
    protected void HandleOnDoNotSpam()
    {
        string stringId = "GUI_DO_NOT_SPAM";
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Picks between a Coven-specific and a general string table key for the same numeric id.
    /// </summary>
    protected void HandleOnStringTableMessage(int id)
    {
        string stringId = string.Empty;

        // The Coven key is used only when the mode has Coven permission and the localization
        // contains that key. For example, id 12 gives GAME_COVEN12 when it exists and GAME_12
        // otherwise.
        if (ActiveGameState.GameMode.PermissionLevel == PermissionLevel.Coven &&
            GlobalServiceLocator.LocalizationService.StringExists("GAME_COVEN" + id))
        {
            stringId = "GAME_COVEN" + id;
        }
        else
        {
            stringId = "GAME_" + id;
        }

        var message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// The message is the chosen name, a space, then the localized text; for example, stringTableId
    /// 40 reads key GAME_40.
    /// </summary>
    protected void HandleOnUserChosenName(int position, string name, int stringTableId)
    {
        string stringId = "GAME_" + stringTableId;
        string message = name + ' ' + l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// source and target are seat indexes into players_. Both names are wrapped in name markup.
    /// </summary>
    protected void HandleOnUserVoted(int source, int target)
    {
        string stringId = "GUI_XUSER_VOTED_AGAINST_Y";
        string message = l10n(stringId).Replace("%name1%", GetPlayerNameMarkup(players_[source].Name)).Replace("%name2%", GetPlayerNameMarkup(players_[target].Name));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// The text names the voter and the player at current, both taken from players_.
    /// </summary>
    protected void HandleOnUserChangedVote(int source, int previous, int current)
    {
        string stringId = "GUI_XUSER_CHANGED_VOTE";
        string message = l10n(stringId).Replace("%name1%", GetPlayerNameMarkup(players_[source].Name)).Replace("%name2%", GetPlayerNameMarkup(players_[current].Name));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Only the voter is named in the cancel notice.
    /// </summary>
    protected void HandleOnUserCanceledVote(int source, int target)
    {
        string stringId = "GUI_XUSER_CANCELED_VOTE";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(players_[source].Name));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Posts the fixed full moon string table entry, then the local player's role notice if that
    /// role has one.
    /// </summary>
    protected void HandleOnFullMoonNight()
    {
        string stringId = "GAME_100";
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));

        // The role's notice is posted as stored, with no key lookup, in the literal notice style.
        if (!string.IsNullOrEmpty(ActiveGameState.Me.CurrentRole.FullMoonNotice))
        {
            message = ActiveGameState.Me.CurrentRole.FullMoonNotice;
            chatBox.AddMessage(message, "notice");
            chatLog.AddMessage(message, "notice");
        }
    }

    /// <summary>
    /// Abstain uses its own key. Guilty and innocent share one key and differ only in the localized
    /// verdict word.
    /// </summary>
    protected void HandleOnTellJudgementVotes(int position, int vote)
    {
        string stringId = string.Empty;
        string verdict = string.Empty;

        switch ((Judgement)vote)
        {
            case Judgement.Guilty:
                stringId = "GUI_XJUDGEMENT_VOTED_Y";
                verdict = l10n("GUI_GUILTY");
                break;
            case Judgement.Innocent:
                stringId = "GUI_XJUDGEMENT_VOTED_Y";
                verdict = l10n("GUI_INNOCENT");
                break;
            case Judgement.Abstain:
                stringId = "GUI_XABSTAINED";
                verdict = l10n("GUI_ABSTAINED");
                break;
        }

        // %name% is the seat's name markup and %verdict% the localized verdict word chosen above.
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        message = message.Replace("%verdict%", verdict);

        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// The pardon text takes the plain name of the player on trial. %x% is the innocent count and
    /// %y% the guilty count, so 5 innocent and 2 guilty give x=5 and y=2.
    /// </summary>
    protected void HandleOnInnocent(int innocentVotes, int guiltyVotes)
    {
        string playerRole = ActiveGameState.PlayerOnTrial.Name;
        string stringId = "GUI_TOWN_DECIDED_TO_PARDON_THEM";
        string message = l10n(stringId).Replace("%name%", playerRole).Replace("%x%", innocentVotes.ToString()).Replace("%y%", guiltyVotes.ToString());
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Mirror of the pardon handler with the counts swapped: %x% is guilty and %y% innocent, so 7
    /// guilty and 3 innocent fill x=7 and y=3.
    /// </summary>
    protected void HandleOnGuilty(int innocentVotes, int guiltyVotes)
    {
        string playerRole = ActiveGameState.PlayerOnTrial.Name;
        string stringId = "GUI_TOWN_DECIDED_TO_LYNCH_THEM";
        string message = l10n(stringId).Replace("%name%", playerRole).Replace("%x%", guiltyVotes.ToString()).Replace("%y%", innocentVotes.ToString());
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Writes a death report to the chat log only. A death that was not a lynch gets the
    /// died-last-night line and one line per cause. Every death, lynched or not, ends with the role
    /// reveal.
    /// </summary>
    private void HandleServerOnPlayerDied(PlayerDeathInfo info)
    {
        if (!info.WasLynched)
        {
            // Character data is fetched only for its gender, which chooses the he or she word for
            // %gender%.
            var characterData = GlobalServiceLocator.CharacterService.GetCharacterData(info.Player.CharacterId, info.Player.Position, info.Player.DeathAnimation);
            string genderPronoun = (characterData.Gender == CharacterGender.Male) ? l10n("GUI_HE") : l10n("GUI_SHE");
            chatLog.AddMessage(l10n("GUI_XDIED_LAST_NIGHT").Replace("%name%", GetPlayerNameMarkup(info.Player.Name)), l10nStyle("GUI_XDIED_LAST_NIGHT"));

            // info.How lists cause ids. Each id serves both as a key suffix and as a key into the
            // rules' Killers dictionary.
            for (int j = 0; j < info.How.Count; j++)
            {
                string whyStringId = string.Empty;

                // The first cause uses the _2 form and each later cause uses the _1 form. A How of
                // [3, 7] gives GUI_XDIED_REASON3_2 and then GUI_XDIED_REASON7_1.
                if (j == 0)
                {
                    whyStringId = "GUI_XDIED_REASON" + info.How[j] + "_2";
                }
                else
                {
                    whyStringId = "GUI_XDIED_REASON" + info.How[j] + "_1";
                }

                string whyMessage = l10n(whyStringId).Replace("%gender%", genderPronoun);

                // This is a Dictionary indexer, so a cause id that is missing from Killers throws
                // KeyNotFoundException and ends the report at this line.
                Killer killer = GlobalServiceLocator.GameRulesService.GetGameRules().Killers[info.How[j]];

                // %role% is filled with the killer's name in the killer's color only when the
                // killer has a name. Otherwise the placeholder stays in the text as written.
                if (!string.IsNullOrEmpty(killer.Name))
                {
                    string replaceName = string.Format("<color=#{0}>{1}</color>", ColorUtility.ToHtmlStringRGB(killer.NameColor), killer.Name);
                    whyMessage = whyMessage.Replace("%role%", replaceName);
                }
                chatLog.AddMessage(whyMessage, l10nStyle(whyStringId));
            }
        }

        // The role reveal uses the role's color in the same color tag form and the plain player
        // name.
        string roleString = string.Format("<color=#{0}>{1}</color>", ColorUtility.ToHtmlStringRGB(info.Player.CurrentRole.Color), info.Player.CurrentRole.Name);
        string message = l10n("GUI_XROLE_WAS_Y").Replace("%name%", info.Player.Name).Replace("%role%", roleString);
        chatLog.AddMessage(message, l10nStyle("GUI_XROLE_WAS_Y"));
    }

    /// <summary>
    /// Clears the chat box and writes the Day 1 header to the log only.
    /// </summary>
    private void HandleServerOnFirstDayTransition()
    {
        chatBox.Clear();

        string dayStringId = "GUI_DAY_NUMBER";
        string message = l10n(dayStringId) + " 1";
        chatLog.AddMessage(message, l10nStyle(dayStringId));
    }

    /// <summary>
    /// The order of steps is needed. The box is cleared first, then queued box lines are added,
    /// then the night header and queued log lines, then the ability reminders. This way the queued
    /// lines survive the clear and come before the reminders.
    /// </summary>
    private void HandleServerOnNightStart(int nightNumber)
    {
        chatBox.Clear();

        foreach (ChatMessage chatMessage in queuedNightChatBoxMessages_)
        {
            chatBox.AddMessage(chatMessage);
        }
        // Each queue is emptied after flushing, so a queued message shows on one night only.
        queuedNightChatBoxMessages_.Clear();

        chatLog.AddMessage(l10n("GUI_NIGHT_NUMBER") + " " + nightNumber, l10nStyle("GUI_NIGHT_NUMBER"));

        foreach (ChatMessage chatMessage in queuedNightChatLogMessages_)
        {
            chatLog.AddMessage(chatMessage);
        }
        queuedNightChatLogMessages_.Clear();

        // Only roles tagged with a night ability and with AbilitiesRemaining of 0 or more get a
        // reminder. A value of -1 or lower skips it.
        if (ActiveGameState.Me.CurrentRole.Tags.IsSet(RoleTag.NightAbility) && ActiveGameState.Me.AbilitiesRemaining > -1)
        {
            string stringId = string.Empty;

            // Exactly 1 uses the singular key, and any other count from 0 up uses the _PLURAL key,
            // so 0 also reads as plural. For example, role id 5 with 2 uses left gives
            // GUI_ROLE_5_NIGHT_PLURAL with %number% 2.
            if (ActiveGameState.Me.AbilitiesRemaining == 1)
            {
                stringId = "GUI_ROLE_" + ActiveGameState.Me.CurrentRole.Id + "_NIGHT";
            }
            else if (ActiveGameState.Me.AbilitiesRemaining >= 0)
            {
                stringId = "GUI_ROLE_" + ActiveGameState.Me.CurrentRole.Id + "_NIGHT_PLURAL";
            }

            string message = l10n(stringId).Replace("%number%", ActiveGameState.Me.AbilitiesRemaining.ToString());
            chatBox.AddMessage(message, l10nStyle(stringId));
            chatLog.AddMessage(message, l10nStyle(stringId));
        }

        // On night 1 only, roles tagged for deferred use get their _MUST_WAIT notice. The check
        // reads ActiveGameState.NightNumber, not the nightNumber argument.
        if ((ActiveGameState.NightNumber == 1) && ActiveGameState.Me.CurrentRole.Tags.IsSet(RoleTag.DeferredAbilityUse))
        {
            string messageStringId = "GUI_ROLE_" + ActiveGameState.Me.CurrentRole.Id + "_MUST_WAIT";
            string message = l10n(messageStringId);
            chatBox.AddMessage(message, l10nStyle(messageStringId));
            chatLog.AddMessage(message, l10nStyle(messageStringId));
        }
    }

    /// <summary>
    /// Writes the day header to the log only and resets the trial counter for the new day.
    /// </summary>
    private void HandleServerOnDayStart(int dayNumber)
    {
        string dayStringId = "GUI_DAY_NUMBER";
        string message = l10n(dayStringId) + ' ' + dayNumber;
        chatLog.AddMessage(message, l10nStyle(dayStringId));

        trialsRemaining_ = ActiveGameState.GameMode.TrialCount;
    }

    /// <summary>
    /// The decrement comes first, so the count shown leaves out the trial now starting. With
    /// TrialCount 3, the first voting shows 2 (plural), the second shows 1 (single), and the third
    /// and any later ones show no trials remaining.
    /// </summary>
    private void HandleServerOnVoting(int timeRemaining)
    {
        trialsRemaining_--;

        string stringId = string.Empty;
        string message = string.Empty;

        if (trialsRemaining_ > 1)
        {
            stringId = "GUI_TRIALS_REMAINING_PLURAL";
            message = l10n(stringId).Replace("%number%", trialsRemaining_.ToString());
        }
        else if (trialsRemaining_ == 1)
        {
            stringId = "GUI_TRIALS_REMAINING_SINGLE";
            message = l10n(stringId).Replace("%number%", trialsRemaining_.ToString());
        }
        else
        {
            stringId = "GUI_NO_TRIALS_REMAINING";
            message = l10n(stringId);
        }

        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleServerOnDefenseTransition()
    {
        string stringId = "GUI_TOWN_PUT_THEM_ON_TRIAL";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(ActiveGameState.PlayerOnTrial.Name));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Names the player at position in markup, in both views.
    /// </summary>
    private void HandleServerOnLookoutNightAbilityMessage(int position)
    {
        string stringId = "GUI_THEY_VISITED_YOUR_TARGET";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnUserDied()
    {
        string stringId = "GUI_YOU_HAVE_DIED";
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnResurrection(int position)
    {
        string stringId = "GUI_HAS_BEEN_RESURRECTED";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Each id becomes its own line, keyed GAME_SPY_RESULT_ plus the id. An empty array posts
    /// nothing.
    /// </summary>
    private void HandleServerOnSpyNightInfo(int[] spyMessageIds)
    {
        foreach (int spyMessageId in spyMessageIds)
        {
            string stringId = "GAME_SPY_RESULT_" + spyMessageId;
            string message = l10n(stringId);
            chatBox.AddMessage(message, l10nStyle(stringId));
            chatLog.AddMessage(message, l10nStyle(stringId));
        }
    }

    private void HandleOnBroughtBackToLife()
    {
        string stringId = "GUI_YOU_WERE_RESURRECTED";
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Queued rather than posted, so the line lands after the chat box is cleared at the next night
    /// start.
    /// </summary>
    private void HandleOnBeingJailed()
    {
        string stringId = "GUI_YOU_WERE_JAILED";
        var chatMessage = new ChatMessage(l10n(stringId), chatBox.ChatStyles[l10nStyle(stringId)]);
        queuedNightChatBoxMessages_.Add(chatMessage);
        queuedNightChatLogMessages_.Add(chatMessage);
    }

    /// <summary>
    /// Queues the jailing notice. When hasKilledTown is set, a second notice is queued after it in
    /// both lists, so the two keep that order on flush.
    /// </summary>
    private void HandleOnJailedTarget(int position, bool hasKilledTown)
    {
        string stringId = "GUI_YOU_JAILED_SOMEONE";
        var chatMessage = new ChatMessage(l10n(stringId), chatBox.ChatStyles[l10nStyle(stringId)]);
        queuedNightChatBoxMessages_.Add(chatMessage);
        queuedNightChatLogMessages_.Add(chatMessage);

        if (hasKilledTown)
        {
            stringId = "GUI_JAILOR_CANT_KILL_AGAIN";
            chatMessage = new ChatMessage(l10n(stringId), chatBox.ChatStyles[l10nStyle(stringId)]);
            queuedNightChatBoxMessages_.Add(chatMessage);
            queuedNightChatLogMessages_.Add(chatMessage);
        }
    }

    private void HandleOnJudgementVoted(int position)
    {
        string stringId = "GUI_XJUDGEMENT_HAS_VOTED";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnChangedJudgementVote(int position)
    {
        string stringId = "GUI_XJUDGEMENT_CHANGED_VOTE";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnCancelJudgementVote(int position)
    {
        string stringId = "GUI_XJUDGEMENT_CHANGED_VOTE";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnExecutionerCompletedGoal()
    {
        string stringId = "GUI_EXECUTIONER_COMPLETED_GOAL";
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnJesterCompletedGoal()
    {
        string stringId = "GUI_JESTER_COMPLETED_GOAL";
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// The revealed player is named in markup in both views.
    /// </summary>
    private void HandleOnMayorRevealed(int position)
    {
        string stringId = "GUI_XMAYOR_REVEALED";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// The remembered role is shown in its own color through GetRoleNameMarkup.
    /// </summary>
    private void HandleOnTellTownAmnesiacChangedRole(Role role)
    {
        string stringId = "GUI_AMNESIAC_REMEMBERED_ROLE_X";
        string message = l10n(stringId).Replace("%role%", GetRoleNameMarkup(role));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// The key suffix is the status value plus one, so status 0 gives GUI_ROLE_48_FEEDBACK1 and
    /// status 1 gives FEEDBACK2. The line is queued for the next night start.
    /// </summary>
    private void HandleOnTrapperTrapReady(TrapStatus status)
    {
        int messageId = (int)status + 1;
        string stringId = "GUI_ROLE_48_FEEDBACK" + messageId;
        var chatMessage = new ChatMessage(l10n(stringId), chatBox.ChatStyles[l10nStyle(stringId)]);
        queuedNightChatBoxMessages_.Add(chatMessage);
        queuedNightChatLogMessages_.Add(chatMessage);
    }

    /// <summary>
    /// Picks one of two fixed keys from canConvert and posts it to both views at once.
    /// </summary>
    private void HandleOnVampiresCanConvert(bool canConvert)
    {
        string stringId = string.Empty;
        if (canConvert)
        {
            stringId = "GUI_VAMP_CAN_BITE_TONIGHT";
        }
        else
        {
            stringId = "GUI_VAMP_CANT_BITE_TONIGHT";
        }

        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Builds the targeting key from the role id and adds suffixes in a fixed order: _INSTEAD
    /// first, then any role-specific suffix. With neither flag set, a role with no special case
    /// keeps the bare key, such as GUI_FACTION_TARGETING_40.
    /// </summary>
    private string GetFactionTargetKey(FactionTargetInfo info, bool isTargetChange, bool isSecondary)
    {
        string key = "GUI_FACTION_TARGETING_" + info.Role;

        if (isTargetChange)
        {
            key += "_INSTEAD";
        }

        // Role 56 adds _VICTIM only for secondary messages.
        if (info.Role == 56 && isSecondary)
        {
            key += "_VICTIM";
        }

        // For role 57, Info is read as a Medium value. A changed target with Attack yields
        // GUI_FACTION_TARGETING_57_INSTEAD_ATTACK. Any other Info value adds no suffix.
        if (info.Role == 57)
        {
            switch ((FactionTargetInfo.Medium)info.Info)
            {
                case FactionTargetInfo.Medium.Heal:
                    key += "_HEAL";
                    break;
                case FactionTargetInfo.Medium.Attack:
                    key += "_ATTACK";
                    break;
                case FactionTargetInfo.Medium.Investigate:
                    key += "_INVESTIGATE";
                    break;
            }
        }

        // Role 59 secondary messages add _ADDITIONAL, giving
        // GUI_FACTION_TARGETING_59_INSTEAD_ADDITIONAL when both flags are set.
        if (info.Role == 59 && isSecondary)
        {
            key += "_ADDITIONAL";
        }

        return key;
    }

    /// <summary>
    /// Chooses the action verb. An isGhoul of 1 takes precedence. Otherwise a zombieId of 0 or more
    /// gives GUI_ACTION_VERB_ plus that id, and -1 or less gives the generic verb.
    /// </summary>
    private string GetFactionTargetActionVerb(int isGhoul, int zombieId)
    {
        string s;
        if (isGhoul == 1)
        {
            s = l10n("GUI_ACTION_VERB_100");
        }
        else if (zombieId > -1)
        {
            s = l10n("GUI_ACTION_VERB_" + zombieId);
        }
        else
        {
            s = l10n("GUI_ACTION_VERB");
        }
        return s;
    }

    /// <summary>
    /// In this handler stringId holds the finished text, not a key, and it is posted to both views
    /// without a style argument.
    /// </summary>
    private void HandleOnFactionTargeting(FactionTargetInfo targetInfo)
    {
        string stringId = string.Empty;
        string targetName = string.Empty;
        // The acting player's name in markup. %name2% becomes the target's name or the localized
        // visitors text, depending on the behavior; some behaviors do not use it at all.
        string name = GetPlayerNameMarkup(targetInfo.Position);

        switch ((FactionTargetInfo.Behavior)targetInfo.TargetBehavior)
        {
            // The Behavior value sets the two key flags. DifferentMessage variants set
            // isTargetChange, and SecondaryMessage variants set isSecondary.
            case FactionTargetInfo.Behavior.New:
                targetName = GetPlayerNameMarkup(targetInfo.Target);
                stringId = l10n(GetFactionTargetKey(targetInfo, false, false)).Replace("%name1%", name).Replace("%name2%", targetName);
                break;
            case FactionTargetInfo.Behavior.New_DifferentMessage:
                targetName = GetPlayerNameMarkup(targetInfo.Target);
                stringId = l10n(GetFactionTargetKey(targetInfo, true, false)).Replace("%name1%", name).Replace("%name2%", targetName);
                break;
            case FactionTargetInfo.Behavior.New_SecondaryMessage:
                targetName = GetPlayerNameMarkup(targetInfo.Target);
                stringId = l10n(GetFactionTargetKey(targetInfo, false, true)).Replace("%name1%", name).Replace("%name2%", targetName);
                break;
            // The no-target and cancelled cases share the changed-mind text with a single %name%.
            case FactionTargetInfo.Behavior.NewNoTarget:
                stringId = l10n("GUI_FACTION_TARGETING_CHANGED_MIND").Replace("%name%", name);
                break;
            case FactionTargetInfo.Behavior.CancelledNoSecondary:
                stringId = l10n("GUI_FACTION_TARGETING_CHANGED_MIND").Replace("%name%", name);
                break;
            case FactionTargetInfo.Behavior.New_DifferentMessage_SecondaryMessage:
                targetName = GetPlayerNameMarkup(targetInfo.Target);
                stringId = l10n(GetFactionTargetKey(targetInfo, true, true)).Replace("%name1%", name).Replace("%name2%", targetName);
                break;
            // WorldText cases put the localized visitors text in %name2% instead of a player name,
            // so Target is not read.
            case FactionTargetInfo.Behavior.New_WorldText:
                stringId = l10n(GetFactionTargetKey(targetInfo, false, false)).Replace("%name1%", name).Replace("%name2%", l10n("GUI_FACTION_TARGETING_VISITORS"));
                break;
            case FactionTargetInfo.Behavior.New_DifferentMessage_WorldText:
                stringId = l10n(GetFactionTargetKey(targetInfo, true, false)).Replace("%name1%", name).Replace("%name2%", l10n("GUI_FACTION_TARGETING_VISITORS"));
                break;
            case FactionTargetInfo.Behavior.New_SecondaryMessage_WorldText:
                // %monstertype% reads Info 1 as ghoul and any other value as zombie. %actiontype%
                // comes from GetFactionTargetActionVerb with Info and AdditionalInfo.
                stringId = l10n(GetFactionTargetKey(targetInfo, false, true))
                    .Replace("%name1%", name)
                    .Replace("%name2%", l10n("GUI_FACTION_TARGETING_VISITORS"))
                    .Replace("%monstertype%", (targetInfo.Info == 1) ? l10n("GUI_GHOUL") : l10n("GUI_ZOMBIE"))
                    .Replace("%actiontype%", GetFactionTargetActionVerb(targetInfo.Info, targetInfo.AdditionalInfo));
                break;
            case FactionTargetInfo.Behavior.New_DifferentMessage_SecondaryMessage_WorldText:
                stringId = l10n(GetFactionTargetKey(targetInfo, true, true))
                    .Replace("%name1%", name)
                    .Replace("%name2%", l10n("GUI_FACTION_TARGETING_VISITORS"))
                    .Replace("%monstertype%", (targetInfo.Info == 1) ? l10n("GUI_GHOUL") : l10n("GUI_ZOMBIE"))
                    .Replace("%actiontype%", GetFactionTargetActionVerb(targetInfo.Info, targetInfo.AdditionalInfo));
                break;
            // These two cases use fixed role 59 keys filled only with the acting player's name.
            case FactionTargetInfo.Behavior.KillerZombie_Ghoul:
                stringId = l10n("GUI_FACTION_TARGETING_59_GHOUL").Replace("%name1%", name);
                break;
            case FactionTargetInfo.Behavior.KillerZombie_InsteadGhoul:
                stringId = l10n("GUI_FACTION_TARGETING_59_INSTEAD_GHOUL").Replace("%name1%", name);
                break;
        }

        chatBox.AddMessage(stringId);
        chatLog.AddMessage(stringId);
    }

    private void HandleOnMediumIsTalingToUs()
    {
        string stringId = "GUI_MEDIUM_IS_TALKING_TO_YOU";
        var chatMessage = new ChatMessage(l10n(stringId), chatBox.ChatStyles[l10nStyle(stringId)]);
        queuedNightChatBoxMessages_.Add(chatMessage);
        queuedNightChatLogMessages_.Add(chatMessage);
    }

    private void HandleOnMediumCommunicating(int position)
    {
        string stringId = "GUI_YOU_ARE_TALKING_TO_THE_LIVING";
        var chatMessage = new ChatMessage(l10n(stringId), chatBox.ChatStyles[l10nStyle(stringId)]);
        queuedNightChatBoxMessages_.Add(chatMessage);
        queuedNightChatLogMessages_.Add(chatMessage);
    }

    /// <summary>
    /// The role is looked up with the dictionary indexer, so an unknown roleId throws. The plain
    /// role name is inserted without markup.
    /// </summary>
    private void HandleOnTellJanitorTargetsRole(int roleId)
    {
        string stringId = "GUI_JANITOR_KNOWS_ROLE_X";
        string message = l10n(stringId).Replace("%role%", GlobalServiceLocator.GameRulesService.GetGameRules().Roles[roleId].Name);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Posts two fixed lines in order to both views.
    /// </summary>
    private void HandleOnTellJanitorTargetsWill(int position, string willText)
    {
        string stringId = "GUI_JANITOR_KNOWS_WILL1";
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));

        stringId = "GUI_JANITOR_KNOWS_WILL2";
        message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// The winner count selects the message: none gives the draw text, one gives the singular text
    /// with that name, and more gives a comma-joined list, such as "X, Y" for two winners.
    /// </summary>
    private void HandleOnGameOver(int winningFaction, List<Player> winners)
    {
        string message = string.Empty;
        string stringId = string.Empty;

        if (winners.Count == 0)
        {
            stringId = "GUI_SOMEONE_HAS_WON_DRAW";
            message = l10n(stringId);
        }
        else if (winners.Count == 1)
        {
            stringId = "GUI_XHAS_WON_SINGULAR";
            message = l10n(stringId).Replace("%name%", winners[0].Name);
        }
        else
        {
            // ConvertAll maps each winner to a plain name, and Join puts a comma and space between
            // them.
            string winnerNames = string.Join(", ", winners.ConvertAll(new Converter<Player, string>(input => input.Name)).ToArray());

            stringId = "GUI_XHAS_WON_PLURAL";
            message = l10n(stringId).Replace("%names%", winnerNames);
        }

        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnMafiosoPromoted()
    {
        string stringId = "GUI_PROMOTED_TO_21";
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnMafiaPromoted()
    {
        string stringId = "GUI_PROMOTED_TO_23";
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnExecutionerConverted()
    {
        string stringId = "GUI_EXECUTIONER_CONVERTED_TO_27";
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Queued for the next night start, with the jailed player's name in markup.
    /// </summary>
    private void HandleOnMafiaWasJailed(int position)
    {
        string stringId = "GUI_XWAS_HAULED_OFF_TO_JAIL";
        var chatMessage = new ChatMessage(l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position)), chatBox.ChatStyles[l10nStyle(stringId)]);
        queuedNightChatBoxMessages_.Add(chatMessage);
        queuedNightChatLogMessages_.Add(chatMessage);
    }

    /// <summary>
    /// reason is appended to the key, so reason 2 gives GUI_INVALID_NAME_MESSAGE2.
    /// </summary>
    private void HandleOnInvalidName(int reason)
    {
        string stringId = "GUI_INVALID_NAME_MESSAGE" + reason;
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Queued with the style stored under the empty key rather than one found through l10nStyle.
    /// </summary>
    private void HandleOnVigilanteKilledTown()
    {
        string stringId = "GUI_VIGILANTE_KILLED_TOWN";
        var chatMessage = new ChatMessage(l10n(stringId), chatBox.ChatStyles[string.Empty]);
        queuedNightChatBoxMessages_.Add(chatMessage);
        queuedNightChatLogMessages_.Add(chatMessage);
    }

    /// <summary>
    /// Skipped when the local player is the sender or the sender is ignored. Otherwise it shows who
    /// is whispering to whom, in both views.
    /// </summary>
    private void HandleOnNotifyUsersOfPrivateMessage(int fromPosition, int toPosition)
    {
        if ((fromPosition != ActiveGameState.Me.Position) && !ActiveGameState.Players[fromPosition].Ignored)
        {
            string stringId = "GUI_XIS_WHISPERING_TO_Y";
            string message = l10n(stringId).Replace("%name1%", GetPlayerNameMarkup(fromPosition)).Replace("%name2%", GetPlayerNameMarkup(toPosition));
            chatBox.AddMessage(message, l10nStyle(stringId));
            chatLog.AddMessage(message, l10nStyle(stringId));
        }
    }

    /// <summary>
    /// The whisper text follows the localized prefix after a space, and the whisper sound plays.
    /// </summary>
    private void HandleOnPrivateMessageSent(int position, string message)
    {
        string stringId = "GUI_PRIVATE_MESSAGE_TO_X";
        string outputMessage = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position)) + ' ' + message;
        chatBox.AddMessage(outputMessage, l10nStyle(stringId));
        chatLog.AddMessage(outputMessage, l10nStyle(stringId));

        PlaySound("Sound/Game/WhisperSound");
    }

    /// <summary>
    /// Uses the same self and ignored filter as the whisper notice. The line is shown in the
    /// literal whisper_from style.
    /// </summary>
    private void HandleOnPrivateMessageReceived(int position, string message)
    {
        if ((position != ActiveGameState.Me.Position) && !ActiveGameState.Players[position].Ignored)
        {
            string outputMessage = l10n("GUI_PRIVATE_MESSAGE_FROM_X").Replace("%name%", GetPlayerNameMarkup(position)) + ' ' + message;
            chatBox.AddMessage(outputMessage, "whisper_from");
            chatLog.AddMessage(outputMessage, "whisper_from");

            PlaySound("Sound/Game/WhisperSound");
        }
    }

    /// <summary>
    /// Both names are in markup and the text follows after a space. No ignore filter applies here.
    /// </summary>
    private void HandleOnPrivateMessageCommunicated(int fromPosition, int toPosition, string message)
    {
        string stringId = "GUI_PRIVATE_MESSAGE_FROM_XTO_Y";
        string outputMessage = l10n(stringId).Replace("%name1%", GetPlayerNameMarkup(fromPosition)).Replace("%name2%", GetPlayerNameMarkup(toPosition)) + ' ' + message;
        chatBox.AddMessage(outputMessage, l10nStyle(stringId));
        chatLog.AddMessage(outputMessage, l10nStyle(stringId));

        PlaySound("Sound/Game/WhisperSound");
    }

    /// <summary>
    /// type is appended to the key, so type 1 gives GUI_SPY_NIGHT_ABILITY_MESSAGE_1.
    /// </summary>
    private void HandleOnSpyNightAbilityMessage(int type, int position)
    {
        string stringId = "GUI_SPY_NIGHT_ABILITY_MESSAGE_" + type;
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnOneDayBeforeStalemate()
    {
        string stringId = "GUI_ONE_DAY_BEFORE_STALEMATE";
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// The text arrives ready to show. It goes to the chat box only, in the system style.
    /// </summary>
    private void HandleOnIdentify(string message)
    {
        chatBox.AddMessage(message, "system");
    }

    /// <summary>
    /// Posts two fixed lines in order to both views.
    /// </summary>
    private void HandleOnVampireHunterPromoted()
    {
        string stringId = "GUI_VAMPIRE_HUNTER_PROMOTED1";
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));

        stringId = "GUI_VAMPIRE_HUNTER_PROMOTED2";
        message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnVampireVisited(int position)
    {
        string stringId = "GUI_VAMPIRE_VISITED_MESSAGE2";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// This handler and the two after it each post a fixed key with one player's name in markup.
    /// </summary>
    private void HandleOnTrackerNightAbility(int position)
    {
        string stringId = "GUI_ROLE_47_FEEDBACK1";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleServerOnAmbusherNightAbility(int position)
    {
        string stringId = "GUI_ROLE_51_NOTIFICATION";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleServerOnGuardianAngelProtection(int position)
    {
        string stringId = "GUI_ROLE_54_PROTECTION";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Having the book takes precedence. Otherwise 1 night gives the singular key and more than 1
    /// the plural key. A count of 0 or less leaves the message empty, so nothing is posted.
    /// </summary>
    private void HandleServerOnHasNecronomicon(bool hasNecronomicon, int nightsUntilNecronomicon)
    {
        string message = string.Empty;
        string stringId = string.Empty;

        if (hasNecronomicon)
        {
            stringId = "GUI_COVEN_HAS_NECRONOMICON";
            message = l10n(stringId);
        }
        else if (nightsUntilNecronomicon == 1)
        {
            stringId = "GUI_XNIGHT_UNTIL_NECRONOMICON";
            message = l10n(stringId).Replace("%number%", nightsUntilNecronomicon.ToString());
        }
        else if (nightsUntilNecronomicon > 1)
        {
            stringId = "GUI_XNIGHTS_UNTIL_NECRONOMICON";
            message = l10n(stringId).Replace("%number%", nightsUntilNecronomicon.ToString());
        }

        if (!string.IsNullOrEmpty(message))
        {
            chatBox.AddMessage(message, l10nStyle(stringId));
            chatLog.AddMessage(message, l10nStyle(stringId));
        }
    }

    /// <summary>
    /// Only lists of three or two positions produce a line, using FEEDBACK1 and FEEDBACK2
    /// respectively. Any other size posts nothing.
    /// </summary>
    private void HandleOnPsychicNightAbility(List<int> positions)
    {
        string message = string.Empty;
        string stringId = string.Empty;

        if (positions.Count == 3)
        {
            stringId = "GUI_ROLE_49_FEEDBACK1";
            message = l10n(stringId).Replace("%name1%", GetPlayerNameMarkup(positions[0])).Replace("%name2%", GetPlayerNameMarkup(positions[1])).Replace("%name3%", GetPlayerNameMarkup(positions[2]));
        }
        else if (positions.Count == 2)
        {
            stringId = "GUI_ROLE_49_FEEDBACK2";
            message = l10n(stringId).Replace("%name1%", GetPlayerNameMarkup(positions[0])).Replace("%name2%", GetPlayerNameMarkup(positions[1]));
        }

        if (!string.IsNullOrEmpty(message))
        {
            chatBox.AddMessage(message, l10nStyle(stringId));
            chatLog.AddMessage(message, l10nStyle(stringId));
        }
    }

    /// <summary>
    /// Looks up the role by id with the dictionary indexer and inserts its plain name.
    /// </summary>
    private void HandleOnTrapperNightAbility(int roleId)
    {
        string stringId = "GUI_ROLE_48_FEEDBACK1";
        string message = l10n(stringId).Replace("%role%", GlobalServiceLocator.GameRulesService.GetGameRules().Roles[roleId].Name);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnPestilenceConverstion()
    {
        string stringId = "GUI_ROLE_52_FEEDBACK1";
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// kills is appended to the key, so 2 kills give GUI_ROLE_53_FEEDBACK2.
    /// </summary>
    private void HandleOnJuggernautKills(int kills)
    {
        string stringId = "GUI_ROLE_53_FEEDBACK" + kills;
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Names the player at position in markup in both views.
    /// </summary>
    private void HandleOnCovenGotNecronomicon(int position)
    {
        string stringId = "GUI_HAS_NECRONOMICON";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleServerOnNecronomionChangedHands(int lostPostion, int gainPosition)
    {
        string stringId = "GUI_HAS_NECRONOMICON2";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(lostPostion));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));

        stringId = "GUI_HAS_NECRONOMICON3";
        message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(gainPosition));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnGuardianAngelPromoted()
    {
        string stringId = "GUI_GUARDIAN_ANGEL_CONVERTED_TO_29";
        string message = l10n(stringId);
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// When the target is the local player, the own-target text is used. Any other position is
    /// named in markup.
    /// </summary>
    private void HandleOnVIPTarget(int position)
    {
        string stringId = string.Empty;
        string message = string.Empty;
        if (ActiveGameState.Me.Position == position)
        {
            stringId = "GUI_WE_ARE_VIP";
            message = l10n(stringId);

        }
        else
        {
            stringId = "GUI_VIPTARGET";
            message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        }
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// The lover, rival and plague handlers share one form: a fixed key with the player at position
    /// in markup.
    /// </summary>
    private void HandleOnLoverTarget(int position)
    {
        string stringId = "GUI_LOVER_TARGET";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnRivalTarget(int position)
    {
        string stringId = "GUI_RIVAL_TARGET";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    private void HandleOnPlagueSpread(int position)
    {
        string stringId = "GUI_PLAGUED_TARGET";
        string message = l10n(stringId).Replace("%name%", GetPlayerNameMarkup(position));
        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// The key is the prefix, then D or A, then the attack value, then the defense value. A local
    /// player tagged RecentlyDueled with attack 1 and defense 2 gets GUI_PIRATE_DUEL_RESULTS_D12.
    /// </summary>
    private void HandleOnPirateDuelOutcome(PirateDuelAttack attack, PirateDuelDefense defense)
    {
        string duelStateLetter = ActiveGameState.Me.Tags.IsSet(PlayerTag.RecentlyDueled) ? "D" : "A";
        string stringId = string.Format("GUI_PIRATE_DUEL_RESULTS_{0}{1}{2}", duelStateLetter, (int)attack, (int)defense);

        string message = l10n(stringId);

        chatBox.AddMessage(message, l10nStyle(stringId));
        chatLog.AddMessage(message, l10nStyle(stringId));
    }

    /// <summary>
    /// Positions outside the player list are ignored. Otherwise the flag is stored on the player,
    /// where the chat, whisper notice and private message handlers read it, and a notice goes to
    /// the chat box only.
    /// </summary>
    private void HandleOnIgnoreStatusChanged(int position, bool isIgnored)
    {
        if ((position >= 0) && (position < ActiveGameState.Players.Count))
        {
            ActiveGameState.Players[position].Ignored = isIgnored;
            if (isIgnored)
            {
                chatBox.AddMessage(l10n("GUI_XHAS_BEEN_IGNORED").Replace("%name%", GetPlayerNameMarkup(position)), l10nStyle("GUI_XHAS_BEEN_IGNORED"));
            }
            else
            {
                chatBox.AddMessage(l10n("GUI_HAS_BEEN_UNIGNORED").Replace("%name%", GetPlayerNameMarkup(position)), l10nStyle("GUI_HAS_BEEN_UNIGNORED"));
            }
        }
    }

    /// <summary>
    /// Checks run in order. Being blackmailed blocks every whisper, even one to self. Then a
    /// whisper to another seat is sent. Only a whisper to self reaches the last branch.
    /// </summary>
    private void HandleOnUserWhispered(int position, string message)
    {
        if (ActiveGameState.Me.Tags.IsSet(PlayerTag.Blackmailed))
        {
            string stringId = "GUI_BLACKMAILED_MESSAGING_DISALLOWED";
            string output = l10n(stringId);
            chatBox.AddMessage(output, l10nStyle(stringId));
        }
        else if (ActiveGameState.Me.Position != position)
        {
            GlobalServiceLocator.ChatService.SendWhisper(position, message);
        }
        else
        {
            string stringId = "GUI_CANNOT_WHISPER_SELF";
            string output = l10n(stringId);
            chatBox.AddMessage(output, l10nStyle(stringId));
        }
    }

    /// <summary>
    /// Any invalid command prints the same three help lines to the chat box only. The command text
    /// itself is not shown.
    /// </summary>
    private void HandleOnInvalidChatCommand(string command)
    {
        string stringId = "GUI_GAME_CHAT_HELP";
        chatBox.AddMessage(l10n(stringId), l10nStyle(stringId));

        stringId = "GUI_GAME_CHAT_CMD";
        chatBox.AddMessage(l10n(stringId), l10nStyle(stringId));

        stringId = "GUI_GAME_CHAT_WHISPER";
        chatBox.AddMessage(l10n(stringId), l10nStyle(stringId));
    }

    /// <summary>
    /// Looks up the name by seat, so a position outside Players throws. A red PlayerNameColor gives
    /// "&lt;color=#FF0000&gt;&lt;b&gt;name&lt;/b&gt;&lt;/color&gt;".
    /// </summary>
    private string GetPlayerNameMarkup(int position)
    {
        return string.Format("<color=#{0}><b>{1}</b></color>", ColorUtility.ToHtmlStringRGB(PlayerNameColor), ActiveGameState.Players[position].Name);
    }

    /// <summary>
    /// Same markup for a name the caller already holds, used where the name comes from players_ or
    /// a player object.
    /// </summary>
    private string GetPlayerNameMarkup(string name)
    {
        return string.Format("<color=#{0}><b>{1}</b></color>", ColorUtility.ToHtmlStringRGB(PlayerNameColor), name);
    }

    /// <summary>
    /// Uses the role's own color instead of PlayerNameColor.
    /// </summary>
    private string GetRoleNameMarkup(Role role)
    {
        return string.Format("<color=#{0}><b>{1}</b></color>", ColorUtility.ToHtmlStringRGB(role.Color), role.Name);
    }

    /// <summary>
    /// Input is refused only when Me exists, carries the Blackmailed tag, the phase is not Defense,
    /// and the text does not start with a slash. Slash commands and speech during defense still go
    /// out.
    /// </summary>
    private void HandleOnChatInput(string text)
    {
        if ((ActiveGameState.Me != null) && ActiveGameState.Me.Tags.IsSet(PlayerTag.Blackmailed) && (ActiveGameState.CurrentPhase != GameState.Phase.Defense) && !text.StartsWith("/", StringComparison.Ordinal))
        {
            // The refusal is posted locally to both views without a style, and nothing is sent to
            // the chat service.
            string stringId = "GUI_CHAT_YOU_ARE_BLACKMAILED";
            string message = l10n(stringId);
            chatBox.AddMessage(message);
            chatLog.AddMessage(message);
        }
        else
        {
            GlobalServiceLocator.ChatService.SendMessage(text);
        }
    }

    /// <summary>
    /// Removes the handlers that Start added to the game and chat services. When GameService is
    /// null, none are removed.
    /// </summary>
    private void OnDestroy()
    {
        if (GlobalServiceLocator.GameService != null)
        {
            GlobalServiceLocator.GameService.OnUserLeftGame -= HandleOnUserLeftGame;
            GlobalServiceLocator.ChatService.OnMessageReceived -= HandleOnChatMessage;
            GlobalServiceLocator.ChatService.OnDoNotSpam -= HandleOnDoNotSpam;

            GlobalServiceLocator.GameService.OnStringTableMessage -= HandleOnStringTableMessage;
            GlobalServiceLocator.GameService.OnUserChosenName -= HandleOnUserChosenName;
            GlobalServiceLocator.GameService.OnFullMoonNight -= HandleOnFullMoonNight;
            GlobalServiceLocator.GameService.OnUserVoted -= HandleOnUserVoted;
            GlobalServiceLocator.GameService.OnUserChangedVote -= HandleOnUserChangedVote;
            GlobalServiceLocator.GameService.OnUserCanceledVote -= HandleOnUserCanceledVote;
            GlobalServiceLocator.GameService.OnTellJudgmentVotes -= HandleOnTellJudgementVotes;
            GlobalServiceLocator.GameService.OnGuilty -= HandleOnGuilty;
            GlobalServiceLocator.GameService.OnInnocent -= HandleOnInnocent;
            GlobalServiceLocator.GameService.OnPlayerDied -= HandleServerOnPlayerDied;
            GlobalServiceLocator.GameService.OnFirstDayTransition -= HandleServerOnFirstDayTransition;
            GlobalServiceLocator.GameService.OnNight -= HandleServerOnNightStart;
            GlobalServiceLocator.GameService.OnDay -= HandleServerOnDayStart;
            GlobalServiceLocator.GameService.OnVoting -= HandleServerOnVoting;
            GlobalServiceLocator.GameService.OnLookoutNightAbilityMessage -= HandleServerOnLookoutNightAbilityMessage;
            GlobalServiceLocator.GameService.OnUserDied -= HandleOnUserDied;
            GlobalServiceLocator.GameService.OnResurrection -= HandleOnResurrection;
            GlobalServiceLocator.GameService.OnBroughtBackToLife -= HandleOnBroughtBackToLife;
            GlobalServiceLocator.GameService.OnBeingJailed -= HandleOnBeingJailed;
            GlobalServiceLocator.GameService.OnJailedTarget -= HandleOnJailedTarget;
            GlobalServiceLocator.GameService.OnJudgementVoted -= HandleOnJudgementVoted;
            GlobalServiceLocator.GameService.OnChangedJudgementVote -= HandleOnChangedJudgementVote;
            GlobalServiceLocator.GameService.OnCanceledJudgementVote -= HandleOnCancelJudgementVote;
            GlobalServiceLocator.GameService.OnExecutionerCompletedGoal -= HandleOnExecutionerCompletedGoal;
            GlobalServiceLocator.GameService.OnJesterCompletedGoal -= HandleOnJesterCompletedGoal;
            GlobalServiceLocator.GameService.OnMayorRevealed -= HandleOnMayorRevealed;
            GlobalServiceLocator.GameService.OnFactionTargeting -= HandleOnFactionTargeting;
            GlobalServiceLocator.GameService.OnTellJanitorTargetsRole -= HandleOnTellJanitorTargetsRole;
            GlobalServiceLocator.GameService.OnTellJanitorTargetsWill -= HandleOnTellJanitorTargetsWill;
            GlobalServiceLocator.GameService.OnGameOver -= HandleOnGameOver;
            GlobalServiceLocator.GameService.OnMafiosoPromoted -= HandleOnMafiosoPromoted;
            GlobalServiceLocator.GameService.OnMafiaPromoted -= HandleOnMafiaPromoted;
            GlobalServiceLocator.GameService.OnExecutionerConverted -= HandleOnExecutionerConverted;
            GlobalServiceLocator.GameService.OnMafiaWasJailed -= HandleOnMafiaWasJailed;
            GlobalServiceLocator.GameService.OnInvalidName -= HandleOnInvalidName;
            GlobalServiceLocator.GameService.OnVigilanteKilledTown -= HandleOnVigilanteKilledTown;
            GlobalServiceLocator.GameService.OnNotifyUsersOfPrivateMessage -= HandleOnNotifyUsersOfPrivateMessage;
            GlobalServiceLocator.GameService.OnPrivateMessageSent -= HandleOnPrivateMessageSent;
            GlobalServiceLocator.GameService.OnPrivateMessageReceived -= HandleOnPrivateMessageReceived;
            GlobalServiceLocator.GameService.OnPrivateMessageCommunicated -= HandleOnPrivateMessageCommunicated;
            GlobalServiceLocator.GameService.OnSpyNightAbilityMessage -= HandleOnSpyNightAbilityMessage;
            GlobalServiceLocator.GameService.OnOneDayBeforeStalemate -= HandleOnOneDayBeforeStalemate;
            GlobalServiceLocator.GameService.OnIdentify -= HandleOnIdentify;
            GlobalServiceLocator.GameService.OnVampireHunterPromoted -= HandleOnVampireHunterPromoted;
            GlobalServiceLocator.GameService.OnVampireVisited -= HandleOnVampireVisited;
            GlobalServiceLocator.GameService.OnTrackerNightAbility -= HandleOnTrackerNightAbility;
            GlobalServiceLocator.GameService.OnSpyNightInfo -= HandleServerOnSpyNightInfo;
            GlobalServiceLocator.GameService.OnAmbusherNightAbility -= HandleServerOnAmbusherNightAbility;
            GlobalServiceLocator.GameService.OnGuardianAngelProtection -= HandleServerOnGuardianAngelProtection;
            GlobalServiceLocator.GameService.OnHasNecronomicon -= HandleServerOnHasNecronomicon;
            GlobalServiceLocator.GameService.OnPsychicNightAbility -= HandleOnPsychicNightAbility;
            GlobalServiceLocator.GameService.OnTrapperNightAbility -= HandleOnTrapperNightAbility;
            GlobalServiceLocator.GameService.OnPestilenceConversion -= HandleOnPestilenceConverstion;
            GlobalServiceLocator.GameService.OnJuggernautKills -= HandleOnJuggernautKills;
            GlobalServiceLocator.GameService.OnCovenGotNecronomicon -= HandleOnCovenGotNecronomicon;
            GlobalServiceLocator.GameService.OnGuardianAngelPromoted -= HandleOnGuardianAngelPromoted;
            GlobalServiceLocator.GameService.OnVIPTarget -= HandleOnVIPTarget;
            GlobalServiceLocator.GameService.OnLoverTarget -= HandleOnLoverTarget;
            GlobalServiceLocator.GameService.OnRivalTarget -= HandleOnRivalTarget;
            GlobalServiceLocator.GameService.OnPlaugeSpread -= HandleOnPlagueSpread;
            GlobalServiceLocator.GameService.OnTellTownAmnesiacChangedRole -= HandleOnTellTownAmnesiacChangedRole;
            GlobalServiceLocator.GameService.OnTrapperTrapReady -= HandleOnTrapperTrapReady;
            GlobalServiceLocator.GameService.OnPirateDuelOutcome -= HandleOnPirateDuelOutcome;
            GlobalServiceLocator.GameService.OnVampiresCanConvert -= HandleOnVampiresCanConvert;
            GlobalServiceLocator.ChatService.OnIgnoreStatusChanged -= HandleOnIgnoreStatusChanged;
            GlobalServiceLocator.ChatService.OnUserWhispered -= HandleOnUserWhispered;
            GlobalServiceLocator.ChatService.OnInvalidChatCommand -= HandleOnInvalidChatCommand;
        }
    }
}
