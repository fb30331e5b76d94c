/*
 * Keeps the client's copy of the signed-in account in step with the server and shares it with the
 * rest of the game. The constructor registers one handler per server message type on the network
 * service. Each handler casts the incoming BaseMessage to its concrete type, replaces or adjusts
 * the cached state (inventory, currencies, flags, statistics, ranked data, settings) and raises a
 * matching event. Outgoing requests go through the same network service, and login and web
 * registration first connect, then send from a one-shot OnConnected handler. Setting changes are
 * tracked in changedSettings_ and flushed by SaveSettings to PlayerPrefs, and also to the server
 * once OnLoadHomePage has marked the session as logged in.
 */
using System;
using System.Collections.Generic;
using BMG;
using Client;
using Client.Global;
using Client.Home;
using Client.Login;
using Server;
using MessageType = Server.MessageType;
using BaseMessage = Server.BaseMessage;
using Shop;
using UnityEngine;

public class UserService : IUserService
{
    /// <summary>
    /// The channel for both incoming handlers and outgoing requests. Its OnConnected event is also
    /// used to hold a request back until a connection exists.
    /// </summary>
    protected INetworkService networkService_;
    protected IServiceLogger Logger;
    protected PlatformConfig platformConfig_;
    protected UserSettings settings_;
    protected UserStatistics statistics_;
    /// <summary>
    /// Backing value for CurrentBrand. Its setter raises the brand event only when the value
    /// actually changes.
    /// </summary>
    protected PermissionLevel brand_;
    /// <summary>
    /// The moment the daily bonus becomes available again. It stays at the default DateTime (year
    /// 1) until a LastBonusWinTime message arrives, and the DailyBonusWinTimeRemaining getter
    /// checks for that default.
    /// </summary>
    protected DateTime dailyBonusWinAvailableDateTime_;
    /// <summary>
    /// Set true by OnLoadHomePage and false by OnDisconnected. It decides whether SaveSettings
    /// sends changes to the server, and whether UpdateSettingsFromLocal applies stored preferences
    /// at all.
    /// </summary>
    protected bool isLoggedIn_;
    /// <summary>
    /// Becomes true after the first AccountFlags message, so callers can tell the default flags
    /// object apart from data sent by the server.
    /// </summary>
    protected bool isAccountFlagsReceived_;
    /// <summary>
    /// Set by the server's name-change-required message; callers may also write it through
    /// IsNameChangeRequired.
    /// </summary>
    protected bool isNameChangeRequired_;
    protected UserSelections userSelections_ = new UserSelections();
    /// <summary>
    /// Holds the selections as last received from the server. userSelections_ is the copy the
    /// player edits and SaveSelections sends.
    /// </summary>
    protected UserSelections remoteSelections_ = new UserSelections();
    protected UserInformation userInfo_ = new UserInformation();
    protected UserAccountFlags accountFlags_ = new UserAccountFlags();
    protected UserServerFlags serverFlags_ = new UserServerFlags();
    /// <summary>
    /// Keyed by RankedInformation.GameMode. OnRankedInformation replaces the entry for each mode
    /// and carries the previous season values across.
    /// </summary>
    protected Dictionary<int, RankedInformation> rankedInfoMap_ = new Dictionary<int, RankedInformation>();
    protected List<int> earnedAchievements_ = new List<int>();
    protected UserInventory inventory_ = new UserInventory();
    protected List<int> activeGameModes_ = new List<int>();
    /// <summary>
    /// Settings edited since the last server save; each setter adds its type here. SaveSettings
    /// clears the set only after sending while logged in, so edits made before login survive until
    /// then.
    /// </summary>
    private HashSet<UserSettings.Type> changedSettings_ = new HashSet<UserSettings.Type>();
	/// <summary>
	/// Prefix for PlayerPrefs keys. Each key is this prefix followed by the UserSettings.Type enum
	/// name, which string concatenation with an enum value produces.
	/// </summary>
	private readonly string KEY_PREFIX = UserSettings.USER_SETTING_KEY_PREFIX;
    /// <summary>
    /// The name the caller plans to switch to. HandleServerNameChangeResult copies it into UserInfo
    /// on success, so it has to be set before the server answers.
    /// </summary>
    protected string requestedNewAccountName_ = string.Empty;
    /// <summary>
    /// The most recent connect-then-send delegate. A new login or registration removes it from
    /// OnConnected first, so only the latest request is sent when the connection opens.
    /// </summary>
    private Action pendingConnectHandler_;

    /// <summary>
    /// Registers the connection events and every message handler here, so they are in place before
    /// Login or registration calls Connect. Settings start as a fresh UserSettings with only the UI
    /// language taken from PlayerPrefs, falling back to 1 when nothing is stored. The interface
    /// language is therefore known before the server's settings arrive.
    /// </summary>
    public UserService(INetworkService networkService, SharedInfoProfile profile, IServiceLogger logger, PlatformConfig platformConfig)
    {
        this.Logger = logger;
        // Turns logging on for this service whatever the logger's earlier setting was.
        this.Logger.IsEnabled = true;
        this.networkService_ = networkService;
        this.platformConfig_ = platformConfig;
        networkService.OnConnectionFailed += this.OnConnectionFailed;
        networkService.OnDisconnected += this.OnDisconnected;
        this.networkService_.RegisterCallback(MessageType.ConnectionStatus, this.OnConnectionStatus);
        this.networkService_.RegisterCallback(MessageType.LoadHomePage, this.OnLoadHomePage);
        this.networkService_.RegisterCallback(MessageType.UserStatistics, this.OnUserStatistics);
        this.networkService_.RegisterCallback(MessageType.SettingsInformation, this.OnSettingsInformation);
        this.networkService_.RegisterCallback(MessageType.SelectionSettings, this.OnSelectionSettings);
        this.networkService_.RegisterCallback(MessageType.UserInformation, this.OnUserInformation);
        this.networkService_.RegisterCallback(MessageType.AccountFlags, this.OnAccountFlags);
        this.networkService_.RegisterCallback(MessageType.ServerFlags, this.OnServerFlags);
        this.networkService_.RegisterCallback(MessageType.CurrencyMultiplier, this.OnCurrencyMultiplier);
        this.networkService_.RegisterCallback(MessageType.ActiveGameModes, this.OnActiveGamesModes);
        this.networkService_.RegisterCallback(MessageType.RankedInfo, this.OnRankedInformation);
        this.networkService_.RegisterCallback(MessageType.LastBonusWinTime, this.OnLastBonusWinTime);
        this.networkService_.RegisterCallback(MessageType.PurchasedCharacters, this.OnPurchasedCharacters);
        this.networkService_.RegisterCallback(MessageType.PurchasedHouses, this.OnPurchasedHouses);
        this.networkService_.RegisterCallback(MessageType.PurchasedBackgrounds, this.OnPurchasedBackgrounds);
        this.networkService_.RegisterCallback(MessageType.PurchasedDeathAnimations, this.OnPurchasedDeathAnimations);
        this.networkService_.RegisterCallback(MessageType.PurchasedLobbyIcons, this.OnPurchasedLobbyIcons);
        this.networkService_.RegisterCallback(MessageType.PurchasedPacks, this.OnPurchasedPacks);
        this.networkService_.RegisterCallback(MessageType.PurchasedPets, this.OnPurchasedPets);
        this.networkService_.RegisterCallback(MessageType.PurchasedScrolls, this.OnPurchasedScrolls);
        this.networkService_.RegisterCallback(MessageType.PurchasedTaunts, this.OnPurchasedTaunts);
        this.networkService_.RegisterCallback(MessageType.PurchasedAccountItems, this.OnPurchasedAccountItems);
        this.networkService_.RegisterCallback(MessageType.ProductPurchaseResult, this.OnProductPurchaseResult);
        this.networkService_.RegisterCallback(MessageType.RedeemMessage, this.OnRedeemMessage);
        this.networkService_.RegisterCallback(MessageType.UpdateTownPoints, this.HandleServerUpdateTownPoints);
        this.networkService_.RegisterCallback(MessageType.UpdateMeritPoints, this.HandleServerUpdateMeritPoints);
        this.networkService_.RegisterCallback(MessageType.EarnedAchievements, this.OnEarnedAchievements);
        this.networkService_.RegisterCallback(MessageType.ReferAFriendUpdate, this.OnReferAFriendUpdate);
        this.networkService_.RegisterCallback(MessageType.TutorialStatus, this.OnTutorialStatus);
        this.networkService_.RegisterCallback(MessageType.NameChangeRequired, this.HandleServerNameChangeRequired);
        this.networkService_.RegisterCallback(MessageType.CheckUsernameResult, this.HandleServerCheckUsernameResult);
        this.networkService_.RegisterCallback(MessageType.NameChangeResult, this.HandleServerNameChangeResult);
        this.networkService_.RegisterCallback(MessageType.AccountItemConsumed, this.OnAccountItemConsumed);
        this.networkService_.RegisterCallback(MessageType.ScrollConsumed, this.OnScrollConsumed);
        this.networkService_.RegisterCallback(MessageType.TauntConsumed, this.OnTauntConsumed);
        this.networkService_.RegisterCallback(MessageType.RegistrationResult, this.OnRegistrationResult);
        this.networkService_.RegisterCallback(MessageType.LoginResult, this.OnLoginResult);
        this.networkService_.RegisterCallback(MessageType.AfterGameScreenData, this.OnServerAfterGameScreenData);
        this.settings_ = new UserSettings();
        int uiLanguage = 1;
        if (PlayerPrefs.HasKey(this.KEY_PREFIX + UserSettings.Type.UILanguage))
        {
            uiLanguage = PlayerPrefs.GetInt(this.KEY_PREFIX + UserSettings.Type.UILanguage);
        }
        this.settings_.UILanguage = uiLanguage;
    }

