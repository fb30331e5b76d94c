/*
 * Connects a TCP socket to typed server messages. Outgoing client messages are serialized,
 * optionally logged and sent. Each incoming byte buffer becomes a server message object chosen by
 * its first byte, which is then handed to a per-type handler and to a catch-all handler. The
 * constructor wires socket events to the base class's raise methods and registers a no-op handler
 * for every mapped type. The shared profile given at construction controls how much is logged and
 * whether received messages are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Client;
using Server;
using MessageType = Server.MessageType;

using BMG;

public class TOSNetworkService : INetworkService {
    /// <summary>
    /// Created in the constructor as a TCP implementation; connect, send, poll and disconnect all
    /// delegate to it, and its events feed ProcessMessages and the base class's connection
    /// notifications.
    /// </summary>
    private ISocketService SocketService;
    private IServiceLogger logger_;
    /// <summary>
    /// Holds each successfully constructed incoming message while Profile.NetworkDebugMessages is
    /// on; nothing here removes entries, so it grows for the life of the service.
    /// </summary>
    private List<Server.BaseMessage> receivedMessages_ = new List<Server.BaseMessage>();
    /// <summary>
    /// Maps the first byte of a received buffer, read as a MessageType, to the class that parses
    /// it. ProcessMessages builds each listed class through a constructor that takes the whole byte
    /// array, so a new server message needs both an entry here and such a constructor. The keys
    /// also decide which types get a default handler in the constructor.
    /// </summary>
    private Dictionary<MessageType, Type> serverMessages = new Dictionary<MessageType, Type>
    {
        { MessageType.LoadHomePage, typeof(LoadHomePageMessage) },
        { MessageType.CreateLobby, typeof(CreateLobbyMessage) },
        { MessageType.SetHost, typeof(SetHostMessage) },
        { MessageType.UserJoinedGame, typeof(UserJoinedGameMessage) },
        { MessageType.UserLeftGame, typeof(UserLeftGameMessage) },
        { MessageType.ChatBoxMessage, typeof(ChatBoxMessage) },
        { MessageType.HostClickedCatalog, typeof(HostClickedCatalogMessage) },
        { MessageType.HostClickedPossibleRoles, typeof(HostClickedPossibleRolesMessage) },
        { MessageType.HostClickedAdd, typeof(HostClickedAddMessage) },
        { MessageType.HostClickedRemove, typeof(HostClickedRemoveMessage) },
        { MessageType.HostClickedStart, typeof(HostClickedStartMessage) },
        { MessageType.CancelStart, typeof(CancelStartMessage) },
        { MessageType.AssignNewHost, typeof(AssignNewHostMessage) },
        { MessageType.VotedRepickHost, typeof(VotedRepickHostMessage) },
        { MessageType.NoLongerHost, typeof(NoLongerHostMessage) },
        { MessageType.DoNotSpam, typeof(DoNotSpamMessage) },
        { MessageType.HowManyPlayersAndGames, typeof(HowManyPlayersAndGamesMessage) },
        { MessageType.SystemMessage, typeof(SystemMessage) },
        { MessageType.StringTableMessage, typeof(StringTableMessage) },
        { MessageType.FriendList, typeof(FriendListMessage) },
        { MessageType.FriendRequestNotification, typeof(FriendRequestNotificationMessage) },
        { MessageType.AddFriendRequest, typeof(AddFriendRequestMessage) },
        { MessageType.ConfirmFriendRequest, typeof(ConfirmFriendRequestMessage) },
        { MessageType.RemoveFriend, typeof(RemoveFriendMessage) },
        { MessageType.DeclinedFriendRequest, typeof(DeclinedFriendRequestMessage) },
        { MessageType.FriendUpdate, typeof(FriendUpdateMessage) },
        { MessageType.FriendMessage, typeof(FriendMessage) },
        { MessageType.UserInformation, typeof(UserInformationMessage) },
        { MessageType.CreatePartyLobby, typeof(CreatePartyLobbyMessage) },
        { MessageType.PartyInviteFailed, typeof(PartyInviteFailedMessage) },
        { MessageType.PartyInviteNotification, typeof(PartyInviteNotificationMessage) },
        { MessageType.AcceptedPartyInvite, typeof(AcceptedPartyInviteMessage) },
        { MessageType.PendingPartyInviteStatus, typeof(PendingPartyInviteStatusMessage) },
        { MessageType.LeaveParty, typeof(LeavePartyMessage) },
        { MessageType.PartyChatMessage, typeof(PartyChatMessage) },
        { MessageType.PartyMemberLeft, typeof(PartyMemberLeftMessage) },
        { MessageType.SettingsInformation, typeof(SettingsInformationMessage) },
        { MessageType.AddFriend, typeof(AddFriendMessage) },
        { MessageType.ReturnToHome, typeof(ReturnToHomeMessage) },
        { MessageType.PurchasedCharacters, typeof(PurchasedCharactersMessage) },
        { MessageType.PurchasedHouses, typeof(PurchasedHousesMessage) },
        { MessageType.PurchasedBackgrounds, typeof(PurchasedBackgroundsMessage) },
        { MessageType.SelectionSettings, typeof(SelectionSettingsMessage) },
        { MessageType.RedeemMessage, typeof(RedeemMessage) },
        { MessageType.UpdateTownPoints, typeof(UpdateTownPointsMessage) },
        { MessageType.PurchasedPacks, typeof(PurchasedPacksMessage) },
        { MessageType.PurchasedPets, typeof(PurchasedPetsMessage) },
        { MessageType.LastBonusWinTime, typeof(LastBonusWinTimeMessage) },
        { MessageType.EarnedAchievements, typeof(EarnedAchievementsMessage) },
        { MessageType.PurchasedLobbyIcons, typeof(PurchasedLobbyIconsMessage) },
        { MessageType.PurchasedDeathAnimations, typeof(PurchasedDeathAnimationsMessage) },
        { MessageType.PurchasedScrolls, typeof(PurchasedScrollsMessage) },
        { MessageType.NewPartyHostNotification, typeof(NewPartyHostNotificationMessage) },
        { MessageType.YouArePartyHost, typeof(YouArePartyHostMessage) },
        { MessageType.PartyMemberKicked, typeof(PartyMemberKickedMessage) },
        { MessageType.KickedMeFromParty, typeof(KickedFromPartyMessage) },
        { MessageType.PartyInvitePowerNotification, typeof(PartyInvitePowerNotificationMessage) },
        { MessageType.YouHavePartyInvitePower, typeof(YouHavePartyInvitePowerMessage) },
        { MessageType.SteamFirstLogin, typeof(SteamFirstLoginMessage) },
        { MessageType.RegistrationFailure, typeof(RegistrationFailureMessage) },
        { MessageType.FriendsNewUsername, typeof(FriendsNewUsernameMessage) },
        { MessageType.EnableShopButtons, typeof(EnableShopButtonsMessage) },
        { MessageType.SteamPopup, typeof(SteamPopupMessage) },
        { MessageType.SteamLoginAccountNotLinked, typeof(SteamLoginAccountNotLinkedMessage) },
        { MessageType.SteamLoginAccountLinked, typeof(SteamLoginAccountLinkedMessage) },
        { MessageType.StartRankedQueue, typeof(StartRankedQueueMessage) },
        { MessageType.LeaveRankedQueue, typeof(LeaveRankedQueueMessage) },
        { MessageType.AcceptRankedPopup, typeof(AcceptRankedPopupMessage) },
        { MessageType.UserStatistics, typeof(UserStatisticsMessage) },
        { MessageType.RankedTimeoutDuration, typeof(RankedTimeoutDurationMessage) },
        { MessageType.SuccessfulAccountCreation, typeof(SuccessfulAccountCreationMessage) },
        { MessageType.ModeratorMessage, typeof(ModeratorMessage) },
        { MessageType.ReferAFriendUpdate, typeof(ReferAFriendUpdateMessage) },
        { MessageType.PlayerStatistics, typeof(PlayerStatisticsMessage) },
        { MessageType.ScrollConsumed, typeof(ScrollConsumedMessage) },
        { MessageType.UserJoinTooFast, typeof(UserJoinTooFastMessage) },
        { MessageType.PresentPromotion, typeof(PresentPromotionMessage) },
        { MessageType.MobilePlayAdMessage, typeof(MobilePlayAdMessage) },
        { MessageType.TutorialStatus, typeof(TutorialStatusMessage) },
        { MessageType.PurchasedTaunts, typeof(PurchasedTauntsMessage) },
        { MessageType.CurrencyMultiplier, typeof(CurrencyMultiplierMessage) },
        { MessageType.PickNames, typeof(PickNamesMessage) },
        { MessageType.NamesAndPositions, typeof(NamesAndPositionsMessage) },
        { MessageType.RoleAndPosition, typeof(RoleAndPositionMessage) },
        { MessageType.StartNight, typeof(StartNightMessage) },
        { MessageType.StartDay, typeof(StartDayMessage) },
        { MessageType.WhoDiedAndHow, typeof(WhoDiedAndHowMessage) },
        { MessageType.StartDiscussion, typeof(StartDiscussionMessage) },
        { MessageType.StartVoting, typeof(StartVotingMessage) },
        { MessageType.StartDefenseTransition, typeof(StartDefenseTransitionMessage) },
        { MessageType.StartJudgement, typeof(StartJudgementMessage) },
        { MessageType.TrialGuilty, typeof(TrialGuiltyMessage) },
        { MessageType.TrialNotGuilty, typeof(TrialNotGuiltyMessage) },
        { MessageType.LookoutNightAbilityMessage, typeof(LookoutNightAbilityMessage) },
        { MessageType.UserVoted, typeof(UserVotedMessage) },
        { MessageType.UserCanceledVote, typeof(UserCanceledVoteMessage) },
        { MessageType.UserChangedVote, typeof(UserChangedVoteMessage) },
        { MessageType.UserDied, typeof(UserDiedMessage) },
        { MessageType.Resurrection, typeof(ResurrectionMessage) },
        { MessageType.RoleList, typeof(RoleListMessage) },
        { MessageType.UserChosenName, typeof(UserChosenNameMessage) },
        { MessageType.OtherMafia, typeof(OtherMafiaMessage) },
        { MessageType.TellTownAmnesiacChangedRole, typeof(TellTownAmnesiacChangedRoleMessage) },
        { MessageType.AmnesiacChangedRole, typeof(AmnesiacChangedRoleMessage) },
        { MessageType.BroughtBackToLife, typeof(BroughtBackToLifeMessage) },
        { MessageType.StartFirstDay, typeof(StartFirstDayMessage) },
        { MessageType.BeingJailed, typeof(BeingJailedMessage) },
        { MessageType.JailedTarget, typeof(JailedTargetMessage) },
        { MessageType.JudgementVoted, typeof(JudgementVotedMessage) },
        { MessageType.ChangedJudgementVote, typeof(ChangedJudgementVoteMessage) },
        { MessageType.CanceledJudgementVote, typeof(CanceledJudgementVoteMessage) },
        { MessageType.TellJudgementVotes, typeof(TellJudgementVotesMessage) },
        { MessageType.ExecutionerCompletedGoal, typeof(ExecutionerCompletedGoalMessage) },
        { MessageType.JesterCompletedGoal, typeof(JesterCompletedGoalMessage) },
        { MessageType.MayorRevealed, typeof(MayorRevealedMessage) },
        { MessageType.MayorRevealedAndAlreadyVoted, typeof(MayorRevealedAndAlreadyVotedMessage) },
        { MessageType.MediumTalkingToUs, typeof(MediumTalkingToUsMessage) },
        { MessageType.MediumCommunicating, typeof(MediumCommunicatingMessage) },
        { MessageType.TellLastWill, typeof(TellLastWillMessage) },
        { MessageType.HowManyAbilitiesLeft, typeof(HowManyAbilitiesLeftMessage) },
        { MessageType.MafiaTargeting, typeof(MafiaTargetingMessage) },
        { MessageType.TellJanitorTargetsRole, typeof(TellJanitorTargetsRoleMessage) },
        { MessageType.TellJanitorTargetsWill, typeof(TellJanitorTargetsWillMessage) },
        { MessageType.SomeoneHasWon, typeof(SomeoneHasWonMessage) },
        { MessageType.MafiosoPromoted, typeof(MafiosoPromotedMessage) },
        { MessageType.MafiosoPromotedTellMafia, typeof(MafiosoPromotedTellMafiaMessage) },
        { MessageType.MafiaPromoted, typeof(MafiaPromotedMessage) },
        { MessageType.MafiaPromotedTellMafia, typeof(MafiaPromotedTellMafiaMessage) },
        { MessageType.ExecutionerConverted, typeof(ExecutionerConvertedMessage) },
        { MessageType.AmnesiacConvertedToMafiaOrWitch, typeof(AmnesiacConvertedToMafiaOrWitch) },
        { MessageType.UserDisconnected, typeof(UserDisconnectedMessage) },
        { MessageType.MafiaWasJailed, typeof(MafiaWasJailedMessage) },
        { MessageType.InvalidName, typeof(InvalidNameMessage) },
        { MessageType.StartNightTransition, typeof(StartNightTransitionMessage) },
        { MessageType.StartDayTransition, typeof(StartDayTransitionMessage) },
        { MessageType.LynchUser, typeof(LynchUserMessage) },
        { MessageType.DeathNote, typeof(DeathNoteMessage) },
        { MessageType.HousesChosen, typeof(HousesChosenMessage) },
        { MessageType.FirstDayTransition, typeof(FirstDayTransitionMessage) },
        { MessageType.CharactersChosen, typeof(CharactersChosenMessage) },
        { MessageType.ResurrectionSetAlive, typeof(ResurrectionSetAliveMessage) },
        { MessageType.StartDefense, typeof(StartDefenseMessage) },
        { MessageType.UserLeftDuringSelection, typeof(UserLeftDuringSelectionMessage) },
        { MessageType.VigilanteKilledTown, typeof(VigilanteKilledTownMessage) },
        { MessageType.NotifyPrivateMessage, typeof(NotifyPrivateMessage) },
        { MessageType.PrivateMessage, typeof(PrivateMessage) },
        { MessageType.EarnedAchievement, typeof(EarnedAchievementMessage) },
        { MessageType.ConnectionStatus, typeof(ConnectionStatusMessage) },
        { MessageType.SpyNightAbility, typeof(SpyNightAbilityMessage) },
        { MessageType.OneDayBeforeStalemate, typeof(OneDayBeforeStalemateMessage) },
        { MessageType.PetsChosen, typeof(PetsChosenMessage) },
        { MessageType.FacebookShareAchievement, typeof(FacebookShareAchievementMessage) },
        { MessageType.FacebookShareWin, typeof(FacebookShareWinMessage) },
        { MessageType.DeathAnimationsChosen, typeof(DeathAnimationsChosenMessage) },
        { MessageType.FullMoonNight, typeof(FullMoonNightMessage) },
        { MessageType.IdentifyMessage, typeof(IdentifyMessage) },
        { MessageType.AfterGameScreenData, typeof(AfterGameScreenDataMessage) },
        { MessageType.AfterGameScreenChat, typeof(AfterGameScreenChatMessage) },
        { MessageType.AfterGameScreenUserInfo, typeof(AfterGameScreenUserInfoMessage) },
        { MessageType.RoleLotsInfo, typeof(RoleLotsInfoMessage) },
        { MessageType.ExternalPurchase, typeof(PayPalSaleShowApprovalPageMessage) },
        { MessageType.VampirePromoted, typeof(VampirePromotedMessage) },
        { MessageType.OtherVampires, typeof(OtherVampiresMessage) },
        { MessageType.AddVampire, typeof(AddVampireMessage) },
        { MessageType.VampiresCanConvert, typeof(VampiresCanConvertMessage) },
        { MessageType.VampireDied, typeof(VampireDiedMessage) },
        { MessageType.VampireHunterPromoted, typeof(VampireHunterPromotedMessage) },
        { MessageType.VampireVisitedMessage, typeof(VampireVisitedMessage) },
        { MessageType.CheckUsernameResult, typeof(CheckUsernameResultMessage) },
        { MessageType.NameChangeResult, typeof(NameChangeResultMessage) },
        { MessageType.NameChangeRequired, typeof(NameChangeRequiredMessage) },
        { MessageType.PurchasedAccountItems, typeof(PurchasedAccountItemsMessage) },
        { MessageType.AccountItemConsumed, typeof(AccountItemConsumedMessage) },
        { MessageType.ProductPurchaseResult, typeof(ProductPurchaseResultMessage) },
        { MessageType.UpdateMeritPoints, typeof(UpdateMeritPointsMessage) },
        { MessageType.ActiveSpecialEvents, typeof(ActiveSpecialEventsMessage) },
        { MessageType.CauldronStatus, typeof(CauldronStatusMessage) },
        { MessageType.TauntResult, typeof(TauntResultMessage) },
        { MessageType.TauntActivated, typeof(TauntActivatedMessage) },
        { MessageType.TauntConsumed, typeof(TauntConsumedMessage) },
        { MessageType.TrackerNightAbility, typeof(TrackerNightAbilityMessage) },
        { MessageType.AmbusherNightAbility, typeof(AmbusherNightAbilityMessage) },
        { MessageType.GuardianAngelProtection, typeof(GuardianAngelProtectionMessage) },
        { MessageType.PirateDuel, typeof(PirateDuelMessage) },
        { MessageType.DuelTarget, typeof(DuelTargetMessage) },
        { MessageType.PotionMasterPotions, typeof(PotionMasterPotionsMessage) },
        { MessageType.HasNecronomicon, typeof(HasNecronomiconMessage) },
        { MessageType.OtherWitches, typeof(OtherWitchesMessage) },
        { MessageType.PsychicNightAbility, typeof(PsychicNightAbilityMessage) },
        { MessageType.TrapperNightAbility, typeof(TrapperNightAbilityMessage) },
        { MessageType.TrapperTrapReady, typeof(TrapperTrapReadyMessage) },
        { MessageType.PestilenceConversion, typeof(PestilenceConversionMessage) },
        { MessageType.JuggernautKills, typeof(JuggernautKillsMessage) },
        { MessageType.CovenGotNecronomicon, typeof(CovenGotNecronomiconMessage) },
        { MessageType.GuardianAngelPromoted, typeof(GuardianAngelPromotedMessage) },
        { MessageType.VIPPlayer, typeof(VIPPlayerMessage) },
        { MessageType.PirateDuelOutcome, typeof(PirateDuelOutcomeMessage) },
        { MessageType.HostSetPartyConfigs, typeof(HostSetPartyConfigsMessage) },
        { MessageType.ActiveGameModes, typeof(ActiveGameModesMessage) },
        { MessageType.AccountFlags, typeof(AccountFlagsMessage) },
        { MessageType.GhoulRotted, typeof(GhoulRottedMessage) },
        { MessageType.LoverTarget, typeof(LoverTargetMessage) },
        { MessageType.PlaugeSpread, typeof(PlaugeSpreadMessage) },
        { MessageType.RivalTarget, typeof(RivalTargetMessage) },
        { MessageType.RankedInfo, typeof(RankedInfoUpdateMessage) },
        { MessageType.JailorDeathNote, typeof(JailorDeathNoteMessage) },
        { MessageType.Disconnected, typeof(DisconnectMessage) },
        { MessageType.SpyNightInfo, typeof(SpyNightInfoMessage) },
        { MessageType.ServerFlags, typeof(ServerFlagsMessage) },
        { MessageType.RegistrationResult, typeof(RegistrationResultMessage) },
        { MessageType.LoginResult, typeof(LoginResultMessage) },
    };

    /// <summary>
    /// Host and port are copied from the profile once, so Connect uses the values present at
    /// construction; the profile itself stays referenced for the log level and retention checks
    /// made on every message.
    /// </summary>
    public TOSNetworkService(SharedInfoProfile profile, IServiceLogger logger)
    {
        this.Profile = profile;
        logger_ = logger;

        // The socket service gets the same logger, so socket and message logs go to one place.
        SocketService = new TCPSocketService(logger);

        port_ = profile.TCPPort;
        host_ = profile.Host;

        // Registers a do-nothing handler for every mapped type, so OnMessage holds each key of
        // serverMessages. An incoming message of any mapped type is then parsed and passed to
        // OnAnyMessage even when nothing else has subscribed to that type.
        foreach (MessageType id in serverMessages.Keys)
        {
            OnMessage.Add(id, msg =>
            {
                // Point to prevent erroring if we haven't implemented the message handling yet.
                return;
            });
        }

        // Incoming buffers go straight to ProcessMessages, and the connection events are forwarded
        // to the base class's raise methods with their arguments unchanged.
        SocketService.OnMessageReceived += ProcessMessages;
        SocketService.OnConnected += () =>
        {
            RaiseOnConnected();
        };
        SocketService.OnConnectionFailed += (error) =>
        {
            RaiseOnConnectionFailed(error);
        };
        SocketService.OnDisconnected += (reason, description) =>
        {
            RaiseOnDisconnected(reason, description);
        };
    }

    /// <summary>
    /// Uses the host and port captured in the constructor.
    /// </summary>
    public override void Connect()
    {
        SocketService.Connect(host_, port_);
    }

    public override void Disconnect()
    {
        SocketService.Disconnect();
    }

    /// <summary>
    /// Delegates to the socket service; received data reaches ProcessMessages through the
    /// OnMessageReceived subscription, not through a return value here.
    /// </summary>
    public override void Poll()
    {
        SocketService.Poll();
    }

    /// <summary>
    /// Goes through SendMessage like any other client message, so pings are logged at the same
    /// levels.
    /// </summary>
    public override void Ping()
    {
        SendMessage(new Client.Global.PingMessage());
    }

    /// <summary>
    /// Expects a buffer whose first byte is the message type; an empty array throws
    /// IndexOutOfRangeException before any logging. The buffer is then logged, parsed into its
    /// mapped class, optionally kept, and dispatched to the type's handler and then to
    /// OnAnyMessage.
    /// </summary>
    public void ProcessMessages(byte[] data)
    {
        // Any byte value casts without error; whether it is recognised is decided by the OnMessage
        // lookup below.
        MessageType type = (MessageType)data[0];

        // At level 1 and above, logs the type name, its numeric id and the local 24-hour time,
        // wrapped in rich-text colour tags.
        if (Profile.NetworkLogLevel > 0)
        {
            string now = DateTime.Now.ToString("HH:mm:ss");
            logger_.LogFormat("<color=#4444EE>[Received] <b>{0}</b> (Message {1}) @ {2}</color>", type, data[0], now);
        }

        // At level 2 and above, also logs a hex dump of the whole buffer, including the type byte.
        if (Profile.NetworkLogLevel > 1)
        {

            string formatted = BitConverter.ToString(data);
            // BitConverter gives "01-AB-FF"; replacing each dash gives "01 0xAB 0xFF", and the
            // leading "0x" in the format string completes it to "0x01 0xAB 0xFF".
            formatted = formatted.Replace("-", " 0x");

            logger_.LogFormat("<color=#3333DD>[Received] Bytes: 0x{0}</color>", formatted);
        }

        // Type bytes that have no OnMessage entry skip parsing entirely and go to the
        // not-implemented log below.
        if (OnMessage.ContainsKey(type))
        {
            Server.BaseMessage msg = null;
            try
            {
                // The whole buffer, type byte included, is passed as the single constructor
                // argument. Activator.CreateInstance wraps exceptions thrown by that constructor
                // in a TargetInvocationException, which is why the filter below also checks
                // InnerException.
                msg = (Server.BaseMessage)Activator.CreateInstance(serverMessages[type], new object[] { data });

                // When this profile flag is off, nothing is stored and GetReceivedMessages warns.
                if (Profile.NetworkDebugMessages)
                {
                    // The message is stored before any handler runs, so it stays in the debug list
                    // even if its handlers throw.
                    receivedMessages_.Add(msg);
                }

                // The type-specific handler runs before OnAnyMessage; if it throws a parse
                // exception, OnAnyMessage is skipped for this message.
                OnMessage[type](msg);

                OnAnyMessage(msg);
            }
            catch (Exception e) when (e is NetworkMessageParseException || e.InnerException is NetworkMessageParseException)
            {
                // Only parse failures, either direct or wrapped one level deep, are caught and
                // logged as the unwrapped exception; any other exception from parsing or a handler
                // propagates to the caller of ProcessMessages.
                logger_.LogException(e as NetworkMessageParseException ?? e.InnerException);
            }
        }
        else
        {
            // Logs the raw numeric id, since the byte may have no named MessageType member.
            logger_.LogFormat("Message #{0} is not yet implemented.", (int)type);
        }
    }

    /// <summary>
    /// Serializes first so that the logged byte count and dump match exactly what is sent; logging
    /// happens before the send, so a failing send still leaves its log entry.
    /// </summary>
    public override void SendMessage(Client.BaseMessage msg)
    {
        var buff = msg.Serialize();

        if (Profile.NetworkLogLevel > 0)
        {
            string now = DateTime.Now.ToString("HH:mm:ss");
            // Logs the message id by name and as a byte, in the same form used for received
            // messages.
            logger_.LogFormat("<color=purple>[Sending] <b>{0}</b> (Message {1}) @ {2}</color>", msg.MessageId, (byte)msg.MessageId, now);
        }

        if (Profile.NetworkLogLevel > 1)
        {
            // Uses the same dash-to-" 0x" formatting as the receive dump, with the byte count
            // added in the log line.
            string formatted = BitConverter.ToString(buff);
            formatted = formatted.Replace("-", " 0x");

            logger_.LogFormat("<color=purple>[Sending] {0} Bytes: 0x{1}</color>", buff.Length, formatted);
        }

        SocketService.Send(buff);
    }

    /// <summary>
    /// Returns the internal list itself rather than a copy, so callers see messages added later,
    /// and any change they make alters this service's list.
    /// </summary>
    public override List<Server.BaseMessage> GetReceivedMessages()
    {
        // Only a warning is given when retention is off; the list is still returned and holds
        // whatever was stored while the flag was on.
        if (!Profile.NetworkDebugMessages)
        {
            Debug.LogWarning("GetReceivedMessages() requested from the Network Service, however Network Debug Messages in SharedInfoProfile is turned off. This will likely be empty.");
        }
        return receivedMessages_;
    }
}