    /// <summary>
    /// Stores the rules that OnServerAfterGameScreenData uses to look up the game mode and detect a
    /// draw. It has to be set before an after-game message arrives.
    /// </summary>
    public override void SetGameRules(GameRules gameRules)
    {
        this.ActiveGameRules = gameRules;
    }

    /// <summary>
    /// Connects and then requests the home page with credentials; the request waits for OnConnected
    /// instead of being sent directly. The delegate refers to itself through the handler variable,
    /// which is declared as null first, so it can unsubscribe after its single run.
    /// </summary>
    public override void Login(string username, string password, LoginType loginType, byte flags, int buildId)
    {
        Action handler = null;
        handler = delegate
        {
            this.networkService_.SendMessage(new RequestLoadHomePage(username, password, loginType, 1, this.platformConfig_.Platform, buildId));
            this.networkService_.OnConnected -= handler;
        };
        // Drops any earlier pending login or registration handler, so one connect cannot send two
        // requests. Removing a delegate that already ran and unsubscribed itself leaves the
        // invocation list unchanged under delegate removal rules.
        this.networkService_.OnConnected -= this.pendingConnectHandler_;
        this.pendingConnectHandler_ = handler;
        this.networkService_.OnConnected += handler;
        this.networkService_.Connect();
    }

    /// <summary>
    /// Sends the home page request at once with empty username and password, so it expects a
    /// connection to be open already.
    /// </summary>
    public override void Login(LoginType loginType, byte flags, int buildId)
    {
        this.networkService_.SendMessage(new RequestLoadHomePage(string.Empty, string.Empty, loginType, 1, this.platformConfig_.Platform, buildId));
    }

    /// <summary>
    /// Uses the same connect-then-send sequence as Login, but the one-shot handler sends a Facebook
    /// login message carrying the id and the token.
    /// </summary>
    public override void LoginViaFacebook(string facebookId, string facebookToken, LoginType type, int buildId)
    {
        // Placeholder numbers follow the array order: {0} id, {1} platform, {2} build, {3} type.
        // That is why {3} appears second in the text.
        this.Logger.LogFormat("Logging in via Facebook. Id: {0}, type: {3}, platform: {1}, build: {2}", new object[]
        {
            facebookId,
            this.platformConfig_.Platform,
            buildId,
            type
        });

        Action handler = null;
        handler = delegate
        {
            this.Logger.Log("LoginViaFacebook Connected!");
            this.networkService_.SendMessage(new LoginFacebookMessage(facebookId, facebookToken, type, this.platformConfig_.Platform, buildId));
            this.networkService_.OnConnected -= handler;
        };
        this.networkService_.OnConnected -= this.pendingConnectHandler_;
        this.pendingConnectHandler_ = handler;
        this.networkService_.OnConnected += handler;
        this.networkService_.Connect();
    }

    /// <summary>
    /// Any connection failure, including one during web registration, is reported through the
    /// login-failed event with the network service's reason text.
    /// </summary>
    protected void OnConnectionFailed(string reason)
    {
        this.RaiseOnLoginFailed(reason);
    }

    /// <summary>
    /// Only clears the logged-in state; cached inventory, flags and settings are kept. Until the
    /// next home page load, SaveSettings writes changes locally only.
    /// </summary>
    protected void OnDisconnected(DisconnectReason reason, string description)
    {
        this.isLoggedIn_ = false;
    }

    /// <summary>
    /// Returns the live object rather than a copy, so callers edit the very selections that
    /// SaveSelections later sends.
    /// </summary>
    public override UserSelections Selections
    {
        get
        {
            return this.userSelections_;
        }
    }

    /// <summary>
    /// Server snapshot from the last SelectionSettings message; it can be compared with Selections
    /// to spot unsaved customization edits.
    /// </summary>
    public override UserSelections RemoteSelections
    {
        get
        {
            return this.remoteSelections_;
        }
    }

    public override PlatformConfig Config
    {
        get
        {
            return this.platformConfig_;
        }
    }

    public override UserSettings Settings
    {
        get
        {
            return this.settings_;
        }
    }

    public override UserStatistics Statistics
    {
        get
        {
            return this.statistics_;
        }
    }

    public override UserInformation UserInfo
    {
        get
        {
            return this.userInfo_;
        }
    }

    public override UserAccountFlags AccountFlags
    {
        get
        {
            return this.accountFlags_;
        }
    }

    public override UserServerFlags ServerFlags
    {
        get
        {
            return this.serverFlags_;
        }
    }

    public override Dictionary<int, RankedInformation> RankedInfoMap
    {
        get
        {
            return this.rankedInfoMap_;
        }
    }

    /// <summary>
    /// Returns the current list instance. OnEarnedAchievements swaps in a new list, so a reference
    /// held across that message no longer reflects the service's list.
    /// </summary>
    public override List<int> EarnedAchievements
    {
        get
        {
            return this.earnedAchievements_;
        }
    }

    public override UserInventory Inventory
    {
        get
        {
            return this.inventory_;
        }
    }

    public override List<int> ActiveGameModes
    {
        get
        {
            return this.activeGameModes_;
        }
    }

    public override bool IsLoggedIn
    {
        get
        {
            return this.isLoggedIn_;
        }
    }

    public override bool IsAccountFlagsReceived
    {
        get
        {
            return this.isAccountFlagsReceived_;
        }
    }

    public override string RequestedNewAccountName
    {
        get
        {
            return this.requestedNewAccountName_;
        }
        set
        {
            this.requestedNewAccountName_ = value;
        }
    }

    public override bool IsNameChangeRequired
    {
        get
        {
            return this.isNameChangeRequired_;
        }
        set
        {
            this.isNameChangeRequired_ = value;
        }
    }

    /// <summary>
    /// Seconds until the daily bonus is available. The value goes negative once that moment has
    /// passed, since the getter does not clamp it.
    /// </summary>
    public override int DailyBonusWinTimeRemaining
    {
        get
        {
            // A DateTime that was never assigned is at year 1, so this catches the case where no
            // LastBonusWinTime has arrived and substitutes a point 23 seconds ahead. The first
            // read can therefore change stored state.
            if (this.dailyBonusWinAvailableDateTime_.Year < 2000)
            {
                this.dailyBonusWinAvailableDateTime_ = DateTime.Now.AddSeconds(23.0);
            }
            // Convert.ToInt32 rounds the fractional seconds to the nearest whole number, so 41.6
            // seconds left reads as 42.
            return Convert.ToInt32((this.dailyBonusWinAvailableDateTime_ - DateTime.Now).TotalSeconds);
        }
        // The assigned value is treated as seconds elapsed since the last bonus win, and the
        // stored moment becomes that win time plus SECONDS_IN_23_HOURS. Assigning 3600 places
        // availability at now, minus an hour, plus that constant. Reading right afterwards returns
        // the constant minus 3600, not the value assigned.
        set
        {
            int value_ = value;
            DateTime dateTime = DateTime.Now.AddSeconds((double) (-1 * value_));
            this.dailyBonusWinAvailableDateTime_ = dateTime.AddSeconds((double) TimeUtils.SECONDS_IN_23_HOURS);
        }
    }

    /// <summary>
    /// Replaces the whole flags object with the one in the message. Any flag set locally by a
    /// redeem is overwritten by the server's values here.
    /// </summary>
    protected void OnAccountFlags(BaseMessage msg)
    {
        AccountFlagsMessage accountFlagsMessage = (AccountFlagsMessage) msg;
        this.accountFlags_ = accountFlagsMessage.flags;
        this.isAccountFlagsReceived_ = true;
        this.RaiseOnAccountFlagsChanged(this.accountFlags_);
    }

    /// <summary>
    /// Relays a single flag change from serverFlags_ to this service's listeners.
    /// </summary>
    private void HandleOnServerFlagsChanged(int key, bool value)
    {
        this.RaiseOnServerFlagChanged(key, value);
    }

    protected void OnServerFlags(BaseMessage msg)
    {
        ServerFlagsMessage serverFlagsMessage = (ServerFlagsMessage) msg;
        // Subscribes only for the span of SetFlags, so per-flag change events are forwarded during
        // this update but not for writes made elsewhere. It also keeps repeated messages from
        // stacking subscriptions.
        this.serverFlags_.OnServerFlagChanged += this.HandleOnServerFlagsChanged;
        this.serverFlags_.SetFlags(serverFlagsMessage.flags);
        this.serverFlags_.OnServerFlagChanged -= this.HandleOnServerFlagsChanged;
    }

    /// <summary>
    /// Stores ranked data per game mode. When the mode already has an entry, that entry's
    /// SeasonHighRating and SeasonRating are copied into the new object's Previous fields before
    /// replacement. An old SeasonRating of 1400 appears as PreviousSeasonRating 1400 on the new
    /// entry.
    /// </summary>
    protected void OnRankedInformation(BaseMessage msg)
    {
        RankedInfoUpdateMessage rankedInfoUpdateMessage = (RankedInfoUpdateMessage) msg;
        RankedInformation rankedInfo = rankedInfoUpdateMessage.rankedInfo;
        if (this.rankedInfoMap_.ContainsKey(rankedInfoUpdateMessage.rankedInfo.GameMode))
        {
            RankedInformation rankedInformation = this.rankedInfoMap_[rankedInfoUpdateMessage.rankedInfo.GameMode];
            if (rankedInformation != null)
            {
                rankedInfo.PreviousSeasonHigh = rankedInformation.SeasonHighRating;
                rankedInfo.PreviousSeasonRating = rankedInformation.SeasonRating;
            }
        }
        // The indexer adds or overwrites. The first message for a mode simply inserts it, with no
        // previous values copied.
        this.rankedInfoMap_[rankedInfo.GameMode] = rankedInfo;
        this.RaiseOnRankedInformationChanged(rankedInfo);
    }

    protected void OnLastBonusWinTime(BaseMessage msg)
    {
        LastBonusWinTimeMessage lastBonusWinTimeMessage = (LastBonusWinTimeMessage) msg;
        // The message value goes through the property setter. The event then receives the getter's
        // result, which is seconds remaining rather than the raw value received.
        this.DailyBonusWinTimeRemaining = lastBonusWinTimeMessage.LastBonusWinTime;
        this.RaiseOnLastBonusWinTimeChanged(this.DailyBonusWinTimeRemaining);
    }

    /// <summary>
    /// Rebuilds the list in place rather than replacing it, so references obtained from
    /// ActiveGameModes stay current; an empty message leaves the list empty.
    /// </summary>
    protected void OnActiveGamesModes(BaseMessage msg)
    {
        ActiveGameModesMessage activeGameModesMessage = (ActiveGameModesMessage) msg;
        this.activeGameModes_.Clear();
        foreach (int current in activeGameModesMessage.activeModes)
        {
            this.activeGameModes_.Add(current);
        }
        this.RaiseOnActiveGameModesChanged();
    }

    /// <summary>
    /// Rebuilds the inventory for a type that is owned at most once per id: it clears the type,
    /// then adds each listed id with a count of one. Every purchased-item handler uses it except
    /// those for scrolls and taunts.
    /// </summary>
    protected void SetSinglePurchaseItems(UserItemType type, IList<int> items)
    {
        this.inventory_[type].Clear();
        foreach (int itemId in items)
        {
            this.inventory_[type].Add(itemId, 1);
        }
    }

    protected void OnPurchasedCharacters(BaseMessage msg)
    {
        this.SetSinglePurchaseItems(UserItemType.Character, ((PurchasedCharactersMessage)msg).characters);
    }

    protected void OnPurchasedBackgrounds(BaseMessage msg)
    {
        this.SetSinglePurchaseItems(UserItemType.Background, ((PurchasedBackgroundsMessage)msg).backgrounds);
    }

    protected void OnPurchasedPets(BaseMessage msg)
    {
        this.SetSinglePurchaseItems(UserItemType.Pet, ((PurchasedPetsMessage)msg).pets);
    }

    protected void OnPurchasedPacks(BaseMessage msg)
    {
        this.SetSinglePurchaseItems(UserItemType.Pack, ((PurchasedPacksMessage)msg).packs);
    }

    protected void OnPurchasedHouses(BaseMessage msg)
    {
        this.SetSinglePurchaseItems(UserItemType.House, ((PurchasedHousesMessage)msg).houses);
    }

    /// <summary>
    /// Scrolls are counted items, so the collection in the message is assigned as that type's
    /// inventory instead of being rebuilt with counts of one.
    /// </summary>
    protected void OnPurchasedScrolls(BaseMessage msg)
    {
        this.inventory_[UserItemType.Scroll] = ((PurchasedScrollsMessage)msg).scrolls;
    }

    protected void OnPurchasedDeathAnimations(BaseMessage msg)
    {
        this.SetSinglePurchaseItems(UserItemType.DeathAnimation, ((PurchasedDeathAnimationsMessage)msg).deathAnimations);
    }

    protected void OnPurchasedLobbyIcons(BaseMessage msg)
    {
        this.SetSinglePurchaseItems(UserItemType.LobbyIcon, ((PurchasedLobbyIconsMessage)msg).lobbyIcons);
    }

    /// <summary>
    /// Taunts are stored the same way as scrolls: the received collection is assigned whole,
    /// quantities included.
    /// </summary>
    protected void OnPurchasedTaunts(BaseMessage msg)
    {
        this.inventory_[UserItemType.Taunt] = ((PurchasedTauntsMessage)msg).taunts;
    }

    protected void OnPurchasedAccountItems(BaseMessage msg)
    {
        this.SetSinglePurchaseItems(UserItemType.AccountItem, ((PurchasedAccountItemsMessage)msg).items);
    }

    /// <summary>
    /// Forwards the status code and suspension time unchanged; this handler keeps no state.
    /// </summary>
    protected void OnConnectionStatus(BaseMessage msg)
    {
        ConnectionStatusMessage statusMessage = (ConnectionStatusMessage) msg;
        int status = statusMessage.Status;
        int suspensionTime = statusMessage.SuspensionTime;
        this.RaiseOnConnectionStatus(status, suspensionTime);
    }

    protected void OnRegistrationResult(BaseMessage msg)
    {
        RegistrationResultMessage resultMessage = (RegistrationResultMessage) msg;
        this.RaiseOnRegistrationStatus(resultMessage.Status);
    }

    /// <summary>
    /// Receiving the home page is what marks the session as logged in. SaveSettings runs right
    /// after, so settings changed before login, still held in changedSettings_, now go to the
    /// server.
    /// </summary>
    protected void OnLoadHomePage(BaseMessage msg)
    {
        this.isLoggedIn_ = true;
        this.SaveSettings();
        this.RaiseOnLoginCompleted();
    }

    /// <summary>
    /// Replaces the statistics object. Later local increments from after-game results and referrals
    /// act on whichever object arrived last.
    /// </summary>
    protected void OnUserStatistics(BaseMessage msg)
    {
        this.statistics_ = ((UserStatisticsMessage) msg).Statistics;
    }

    /// <summary>
    /// The server's settings replace the local object wholesale. UpdateSettingsFromLocal then lets
    /// values saved on this device win where they differ, provided the session is already marked as
    /// logged in.
    /// </summary>
    protected void OnSettingsInformation(BaseMessage msg)
    {
        this.settings_ = ((SettingsInformationMessage) msg).Settings;
        this.UpdateSettingsFromLocal();
        this.RaiseOnUserSettingsInformationReceived();
    }

    /// <summary>
    /// Takes a separate Clone for each field instead of sharing the message's object between the
    /// editable copy and the server snapshot.
    /// </summary>
    protected void OnSelectionSettings(BaseMessage msg)
    {
        UserSelections selections = ((SelectionSettingsMessage) msg).Selections;
        this.remoteSelections_ = selections.Clone();
        this.userSelections_ = selections.Clone();
    }

    /// <summary>
    /// Copies fields into the existing UserInformation instead of replacing it, so listeners
    /// holding that object keep seeing current values. ExtraValue is stored as Grist.
    /// </summary>
    protected void OnUserInformation(BaseMessage msg)
    {
        UserInformationMessage userInformationMessage = (UserInformationMessage) msg;
        this.userInfo_.Username = userInformationMessage.Username;
        this.userInfo_.Grist = userInformationMessage.ExtraValue;
        this.userInfo_.CurrencyTotal[CurrencyType.TownPoints] = userInformationMessage.TownPoints;
        this.userInfo_.CurrencyTotal[CurrencyType.MeritPoints] = userInformationMessage.MeritPoints;
        this.RaiseOnUserInformationChanged(this.userInfo_);
    }

    /// <summary>
    /// Sets the multipliers for both currencies without raising any event.
    /// </summary>
    protected void OnCurrencyMultiplier(BaseMessage msg)
    {
        CurrencyMultiplierMessage currencyMultiplierMessage = (CurrencyMultiplierMessage) msg;
        this.userInfo_.CurrencyMultiplier[CurrencyType.TownPoints] = currencyMultiplierMessage.TownPoints;
        this.userInfo_.CurrencyMultiplier[CurrencyType.MeritPoints] = currencyMultiplierMessage.MeritPoints;
    }

    /// <summary>
    /// Only results whose code is Eligible update the inventory; any other code is dropped here
    /// with no event raised.
    /// </summary>
    protected void OnProductPurchaseResult(BaseMessage msg)
    {
        ProductPurchaseResultMessage productPurchaseResultMessage = (ProductPurchaseResultMessage) msg;
        ProductPurchaseResult result = productPurchaseResultMessage.Result;
        var resultCode = result.Code;
        if (resultCode != ProductPurchaseResult.ResultCode.Eligible)
        {
            return;
        }
        this.UpdateInventory(result);
    }

    /// <summary>
    /// Applies a purchase to the local inventory. Single-ownership types are added once when
    /// missing. Scrolls and taunts are counted: each adds the item's Quantity times the purchase
    /// Quantity, so an item with Quantity 5 in a purchase of 3 adds 15. Types in neither list are
    /// skipped, and the event fires once after all items.
    /// </summary>
    private void UpdateInventory(ProductPurchaseResult result)
    {
        IList<ProductItem> source = result.Items;
        int quantity = result.Quantity;
        foreach (ProductItem current in source)
        {
            switch ((UserItemType) current.Type)
            {
                case UserItemType.Character:
                case UserItemType.House:
                case UserItemType.Background:
                case UserItemType.Pet:
                case UserItemType.Pack:
                case UserItemType.LobbyIcon:
                case UserItemType.DeathAnimation:
                case UserItemType.AccountItem:
                    AddUserItemIfNotOwned((UserItemType) current.Type, current.Id);
                    break;

                case UserItemType.Scroll:
                case UserItemType.Taunt:
                    this.inventory_.AddItem((UserItemType) current.Type, current.Id, current.Quantity * quantity);
                    break;

                default:
                    break;
            }
        }
        this.RaiseOnInventoryUpdatedWithPurchaseResult(result);
    }

    /// <summary>
    /// Applies a successful redeem to local state and raises events. The item type picks the grant:
    /// plain types add one owned item, while bundle types add fixed sets of items, achievements and
    /// currency. Repeating a grant adds no duplicate items, but each currency grant is added again.
    /// Failed and AlreadyUsed results raise the failure event; any other result raises nothing.
    /// </summary>
    protected void OnRedeemMessage(BaseMessage msg)
    {
        bool inventoryChanged = false;
        bool redeemSucceeded = false;
        RedeemMessage redeemMessage = (RedeemMessage) msg;
        if (redeemMessage.Result == RedeemResult.Success)
        {
            int itemType = redeemMessage.ItemType;
            int itemId = redeemMessage.ItemId;
            try
            {
                // An exception anywhere in here, such as too few AdditionalValues or a value
                // Convert cannot turn into an int, is logged and stops further granting. The
                // success event is then skipped because it is raised inside this try.
                switch (itemType)
                {
                    // These numbers are cast straight to UserItemType, so they depend on the enum
                    // values matching the numbers the redeem message carries.
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 8:
                    case 9:
                        this.AddUserItemIfNotOwned((UserItemType) itemType, itemId);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    // AdditionalValues holds, in order, the character, house, background and pet
                    // ids. All four are converted before any is granted, so a bad value throws
                    // before the inventory changes. When AdditionalValues is null, only the pack
                    // itself is added.
                    case 5:
                        if (redeemMessage.AdditionalValues != null)
                        {
                            int characterId = Convert.ToInt32(redeemMessage.AdditionalValues[0]);
                            int houseId = Convert.ToInt32(redeemMessage.AdditionalValues[1]);
                            int backgroundId = Convert.ToInt32(redeemMessage.AdditionalValues[2]);
                            int petId = Convert.ToInt32(redeemMessage.AdditionalValues[3]);
                            this.AddUserItemIfNotOwned(UserItemType.Character, characterId);
                            this.AddUserItemIfNotOwned(UserItemType.House, houseId);
                            this.AddUserItemIfNotOwned(UserItemType.Background, backgroundId);
                            this.AddUserItemIfNotOwned(UserItemType.Pet, petId);
                        }
                        this.AddUserItemIfNotOwned(UserItemType.Pack, itemId);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    // Here itemId is an amount, not an id: it is added to the TownPoints total, so
                    // 500 on a balance of 1000 gives 1500. This case and the achievement case
                    // raise no inventory event.
                    case 6:
                        this.UpdateCurrency(CurrencyType.TownPoints, itemId);
                        redeemSucceeded = true;
                        break;
                    // itemId is the achievement number; it is appended only if not already earned.
                    case 7:
                        this.AddAchievementIfNotOwned(itemId);
                        redeemSucceeded = true;
                        break;
                    // Cases 10 to 15 form a run in which each case grants everything the previous
                    // one does plus more, and cases 19 to 22 form a second such run. Owned items
                    // are skipped, but the TownPoints amount is added in full every time.
                    case 10:
                        this.AddAchievementIfNotOwned(214);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 2);
                        this.AddUserItemIfNotOwned(UserItemType.Pack, 1);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 24);
                        this.AddUserItemIfNotOwned(UserItemType.House, 18);
                        this.AddUserItemIfNotOwned(UserItemType.Background, 9);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 16);
                        this.UpdateCurrency(CurrencyType.TownPoints, 2760);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    case 11:
                        this.AddAchievementIfNotOwned(214);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 2);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 3);
                        this.AddUserItemIfNotOwned(UserItemType.Pack, 1);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 24);
                        this.AddUserItemIfNotOwned(UserItemType.House, 18);
                        this.AddUserItemIfNotOwned(UserItemType.Background, 9);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 16);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 23);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 10);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 11);
                        this.UpdateCurrency(CurrencyType.TownPoints, 10000);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    case 12:
                        this.AddAchievementIfNotOwned(214);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 2);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 3);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 4);
                        this.AddUserItemIfNotOwned(UserItemType.Pack, 1);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 24);
                        this.AddUserItemIfNotOwned(UserItemType.House, 18);
                        this.AddUserItemIfNotOwned(UserItemType.Background, 9);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 16);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 23);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 10);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 11);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 12);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 13);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 14);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 15);
                        this.AddUserItemIfNotOwned(UserItemType.DeathAnimation, 4);
                        this.UpdateCurrency(CurrencyType.TownPoints, 14400);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    case 13:
                        this.AddAchievementIfNotOwned(214);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 2);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 3);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 4);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 5);
                        this.AddUserItemIfNotOwned(UserItemType.Pack, 1);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 24);
                        this.AddUserItemIfNotOwned(UserItemType.House, 18);
                        this.AddUserItemIfNotOwned(UserItemType.Background, 9);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 16);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 23);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 10);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 11);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 12);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 13);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 14);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 15);
                        this.AddUserItemIfNotOwned(UserItemType.DeathAnimation, 4);
                        this.UpdateCurrency(CurrencyType.TownPoints, 99999);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    case 14:
                        this.AddAchievementIfNotOwned(214);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 2);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 3);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 4);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 5);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 6);
                        this.AddUserItemIfNotOwned(UserItemType.Pack, 1);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 24);
                        this.AddUserItemIfNotOwned(UserItemType.House, 18);
                        this.AddUserItemIfNotOwned(UserItemType.Background, 9);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 16);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 23);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 10);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 11);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 12);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 13);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 14);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 15);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 0);
                        this.AddUserItemIfNotOwned(UserItemType.DeathAnimation, 4);
                        this.UpdateCurrency(CurrencyType.TownPoints, 799999);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    // Grants everything case 14 does plus one more lobby icon.
                    case 15:
                        this.AddAchievementIfNotOwned(214);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 2);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 3);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 4);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 5);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 6);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 7);
                        this.AddUserItemIfNotOwned(UserItemType.Pack, 1);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 24);
                        this.AddUserItemIfNotOwned(UserItemType.House, 18);
                        this.AddUserItemIfNotOwned(UserItemType.Background, 9);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 16);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 23);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 10);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 11);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 12);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 13);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 14);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 15);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 0);
                        this.AddUserItemIfNotOwned(UserItemType.DeathAnimation, 4);
                        this.UpdateCurrency(CurrencyType.TownPoints, 799999);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    // Adds one more of the given scroll id. Scrolls are counted rather than
                    // ownership-checked, so repeat redeems stack.
                    case 16:
                        this.inventory_.AddItem(UserItemType.Scroll, itemId, 1);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    case 17:
                        this.AddUserItemIfNotOwned(UserItemType.Character, 33);
                        // Adds 30 of every scroll id from 0 to 60, which is 61 ids in all; repeat
                        // redeems keep stacking the counts.
                        for (int i = 0; i < 61; i++)
                        {
                            this.inventory_.AddItem(UserItemType.Scroll, i, 30);
                        }
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    case 18:
                        this.AddUserItemIfNotOwned(UserItemType.Character, 37);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 38);
                        this.inventory_.AddItem(UserItemType.Scroll, 62, 30);
                        this.inventory_.AddItem(UserItemType.Scroll, 63, 30);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    case 19:
                        this.AddAchievementIfNotOwned(214);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 2);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 3);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 10);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 11);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 44);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 35);
                        this.AddUserItemIfNotOwned(UserItemType.House, 33);
                        this.UpdateCurrency(CurrencyType.TownPoints, 5600);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    case 20:
                        this.AddAchievementIfNotOwned(214);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 2);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 3);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 4);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 10);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 11);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 43);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 44);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 45);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 34);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 35);
                        this.AddUserItemIfNotOwned(UserItemType.House, 33);
                        this.UpdateCurrency(CurrencyType.TownPoints, 10000);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    case 21:
                        this.AddAchievementIfNotOwned(214);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 2);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 3);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 4);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 5);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 6);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 10);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 11);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 43);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 44);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 45);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 34);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 35);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 0);
                        this.AddUserItemIfNotOwned(UserItemType.House, 33);
                        this.UpdateCurrency(CurrencyType.TownPoints, 799999);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    case 22:
                        this.AddAchievementIfNotOwned(214);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 2);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 3);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 4);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 5);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 6);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 7);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 10);
                        this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 11);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 43);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 44);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 45);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 34);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 35);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 0);
                        this.AddUserItemIfNotOwned(UserItemType.House, 33);
                        this.UpdateCurrency(CurrencyType.TownPoints, 799999);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    // itemId selects an account item. Id 0 is granted without touching flags. Ids
                    // 1, 2, 3 and 5 also set their account flag through UpdateUserAccountFlag. Any
                    // other id only logs a warning and reports no success. This case raises the
                    // success event but not the inventory event, since inventoryChanged stays
                    // false.
                    case 23:
                    {
                        bool isKnownAccountItem = false;
                        switch (itemId)
                        {
                            case 0:
                                isKnownAccountItem = true;
                                break;
                            case 1:
                            case 2:
                            case 3:
                            case 5:
                                isKnownAccountItem = true;
                                this.UpdateUserAccountFlag(itemId, true);
                                break;
                            default:
                                Debug.LogWarningFormat("Unrecognized account item: {0}", new object[]
                                {
                                    itemId
                                });
                                break;
                        }
                        if (isKnownAccountItem)
                        {
                            this.AddUserItemIfNotOwned(UserItemType.AccountItem, itemId);
                            Debug.LogFormat("Granted account item {0}", new object[]
                            {
                                itemId
                            });
                            redeemSucceeded = true;
                        }
                        break;
                    }
                    case 25:
                        this.AddUserItemIfNotOwned(UserItemType.Character, 73);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 51);
                        this.UpdateCurrency(CurrencyType.TownPoints, 7000);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                    // Types 26 and 27 share one grant.
                    case 26:
                    case 27:
                        this.AddUserItemIfNotOwned(UserItemType.Character, 73);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 51);
                        this.AddUserItemIfNotOwned(UserItemType.Character, 74);
                        this.AddUserItemIfNotOwned(UserItemType.Pet, 0);
                        this.UpdateCurrency(CurrencyType.TownPoints, 799999);
                        inventoryChanged = true;
                        redeemSucceeded = true;
                        break;
                }
                // Reached only when the switch finishes without throwing. Item types with no case
                // leave redeemSucceeded false, so they raise neither the success event nor the
                // failure event.
                if (redeemSucceeded)
                {
                    this.RaiseOnRedeemSucceeded(itemType, itemId, redeemMessage.AdditionalValues);
                }
            }
            catch (Exception ex)
            {
                // Logs only the exception message. Grants applied before the throw stay in place.
                Debug.LogErrorFormat("Exception processing redeem: ItemType: ({0}) ItemId: ({1}). Inner Exception: {2}", new object[]
                {
                    itemType,
                    itemId,
                    ex.Message
                });
            }
        }
        else if (redeemMessage.Result == RedeemResult.Failed || redeemMessage.Result == RedeemResult.AlreadyUsed)
        {
            this.RaiseOnRedeemFailed(redeemMessage.Result);
        }
        // Runs after the success event, so listeners hear about the redeem before the inventory
        // refresh.
        if (inventoryChanged)
        {
            this.RaiseOnInventoryUpdated();
        }
    }

    /// <summary>
    /// Only the invalid-Facebook-id status is acted on, reported as a failed Facebook login; every
    /// other status is ignored here.
    /// </summary>
    protected void OnLoginResult(BaseMessage msg)
    {
        LoginResultMessage loginResultMessage = (LoginResultMessage) msg;
        if (loginResultMessage.Status == LoginStatus.InvalidFacebookId)
        {
            this.RaiseOnFacebookLogin(false);
        }
    }

    /// <summary>
    /// Maps account item ids 1, 2, 3 and 5 to their ownership flags. The next AccountFlags message
    /// replaces the whole flags object, overriding what is set here. Id 4 has no flag of its own;
    /// IsMaxOwned derives it from two other flags.
    /// </summary>
    private void UpdateUserAccountFlag(int itemId, bool status)
    {
        switch (itemId)
        {
            case 1:
                this.accountFlags_.OwnsWebPremium = status;
                break;
            case 2:
                this.accountFlags_.OwnsCoven = status;
                break;
            case 3:
                this.accountFlags_.OwnsSteam = status;
                break;
            case 5:
                this.accountFlags_.OwnsMobilePremium = status;
                break;
            default:
                Debug.LogWarningFormat("Unrecognized account item: {0}", new object[]
                {
                    itemId
                });
                break;
        }
    }

    /// <summary>
    /// Adds to the cached total and raises the event with the new total, so adding 2760 to 100
    /// reports 2860.
    /// </summary>
    private void UpdateCurrency(CurrencyType currencyType, int amountToAdd)
    {
        int current = this.UserInfo.CurrencyTotal[currencyType];
        int total = current + amountToAdd;
        this.UserInfo.CurrencyTotal[currencyType] = total;
        this.RaiseOnCurrencyUpdated(currencyType, total);
    }

    /// <summary>
    /// Keeps single ownership: an item is added with a count of one only when absent, so repeated
    /// grants leave the inventory unchanged.
    /// </summary>
    private void AddUserItemIfNotOwned(UserItemType itemType, int itemId)
    {
        if (!this.inventory_.OwnsItem(itemType, itemId))
        {
            this.inventory_.AddItem(itemType, itemId, 1);
        }
    }

    /// <summary>
    /// Keeps achievements granted locally free of duplicates; the list from OnEarnedAchievements is
    /// taken exactly as sent.
    /// </summary>
    private void AddAchievementIfNotOwned(int achievementId)
    {
        if (!this.earnedAchievements_.Contains(achievementId))
        {
            this.earnedAchievements_.Add(achievementId);
        }
    }

    /// <summary>
    /// The server sends the absolute merit total, so it overwrites the cached value instead of
    /// adding to it.
    /// </summary>
    protected void HandleServerUpdateMeritPoints(BaseMessage msg)
    {
        UpdateMeritPointsMessage updateMeritPointsMessage = (UpdateMeritPointsMessage)msg;
        this.UserInfo.CurrencyTotal[CurrencyType.MeritPoints] = updateMeritPointsMessage.MeritPoints;
        this.RaiseOnCurrencyUpdated(CurrencyType.MeritPoints, updateMeritPointsMessage.MeritPoints);
    }

    /// <summary>
    /// Overwrites with the server's absolute town point total, unlike UpdateCurrency, which adds to
    /// it.
    /// </summary>
    protected void HandleServerUpdateTownPoints(BaseMessage msg)
    {
        UpdateTownPointsMessage updateTownPointsMessage = (UpdateTownPointsMessage)msg;
        this.UserInfo.CurrencyTotal[CurrencyType.TownPoints] = updateTownPointsMessage.TownPoints;
        this.RaiseOnCurrencyUpdated(CurrencyType.TownPoints, updateTownPointsMessage.TownPoints);
    }

    /// <summary>
    /// Swaps in the message's list instance and raises no event.
    /// </summary>
    protected void OnEarnedAchievements(BaseMessage msg)
    {
        this.earnedAchievements_ = ((EarnedAchievementsMessage)msg).achievements;
    }

    /// <summary>
    /// Award types below 5 count as a referral: any positive town points are added and
    /// FriendsReferred goes up by one. Types 2, 3 and 4 also grant one fixed item each. The popup
    /// event fires for every award type, including 5 and above, with the raw town point value.
    /// </summary>
    protected void OnReferAFriendUpdate(BaseMessage msg)
    {
        ReferAFriendUpdateMessage referAFriendUpdateMessage = (ReferAFriendUpdateMessage)msg;
        if (referAFriendUpdateMessage.awardType < 5)
        {
            if (referAFriendUpdateMessage.townpointsAwarded > 0)
            {
                this.UpdateCurrency(CurrencyType.TownPoints, referAFriendUpdateMessage.townpointsAwarded);
            }
            this.statistics_.FriendsReferred++;
        }
        switch (referAFriendUpdateMessage.awardType)
        {
            case 2:
                this.AddUserItemIfNotOwned(UserItemType.LobbyIcon, 9);
                this.RaiseOnInventoryUpdated();
                break;
            case 3:
                this.AddUserItemIfNotOwned(UserItemType.Pet, 23);
                this.RaiseOnInventoryUpdated();
                break;
            case 4:
                this.AddUserItemIfNotOwned(UserItemType.Character, 34);
                this.RaiseOnInventoryUpdated();
                break;
        }
        this.RaiseOnReferAFriendPopup(referAFriendUpdateMessage.awardType, referAFriendUpdateMessage.townpointsAwarded);
    }

    /// <summary>
    /// Only a true flag is acted on; a message carrying false does not clear isNameChangeRequired_.
    /// </summary>
    protected void HandleServerNameChangeRequired(BaseMessage msg)
    {
        NameChangeRequiredMessage nameChangeRequiredMessage = (NameChangeRequiredMessage)msg;
        if (nameChangeRequiredMessage.NameChangeRequired)
        {
            this.isNameChangeRequired_ = true;
            this.RaiseOnNameChangeRequired();
        }
    }

    /// <summary>
    /// Forwards whether the name is free; the name that was checked is not recorded.
    /// </summary>
    private void HandleServerCheckUsernameResult(BaseMessage msg)
    {
        CheckUsernameResultMessage checkUsernameResultMessage = (CheckUsernameResultMessage)msg;
        this.RaiseOnCheckUsernameResult(checkUsernameResultMessage.IsAvailable);
    }

    /// <summary>
    /// On Success the username becomes requestedNewAccountName_. ChangeUserName does not set that
    /// field, so callers set RequestedNewAccountName first. The result event fires for every
    /// outcome, after the info event when the change succeeded.
    /// </summary>
    private void HandleServerNameChangeResult(BaseMessage msg)
    {
        NameChangeResultMessage nameChangeResultMessage = (NameChangeResultMessage)msg;
        if (nameChangeResultMessage.Result == NameChangeResultCode.Success)
        {
            this.userInfo_.Username = this.requestedNewAccountName_;
            this.RaiseOnUserInformationChanged(this.userInfo_);
        }
        this.RaiseOnNameChangeResult(nameChangeResultMessage.Result);
    }

    /// <summary>
    /// Tutorial status messages are received and discarded.
    /// </summary>
    protected void OnTutorialStatus(BaseMessage msg)
    {
    }

    /// <summary>
    /// Each message removes exactly one scroll of the given id.
    /// </summary>
    protected void OnScrollConsumed(BaseMessage msg)
    {
        ScrollConsumedMessage scrollConsumedMessage = (ScrollConsumedMessage)msg;
        this.inventory_.RemoveItem(UserItemType.Scroll, scrollConsumedMessage.ScrollId, 1);
        this.RaiseOnInventoryUpdated();
    }

    protected void OnTauntConsumed(BaseMessage msg)
    {
        TauntConsumedMessage tauntConsumedMessage = (TauntConsumedMessage)msg;
        this.inventory_.RemoveItem(UserItemType.Taunt, tauntConsumedMessage.TauntId, 1);
        this.RaiseOnInventoryUpdated();
    }

    /// <summary>
    /// Removes at most QuantityConsumed items, one at a time, and stops once the owned count
    /// reaches QuantityRemaining, so the local count never drops below the server's figure. Owning
    /// 5, with 2 consumed and 3 remaining, removes two; owning 4 in the same case removes one.
    /// </summary>
    private void OnAccountItemConsumed(BaseMessage msg)
    {
        AccountItemConsumedMessage accountItemConsumedMessage = (AccountItemConsumedMessage)msg;
        for (int i = 0; i < accountItemConsumedMessage.QuantityConsumed; i++)
        {
            if (this.inventory_.GetOwnedCountOfItem(UserItemType.AccountItem, accountItemConsumedMessage.AccountItemId) > accountItemConsumedMessage.QuantityRemaining)
            {
                this.inventory_.RemoveItem(UserItemType.AccountItem, accountItemConsumedMessage.AccountItemId, 1);
            }
        }
        this.RaiseOnInventoryUpdated();
    }

    /// <summary>
    /// Updates local game statistics from an after-game summary. The game mode is looked up in
    /// ActiveGameRules, so SetGameRules must have run first. The player's own final role, found by
    /// the current username in the party list, decides whether the result becomes a draw. Ranked
    /// games change no statistics here.
    /// </summary>
    protected void OnServerAfterGameScreenData(BaseMessage msg)
    {
        AfterGameScreenDataMessage afterGameScreenDataMessage = (AfterGameScreenDataMessage)msg;

        var endGameData = new EndGameData
        {
            GameModeId = afterGameScreenDataMessage.GameMode,
            ELOChange = afterGameScreenDataMessage.ELOChange,
            EndGameTimeSeconds = afterGameScreenDataMessage.EndGameTimeSeconds,
            GameResult = afterGameScreenDataMessage.GameResult,
            MeritPointsAwarded = afterGameScreenDataMessage.MeritPointsAwarded,
            WinningGroup = afterGameScreenDataMessage.WinningGroup,
            PartyMemberList = afterGameScreenDataMessage.PlayerList
        };
        GameMode gameMode = this.ActiveGameRules.GameModes[endGameData.GameModeId];
        bool isRanked = gameMode.LobbyType == LobbyType.Ranked;
        // IsDraw can turn the server's Win or Loss into a Draw before the counters are chosen.
        if (this.ActiveGameRules.IsDraw(endGameData.WinningGroup, endGameData.GetPlayerInfo(this.userInfo_.Username).FinalRoleId))
        {
            endGameData.GameResult = EndGameResult.Draw;
        }
        // In non-ranked games GamesPlayed goes up, then one of the won, lost or drawn counters; an
        // unexpected result only logs a warning.
        if (!isRanked)
        {
            this.IncrementStatistic(UserStatisticType.GamesPlayed);
            switch (endGameData.GameResult)
            {
                case EndGameResult.Win:
                    this.IncrementStatistic(UserStatisticType.GamesWon);
                    break;
                case EndGameResult.Loss:
                    this.IncrementStatistic(UserStatisticType.GamesLost);
                    break;
                case EndGameResult.Draw:
                    this.IncrementStatistic(UserStatisticType.GamesDrawn);
                    break;
                default:
                    Debug.LogWarningFormat("Unexpected GameResult: {0}", new object[]
                    {
                        endGameData.GameResult
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// Same as SetUILanguage except that it does not raise the general settings-changed event; both
    /// mark UILanguage for the next save.
    /// </summary>
    public override void SetLanguage(int id)
    {
        if (this.settings_.UILanguage != id)
        {
            this.changedSettings_.Add(UserSettings.Type.UILanguage);
            this.settings_.UILanguage = id;
            this.RaiseOnUILanguageSettingChanged(id);
        }
    }

    /// <summary>
    /// Volumes are compared at whole percent, truncated. 0.504 and 0.509 both give 50, so that
    /// change is ignored with nothing marked or raised, while a move from 0.5 to 0.75 counts.
    /// </summary>
    public override void SetMusicVolume(float volume)
    {
        if ((int) (this.settings_.MusicVolume * 100f) != (int) (volume * 100f))
        {
            this.changedSettings_.Add(UserSettings.Type.MusicVolume);
            this.settings_.MusicVolume = volume;
            this.RaiseOnMusicVolumeSettingChanged(volume);
            this.RaiseOnUserSettingsChanged();
        }
    }

    public override void SetSoundEffectsVolume(float volume)
    {
        if ((int) (this.settings_.SoundEffectsVolume * 100f) != (int) (volume * 100f))
        {
            this.changedSettings_.Add(UserSettings.Type.SoundEffectsVolume);
            this.settings_.SoundEffectsVolume = volume;
            this.RaiseOnEffectsVolumeSettingChanged(volume);
            this.RaiseOnUserSettingsChanged();
        }
    }

    /// <summary>
    /// Each setter here follows one pattern: ignore an unchanged value; otherwise mark the type in
    /// changedSettings_, store the value, and raise its own event and then the general one. None of
    /// them saves; SaveSettings has to be called to persist.
    /// </summary>
    public override void SetSoundEffectsMuted(bool isMuted)
    {
        if (this.settings_.SoundEffectsMuted != isMuted)
        {
            this.changedSettings_.Add(UserSettings.Type.SoundEffectsMuted);
            this.settings_.SoundEffectsMuted = isMuted;
            this.RaiseOnEffectsMutedSettingChanged(isMuted);
            this.RaiseOnUserSettingsChanged();
        }
    }

    public override void SetMusicMuted(bool isMuted)
    {
        if (this.settings_.MusicMuted != isMuted)
        {
            this.changedSettings_.Add(UserSettings.Type.MusicMuted);
            this.settings_.MusicMuted = isMuted;
            this.RaiseOnMusicMutedSettingChanged(isMuted);
            this.RaiseOnUserSettingsChanged();
        }
    }

    public override void SetChatFilterEnabled(bool isEnabled)
    {
        if (this.settings_.ChatFilterEnabled != isEnabled)
        {
            this.changedSettings_.Add(UserSettings.Type.ChatFilterEnabled);
            this.settings_.ChatFilterEnabled = isEnabled;
            this.RaiseOnChatFilterEnabledSettingChanged(isEnabled);
            this.RaiseOnUserSettingsChanged();
        }
    }

    public override void SetHideCustomizationsEnabled(bool isEnabled)
    {
        if (this.settings_.HideCustomizationsEnabled != isEnabled)
        {
            this.changedSettings_.Add(UserSettings.Type.HideCustomizationsEnabled);
            this.settings_.HideCustomizationsEnabled = isEnabled;
            this.RaiseOnHideCustomizationsEnabledSettingChanged(isEnabled);
            this.RaiseOnUserSettingsChanged();
        }
    }

    public override void SetClassicSkinsOnlyEnabled(bool isEnabled)
    {
        if (this.settings_.ClassicSkinsOnlyEnabled != isEnabled)
        {
            this.changedSettings_.Add(UserSettings.Type.ClassicSkinsOnlyEnabled);
            this.settings_.ClassicSkinsOnlyEnabled = isEnabled;
            this.RaiseOnClassicSkinsOnlyEnabledSettingChanged(isEnabled);
            this.RaiseOnUserSettingsChanged();
        }
    }

    public override void SetHidePetsEnabled(bool isEnabled)
    {
        if (this.settings_.HidePetsEnabled != isEnabled)
        {
            this.changedSettings_.Add(UserSettings.Type.HidePetsEnabled);
            this.settings_.HidePetsEnabled = isEnabled;
            this.RaiseOnHidePetsEnabledSettingChanged(isEnabled);
            this.RaiseOnUserSettingsChanged();
        }
    }

    public override void SetQueueLanguage(int language)
    {
        if (this.settings_.QueueLanguage != language)
        {
            this.changedSettings_.Add(UserSettings.Type.QueueLanguage);
            this.settings_.QueueLanguage = language;
            this.RaiseOnQueueLanguageSettingChanged(language);
            this.RaiseOnUserSettingsChanged();
        }
    }

    public override void SetUILanguage(int language)
    {
        if (this.settings_.UILanguage != language)
        {
            this.changedSettings_.Add(UserSettings.Type.UILanguage);
            this.settings_.UILanguage = language;
            this.RaiseOnUILanguageSettingChanged(language);
            this.RaiseOnUserSettingsChanged();
        }
    }

    public override void SetTutorialBehavior(int tipBehavior)
    {
        if (this.settings_.TutorialBehavior != tipBehavior)
        {
            this.changedSettings_.Add(UserSettings.Type.TutorialBehavior);
            this.settings_.TutorialBehavior = tipBehavior;
            this.RaiseOnDisplayTutorialSettingChanged(tipBehavior);
            this.RaiseOnUserSettingsChanged();
        }
    }

    /// <summary>
    /// Lets preferences stored on this device override the server's settings; it does nothing
    /// unless logged in. For each stored key whose value differs, it calls the regular setter so
    /// the type is marked changed, and SaveSettings then sends those changes back. Booleans are
    /// stored as 0 or 1 and read back with Convert.ToBoolean, so any nonzero int reads as true.
    /// </summary>
    private void UpdateSettingsFromLocal()
    {
        if (this.isLoggedIn_)
        {
            // Each block reads only keys that exist, so a setting never stored on this device
            // keeps the server's value.
            if (PlayerPrefs.HasKey(this.KEY_PREFIX + UserSettings.Type.MusicMuted))
            {
                bool musicMuted = Convert.ToBoolean(PlayerPrefs.GetInt(this.KEY_PREFIX + UserSettings.Type.MusicMuted));
                if (this.settings_.MusicMuted != musicMuted)
                {
                    this.SetMusicMuted(musicMuted);
                }
            }
            if (PlayerPrefs.HasKey(this.KEY_PREFIX + UserSettings.Type.SoundEffectsMuted))
            {
                bool soundEffectsMuted = Convert.ToBoolean(PlayerPrefs.GetInt(this.KEY_PREFIX + UserSettings.Type.SoundEffectsMuted));
                if (this.settings_.SoundEffectsMuted != soundEffectsMuted)
                {
                    this.SetSoundEffectsMuted(soundEffectsMuted);
                }
            }
            if (PlayerPrefs.HasKey(this.KEY_PREFIX + UserSettings.Type.MusicVolume))
            {
                float musicVolume = PlayerPrefs.GetFloat(this.KEY_PREFIX + UserSettings.Type.MusicVolume);
                // Uses the same whole-percent comparison as SetMusicVolume, so tiny float
                // differences from storage cause no change.
                if ((int) (this.settings_.MusicVolume * 100f) != (int) (musicVolume * 100f))
                {
                    this.SetMusicVolume(musicVolume);
                }
            }
            if (PlayerPrefs.HasKey(this.KEY_PREFIX + UserSettings.Type.SoundEffectsVolume))
            {
                float soundEffectsVolume = PlayerPrefs.GetFloat(this.KEY_PREFIX + UserSettings.Type.SoundEffectsVolume);
                if ((int) (this.settings_.SoundEffectsVolume * 100f) != (int) (soundEffectsVolume * 100f))
                {
                    this.SetSoundEffectsVolume(soundEffectsVolume);
                }
            }
            if (PlayerPrefs.HasKey(this.KEY_PREFIX + UserSettings.Type.ChatFilterEnabled))
            {
                bool chatFilterEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(this.KEY_PREFIX + UserSettings.Type.ChatFilterEnabled));
                if (this.settings_.ChatFilterEnabled != chatFilterEnabled)
                {
                    this.SetChatFilterEnabled(chatFilterEnabled);
                }
            }
            if (PlayerPrefs.HasKey(this.KEY_PREFIX + UserSettings.Type.ClassicSkinsOnlyEnabled))
            {
                bool classicSkinsOnlyEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(this.KEY_PREFIX + UserSettings.Type.ClassicSkinsOnlyEnabled));
                if (this.settings_.ClassicSkinsOnlyEnabled != classicSkinsOnlyEnabled)
                {
                    this.SetClassicSkinsOnlyEnabled(classicSkinsOnlyEnabled);
                }
            }
            if (PlayerPrefs.HasKey(this.KEY_PREFIX + UserSettings.Type.HidePetsEnabled))
            {
                bool hidePetsEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(this.KEY_PREFIX + UserSettings.Type.HidePetsEnabled));
                if (this.settings_.HidePetsEnabled != hidePetsEnabled)
                {
                    this.SetHidePetsEnabled(hidePetsEnabled);
                }
            }
            if (PlayerPrefs.HasKey(this.KEY_PREFIX + UserSettings.Type.HideCustomizationsEnabled))
            {
                bool hideCustomizationsEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(this.KEY_PREFIX + UserSettings.Type.HideCustomizationsEnabled));
                if (this.settings_.HideCustomizationsEnabled != hideCustomizationsEnabled)
                {
                    this.SetHideCustomizationsEnabled(hideCustomizationsEnabled);
                }
            }
            if (PlayerPrefs.HasKey(this.KEY_PREFIX + UserSettings.Type.TutorialBehavior))
            {
                int tutorialBehavior = PlayerPrefs.GetInt(this.KEY_PREFIX + UserSettings.Type.TutorialBehavior);
                if (this.settings_.TutorialBehavior != tutorialBehavior)
                {
                    this.SetTutorialBehavior(tutorialBehavior);
                }
            }
            if (PlayerPrefs.HasKey(this.KEY_PREFIX + UserSettings.Type.QueueLanguage))
            {
                int queueLanguage = PlayerPrefs.GetInt(this.KEY_PREFIX + UserSettings.Type.QueueLanguage);
                if (this.settings_.QueueLanguage != queueLanguage)
                {
                    this.SetQueueLanguage(queueLanguage);
                }
            }
            // The UI language is also read in the constructor; here it overrides whatever the
            // server sent.
            if (PlayerPrefs.HasKey(this.KEY_PREFIX + UserSettings.Type.UILanguage))
            {
                int uiLanguage = PlayerPrefs.GetInt(this.KEY_PREFIX + UserSettings.Type.UILanguage);
                if (this.settings_.UILanguage != uiLanguage)
                {
                    this.SetUILanguage(uiLanguage);
                }
            }
            // Runs inside the logged-in branch, so the changes marked above go to the server right
            // away.
            this.SaveSettings();
        }
    }

    public override PermissionLevel CurrentBrand
    {
        get
        {
            return this.brand_;
        }
        set
        {
            if (value != this.brand_)
            {
                this.brand_ = value;
                this.RaiseOnBrandChanged(this.brand_);
            }
        }
    }

    /// <summary>
    /// Merit points are checked against the item's FreeCurrency and town points against
    /// PaidCurrency, each multiplied by quantity. A currency missing from the totals counts as a
    /// balance of 0, and a null item or another currency type gives false. With PaidCurrency 500,
    /// quantity 3 and balance 1400, the cost is 1500 &gt; 1400, so the result is false.
    /// </summary>
    public override bool HasEnoughCurrencyForPurchase(CommonItemData data, CurrencyType currencyType, int quantity = 1)
    {
        bool result = false;
        if (data != null)
        {
            int balance = 0;
            if (this.UserInfo.CurrencyTotal.ContainsKey(currencyType))
            {
                balance = this.UserInfo.CurrencyTotal[currencyType];
            }
            switch (currencyType)
            {
                case CurrencyType.MeritPoints:
                    result = (data.FreeCurrency * quantity <= balance);
                    break;

                case CurrencyType.TownPoints:
                    result = (data.PaidCurrency * quantity <= balance);
                    break;
                default:
                    Debug.LogWarningFormat("Invalid Currency Type {0}", new object[]
                    {
                        currencyType
                    });
                    break;
            }
        }
        else
        {
            Debug.LogWarningFormat("CommonItemData was null.", new object[0]);
        }
        return result;
    }

    /// <summary>
    /// Reports whether buying more is blocked. A category MaxQuantity of 0 or less means no limit,
    /// so the result is false. Account items are judged by account flags: id 4 counts as owned if
    /// the flag for id 1 or id 2 is set, id 6 if the flag for id 2 or id 5 is set, and id 0 never.
    /// Other types compare the owned count with MaxQuantity, so 3 owned against a maximum of 3 is
    /// maxed.
    /// </summary>
    public override bool IsMaxOwned(Category category, CategoryType categoryType, int id)
    {
        bool result = false;
        if (category.MaxQuantity > 0)
        {
            UserItemType userItemType = this.ConvertShopCategoryTypeToUserItemType(categoryType);
            if (userItemType != UserItemType.Undefined)
            {
                if (categoryType != CategoryType.Account)
                {
                    int ownedCount = this.Inventory.GetOwnedCountOfItem(userItemType, id);
                    if (ownedCount >= category.MaxQuantity)
                    {
                        result = true;
                    }
                }
                else
                {
                    switch (id)
                    {
                        case 0:
                            result = false;
                            break;
                        case 1:
                            result = this.accountFlags_.OwnsWebPremium;
                            break;
                        case 2:
                            result = this.accountFlags_.OwnsCoven;
                            break;
                        case 3:
                            result = this.accountFlags_.OwnsSteam;
                            break;
                        case 4:
                            result = this.accountFlags_.OwnsCoven || this.accountFlags_.OwnsWebPremium;
                            break;
                        case 5:
                            result = this.accountFlags_.OwnsMobilePremium;
                            break;
                        case 6:
                            result = this.accountFlags_.OwnsCoven || this.accountFlags_.OwnsMobilePremium;
                            break;
                        default:
                            Debug.LogWarningFormat("Unrecognized UserAccountFlag type: {0}", new object[]
                            {
                                id
                            });
                            break;
                    }
                }
            }
            else
            {
                Debug.LogWarningFormat("Unable to convert Shop CategoryType {0} to a UserItemType.", new object[]
                {
                    categoryType
                });
            }
        }
        return result;
    }

    /// <summary>
    /// Only the web, mobile and Steam flags are checked, and any one of them being set is enough.
    /// </summary>
    public override bool IsPremiumUser()
    {
        return this.AccountFlags.OwnsWebPremium || this.AccountFlags.OwnsMobilePremium || this.AccountFlags.OwnsSteam;
    }

    public override bool IsWebPremiumUser()
    {
        return this.AccountFlags.OwnsWebPremium;
    }

    public override bool IsMobilePremiumUser()
    {
        return this.AccountFlags.OwnsMobilePremium;
    }

    /// <summary>
    /// Translates a shop category into the inventory type. TownPoints maps to Currency. An unlisted
    /// category logs a warning and returns Undefined, which IsMaxOwned treats as not maxed.
    /// </summary>
    public override UserItemType ConvertShopCategoryTypeToUserItemType(CategoryType categoryType)
    {
        switch (categoryType)
        {
            case CategoryType.Account:
                return UserItemType.AccountItem;
            case CategoryType.Background:
                return UserItemType.Background;
            case CategoryType.Character:
                return UserItemType.Character;
            case CategoryType.DeathAnimation:
                return UserItemType.DeathAnimation;
            case CategoryType.House:
                return UserItemType.House;
            case CategoryType.LobbyIcon:
                return UserItemType.LobbyIcon;
            case CategoryType.Pack:
                return UserItemType.Pack;
            case CategoryType.Pet:
                return UserItemType.Pet;
            case CategoryType.Potion:
                return UserItemType.Potion;
            case CategoryType.Scroll:
                return UserItemType.Scroll;
            case CategoryType.Taunt:
                return UserItemType.Taunt;
            case CategoryType.TownPoints:
                return UserItemType.Currency;
            default:
                Debug.LogWarningFormat("Unrecognized Shop.CategoryType: {0}", new object[]
                {
                    categoryType
                });
                return UserItemType.Undefined;
        }
    }

    /// <summary>
    /// Sends immediately, so a connection must already be open; the answer arrives through
    /// HandleServerCheckUsernameResult.
    /// </summary>
    public override void CheckUserNameAvailability(string username)
    {
        this.networkService_.SendMessage(new CheckUsernameMessage(username));
    }

    /// <summary>
    /// The server's reply goes to HandleServerNameChangeResult, which uses RequestedNewAccountName
    /// rather than the name passed here.
    /// </summary>
    public override void ChangeUserName(string username)
    {
        this.networkService_.SendMessage(new NameChangeMessage(username));
    }

    /// <summary>
    /// Sends immediately and expects an open connection.
    /// </summary>
    public override void InitializeUserSession(int sessionValue)
    {
        this.networkService_.SendMessage(new InitializeSessionMessage(sessionValue));
    }

    /// <summary>
    /// Uses the connect-then-send pattern and replaces any pending login handler; the outcome
    /// arrives through OnRegistrationResult.
    /// </summary>
    public override void RegisterWebUser(string username, string password, string email, string referer)
    {
        Action handler = null;
        handler = delegate
        {
            this.networkService_.SendMessage(new RegisterAccountMessage(username, password, email, referer));
            this.networkService_.OnConnected -= handler;
        };
        this.networkService_.OnConnected -= this.pendingConnectHandler_;
        this.pendingConnectHandler_ = handler;
        this.networkService_.OnConnected += handler;
        this.networkService_.Connect();
    }

    /// <summary>
    /// Unlike web registration, this sends directly, so the caller needs an open connection; the
    /// last argument is the Steam auth ticket.
    /// </summary>
    public override void RegisterSteamUser(string username, string password, string email, string referer, string steamAuthTicket)
    {
        this.networkService_.SendMessage(new RegisterAccountMessage(username, password, email, referer, steamAuthTicket));
    }

    /// <summary>
    /// Also sends directly over an existing connection, adding the Facebook id and auth token to
    /// the usual account fields.
    /// </summary>
    public override void RegisterFacebookUser(string username, string password, string email, string referer, string facebookId, string facebookAuthToken)
    {
        this.networkService_.SendMessage(new RegisterFacebookAccountMessage(username, password, email, referer, facebookId, facebookAuthToken));
    }

    /// <summary>
    /// One-way notices; this class registers no reply handler for them.
    /// </summary>
    public override void NotifySharedWinToFacebook()
    {
        this.networkService_.SendMessage(new FBWinShareMessage());
    }

    public override void NotifySharedAchievementToFacebook()
    {
        this.networkService_.SendMessage(new FBAchievementShareMessage());
    }

    /// <summary>
    /// Persists settings edited since the last server save. While logged in, each changed type goes
    /// out as its own AccountSettingMessage, is then written to PlayerPrefs, and the set is
    /// cleared; with nothing changed it does nothing. While logged out it only writes PlayerPrefs
    /// and keeps the set, so the call in OnLoadHomePage later sends the same changes.
    /// </summary>
    public override void SaveSettings()
    {
        if (this.isLoggedIn_)
        {
            if (this.changedSettings_.Count > 0)
            {
                foreach (UserSettings.Type type in this.changedSettings_)
                {
                    switch (type)
                    {
                        case UserSettings.Type.MusicMuted:
                            this.networkService_.SendMessage(new AccountSettingMessage(type, this.Settings.MusicMuted));
                            break;
                        case UserSettings.Type.SoundEffectsMuted:
                            this.networkService_.SendMessage(new AccountSettingMessage(type, this.Settings.SoundEffectsMuted));
                            break;
                        case UserSettings.Type.MusicVolume:
                            this.networkService_.SendMessage(new AccountSettingMessage(type, this.Settings.MusicVolume));
                            break;
                        case UserSettings.Type.SoundEffectsVolume:
                            this.networkService_.SendMessage(new AccountSettingMessage(type, this.Settings.SoundEffectsVolume));
                            break;
                        case UserSettings.Type.ChatFilterEnabled:
                            this.networkService_.SendMessage(new AccountSettingMessage(type, this.Settings.ChatFilterEnabled));
                            break;
                        case UserSettings.Type.ClassicSkinsOnlyEnabled:
                            this.networkService_.SendMessage(new AccountSettingMessage(type, this.Settings.ClassicSkinsOnlyEnabled));
                            break;
                        case UserSettings.Type.HidePetsEnabled:
                            // The hide-pets and hide-customizations values are sent negated, while
                            // SaveSettingsLocal stores them unchanged; code on either side must
                            // keep this difference in mind.
                            this.networkService_.SendMessage(new AccountSettingMessage(type, !this.Settings.HidePetsEnabled));
                            break;
                        case UserSettings.Type.HideCustomizationsEnabled:
                            this.networkService_.SendMessage(new AccountSettingMessage(type, !this.Settings.HideCustomizationsEnabled));
                            break;
                        case UserSettings.Type.TutorialBehavior:
                            this.networkService_.SendMessage(new AccountSettingMessage(type, this.Settings.TutorialBehavior));
                            break;
                        case UserSettings.Type.QueueLanguage:
                            this.networkService_.SendMessage(new AccountSettingMessage(type, this.Settings.QueueLanguage));
                            break;
                        case UserSettings.Type.UILanguage:
                            this.networkService_.SendMessage(new AccountSettingMessage(type, this.Settings.UILanguage));
                            break;
                        default:
                            Debug.LogWarningFormat("Saving Setting {0} is not implemented.", new object[]
                            {
                                type
                            });
                            break;
                    }
                }
                // The local save comes before clearing because SaveSettingsLocal reads the same
                // set.
                this.SaveSettingsLocal();
                this.changedSettings_.Clear();
            }
        }
        else
        {
            this.SaveSettingsLocal();
        }
    }

    /// <summary>
    /// Writes only the changed settings to PlayerPrefs, booleans as 1 or 0, then calls
    /// PlayerPrefs.Save to flush them to storage. An empty set writes nothing, and the set is never
    /// cleared here.
    /// </summary>
    private void SaveSettingsLocal()
    {
        if (this.changedSettings_.Count > 0)
        {
            foreach (UserSettings.Type type in this.changedSettings_)
            {
                switch (type)
                {
                    case UserSettings.Type.MusicMuted:
                        PlayerPrefs.SetInt(this.KEY_PREFIX + UserSettings.Type.MusicMuted, this.Settings.MusicMuted ? 1 : 0);
                        break;
                    case UserSettings.Type.SoundEffectsMuted:
                        PlayerPrefs.SetInt(this.KEY_PREFIX + UserSettings.Type.SoundEffectsMuted, this.Settings.SoundEffectsMuted ? 1 : 0);
                        break;
                    case UserSettings.Type.MusicVolume:
                        PlayerPrefs.SetFloat(this.KEY_PREFIX + UserSettings.Type.MusicVolume, this.Settings.MusicVolume);
                        break;
                    case UserSettings.Type.SoundEffectsVolume:
                        PlayerPrefs.SetFloat(this.KEY_PREFIX + UserSettings.Type.SoundEffectsVolume, this.Settings.SoundEffectsVolume);
                        break;
                    case UserSettings.Type.ChatFilterEnabled:
                        PlayerPrefs.SetInt(this.KEY_PREFIX + UserSettings.Type.ChatFilterEnabled, this.Settings.ChatFilterEnabled ? 1 : 0);
                        break;
                    case UserSettings.Type.ClassicSkinsOnlyEnabled:
                        PlayerPrefs.SetInt(this.KEY_PREFIX + UserSettings.Type.ClassicSkinsOnlyEnabled, this.Settings.ClassicSkinsOnlyEnabled ? 1 : 0);
                        break;
                    case UserSettings.Type.HidePetsEnabled:
                        PlayerPrefs.SetInt(this.KEY_PREFIX + UserSettings.Type.HidePetsEnabled, this.Settings.HidePetsEnabled ? 1 : 0);
                        break;
                    case UserSettings.Type.HideCustomizationsEnabled:
                        PlayerPrefs.SetInt(this.KEY_PREFIX + UserSettings.Type.HideCustomizationsEnabled, this.Settings.HideCustomizationsEnabled ? 1 : 0);
                        break;
                    case UserSettings.Type.TutorialBehavior:
                        PlayerPrefs.SetInt(this.KEY_PREFIX + UserSettings.Type.TutorialBehavior, this.Settings.TutorialBehavior);
                        break;
                    case UserSettings.Type.QueueLanguage:
                        PlayerPrefs.SetInt(this.KEY_PREFIX + UserSettings.Type.QueueLanguage, this.Settings.QueueLanguage);
                        break;
                    case UserSettings.Type.UILanguage:
                        PlayerPrefs.SetInt(this.KEY_PREFIX + UserSettings.Type.UILanguage, this.Settings.UILanguage);
                        break;
                    default:
                        Debug.LogWarningFormat("Saving Setting {0} is not implemented.", new object[]
                        {
                            type
                        });
                        break;
                }
            }
            Debug.Log("Saving PlayerPrefs to local storage.");
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Sends the whole current selection; a null userSelections_ sends nothing. remoteSelections_
    /// is not updated here, only by the next SelectionSettings message.
    /// </summary>
    public override void SaveSelections()
    {
        if (this.userSelections_ != null)
        {
            this.networkService_.SendMessage(new SendCustomizationSettingsMessage(this.userSelections_));
        }
    }

    /// <summary>
    /// Adds one to the chosen counter on the cached statistics object; an unhandled type only logs
    /// a warning.
    /// </summary>
    private void IncrementStatistic(UserStatisticType statisticType)
    {
        switch (statisticType)
        {
            case UserStatisticType.GamesPlayed:
                this.statistics_.GamesPlayed++;
                break;

            case UserStatisticType.GamesWon:
                this.statistics_.GamesWon++;
                break;

            case UserStatisticType.GamesLost:
                this.statistics_.GamesLost++;
                break;

            case UserStatisticType.GamesDrawn:
                this.statistics_.GamesDrawn++;
                break;

            case UserStatisticType.GamesDisconnected:
                this.statistics_.GamesDisconnected++;
                break;
            default:
                Debug.LogWarningFormat("Unhandled UserStatisticType: {0}", new object[] {statisticType});
                break;
        }
    }
}
