using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public abstract class IUserService
{
	// Observer Pattern-Required Events
	public event System.Action<float> OnMusicVolumeSettingChanged = delegate { };
	public event System.Action<float> OnEffectsVolumeSettingChanged = delegate { };
	public event System.Action<bool> OnMusicMutedSettingChanged = delegate { };
	public event System.Action<bool> OnEffectsMutedSettingChanged = delegate { };
	public event System.Action<bool> OnChatFilterEnabledSettingChanged = delegate { };
	public event System.Action<bool> OnHideCustomizationsEnabledSettingChanged = delegate { };
	public event System.Action<bool> OnClassicSkinsOnlyEnabledSettingChanged = delegate { };
	public event System.Action<bool> OnHidePetsEnabledSettingChanged = delegate { };
	public event System.Action<int> OnQueueLanguageSettingChanged = delegate { };
	public event System.Action<int> OnUILanguageSettingChanged = delegate { };
	public event System.Action<int> OnDisplayTutorialSettingChanged = delegate { };
	public event System.Action OnUserSettingsInformationReceived = delegate { };
	public event System.Action OnUserSettingsChanged = delegate { };
	public event System.Action<UserInformation> OnUserInformationChanged = delegate { };
	public event System.Action<UserAccountFlags> OnAccountFlagsChanged = delegate { };
	public event System.Action<int, bool> OnServerFlagChanged = delegate { };
	public event System.Action<RankedInformation> OnRankedInformationChanged = delegate { };
	public event System.Action<RegistrationStatus> OnRegistrationStatus = delegate { };
	public event System.Action OnLoginCompleted = delegate { };
	public event System.Action<bool> OnFacebookLogin = delegate { };
	public event System.Action<string> OnLoginFailed = delegate { };
	public event System.Action<int, int> OnConnectionStatusReceived = delegate { };
	public event System.Action<int, int> OnReferAFriendPopup = delegate { };
	public event System.Action OnNameChangeRequired = delegate { };
	public event System.Action<bool> OnCheckUsernameResult = delegate { };
	public event System.Action<NameChangeResultCode> OnNameChangeResult = delegate { };
	public event System.Action<int> OnLastBonusWinTimeChanged = delegate { };
	public event System.Action<PermissionLevel> OnBrandChanged = delegate { };
	public event System.Action OnActiveGameModesChanged = delegate { };
	public event System.Action<ProductPurchaseResult> OnInventoryUpdatedWithPurchaseResult = delegate { };
	public event System.Action OnInventoryUpdated = delegate { };
	public System.Action<int, int, List<string>> OnRedeemSucceeded = delegate { };
	public System.Action<RedeemResult> OnRedeemFailed = delegate { };
	public System.Action<CurrencyType, int> OnCurrencyUpdated = delegate { };

	// End Events

	//Game Rules vars
	public GameRules ActiveGameRules = new GameRules();

	// Delegate Raisers
	protected void RaiseOnMusicVolumeSettingChanged(float volume) { OnMusicVolumeSettingChanged(volume); }
	protected void RaiseOnEffectsVolumeSettingChanged(float volume) { OnEffectsVolumeSettingChanged(volume); }
	protected void RaiseOnMusicMutedSettingChanged(bool isMuted) { OnMusicMutedSettingChanged(isMuted); }
	protected void RaiseOnEffectsMutedSettingChanged(bool isMuted) { OnEffectsMutedSettingChanged(isMuted); }
	protected void RaiseOnChatFilterEnabledSettingChanged(bool isEnabled) { OnChatFilterEnabledSettingChanged(isEnabled); }
	protected void RaiseOnHideCustomizationsEnabledSettingChanged(bool isEnabled) { OnHideCustomizationsEnabledSettingChanged(isEnabled); }
	protected void RaiseOnClassicSkinsOnlyEnabledSettingChanged(bool isEnabled) { OnClassicSkinsOnlyEnabledSettingChanged(isEnabled); }
	protected void RaiseOnHidePetsEnabledSettingChanged(bool isEnabled) { OnHidePetsEnabledSettingChanged(isEnabled); }
	protected void RaiseOnQueueLanguageSettingChanged(int language) { OnQueueLanguageSettingChanged(language); }
	protected void RaiseOnUILanguageSettingChanged(int language) { OnUILanguageSettingChanged(language); }
	protected void RaiseOnDisplayTutorialSettingChanged(int tipBehavior) { OnDisplayTutorialSettingChanged(tipBehavior); }
	protected void RaiseOnUserSettingsInformationReceived() { OnUserSettingsInformationReceived(); }
	protected void RaiseOnUserSettingsChanged() { OnUserSettingsChanged(); }
	protected void RaiseOnUserInformationChanged(UserInformation info) { OnUserInformationChanged(info); }
	protected void RaiseOnAccountFlagsChanged(UserAccountFlags flags) { OnAccountFlagsChanged(flags); }
	protected void RaiseOnServerFlagChanged(int index, bool value) { OnServerFlagChanged(index, value); }
	protected void RaiseOnRankedInformationChanged(RankedInformation info) { OnRankedInformationChanged(info); }
	protected void RaiseOnRegistrationStatus(RegistrationStatus status) { OnRegistrationStatus(status); }
	protected void RaiseOnLoginCompleted() { OnLoginCompleted(); }
	protected void RaiseOnFacebookLogin(bool result) { OnFacebookLogin(result); }
	protected void RaiseOnLoginFailed(string reason) { OnLoginFailed(reason); }
	protected void RaiseOnConnectionStatus(int status, int suspensionTime) { OnConnectionStatusReceived(status, suspensionTime); }
	protected void RaiseOnReferAFriendPopup(int awardType, int townPointsAwarded) { OnReferAFriendPopup(awardType, townPointsAwarded); }
	protected void RaiseOnNameChangeRequired() { OnNameChangeRequired(); }
	protected void RaiseOnCheckUsernameResult(bool isAvailable) { OnCheckUsernameResult(isAvailable); }
	protected void RaiseOnNameChangeResult(NameChangeResultCode result) { OnNameChangeResult(result); }
	protected void RaiseOnLastBonusWinTimeChanged(int seconds) { OnLastBonusWinTimeChanged(seconds); }
	protected void RaiseOnBrandChanged(PermissionLevel brand) { OnBrandChanged(brand); }
	protected void RaiseOnActiveGameModesChanged() { OnActiveGameModesChanged(); }
	protected void RaiseOnInventoryUpdatedWithPurchaseResult(ProductPurchaseResult result) { OnInventoryUpdatedWithPurchaseResult(result); }
	protected void RaiseOnInventoryUpdated() { OnInventoryUpdated(); }
	public void RaiseOnRedeemSucceeded(int itemType, int itemId, List<string> additionalValues) { OnRedeemSucceeded(itemType, itemId, additionalValues); }
	public void RaiseOnRedeemFailed(RedeemResult result) { OnRedeemFailed(result); }
	protected void RaiseOnCurrencyUpdated(CurrencyType currencyType, int currencyAmount) { OnCurrencyUpdated(currencyType, currencyAmount); }

	//=====================================================================
	// Common API
	//=====================================================================
	public abstract bool IsLoggedIn
	{
		get;
	}

	public abstract PlatformConfig Config
	{
		get;
	}

	public abstract UserSettings Settings
	{
		get;
	}

	public abstract UserStatistics Statistics
	{
		get;
	}

	public abstract UserInformation UserInfo
	{
		get;
	}

	public abstract UserAccountFlags AccountFlags
	{
		get;
	}

	public abstract UserServerFlags ServerFlags
	{
		get;
	}

	public abstract Dictionary<int, RankedInformation> RankedInfoMap
	{
		get;
	}

	public abstract List<int> EarnedAchievements
	{
		get;
	}

	public abstract UserInventory Inventory
	{
		get;
	}

	public abstract UserSelections Selections
	{
		get;
	}

	public abstract UserSelections RemoteSelections
	{
		get;
	}

	public abstract List<int> ActiveGameModes
	{
		get;
	}

	//=====================================================================
	// Settings Changer API
	//=====================================================================
	public abstract void SetLanguage(int id);
	public abstract void SetMusicVolume(float volume);
	public abstract void SetSoundEffectsVolume(float volume);
	public abstract void SetMusicMuted(bool isMuted);
	public abstract void SetSoundEffectsMuted(bool isMuted);
	public abstract void SetChatFilterEnabled(bool isEnabled);
	public abstract void SetHideCustomizationsEnabled(bool isEnabled);
	public abstract void SetClassicSkinsOnlyEnabled(bool isEnabled);
	public abstract void SetHidePetsEnabled(bool isEnabled);
	public abstract void SetQueueLanguage(int language);
	public abstract void SetUILanguage(int language);
	public abstract void SetTutorialBehavior(int tipBehavior);
	//=====================================================================
	// Local data manipulators API
	//=====================================================================


	//DATA GENERATED FROM THE SERVER
	public abstract PermissionLevel CurrentBrand { get; set; }
	public abstract int DailyBonusWinTimeRemaining { get; set; }
	public abstract bool IsAccountFlagsReceived { get; }
	public abstract bool IsNameChangeRequired { get; set; }
	public abstract string RequestedNewAccountName { get; set; }



	//=====================================================================
	// Platform Calling Functions
	//=====================================================================
	//Should be called on login
	public abstract void SetGameRules(GameRules gameRules);

	/// <summary>
	/// Indicate that the user should attempt to sign-in to their account
	/// </summary>
	/// <param name="username">Account username</param>
	/// <param name="password">Account password</param>
	/// <param name="loginType">Platform-specific type of verification</param>
	/// <param name="flags">Flags (pass in by grabbing from Params)</param>
	/// <param name="buildId">Build id</param>
	public abstract void Login(string username, string password, Client.LoginType loginType, byte flags, int buildId);

	/// <summary>
	/// Indicate that the user should attempt to sign-in to their account
	/// </summary>
	/// <param name="loginType">Platform-specific type of verification</param>
	/// <param name="flags">Flags (pass in by grabbing from Params)</param>
	/// <param name="buildId">Build id</param>
	public abstract void Login(Client.LoginType loginType, byte flags, int buildId);

	/// <summary>
	/// Indicate that the user should attempt to sign-in to their account
	/// </summary>
	/// <param name="facebookId">The user ID of the Facebook account.</param>
	/// <param name="facebookToken">The acccess token for the Facebook account.</param>
	/// <param name="type">Platform-specific type of verification</param>
	/// <param name="buildId">Build id</param>
	public abstract void LoginViaFacebook(string facebookId, string facebookToken, Client.LoginType type, int buildId);

	public abstract bool HasEnoughCurrencyForPurchase(Shop.CommonItemData data, CurrencyType currencyType, int quantity = 1);
	public abstract bool IsMaxOwned(Shop.Category category, Shop.CategoryType categoryType, int id);

	/// <summary>
	/// Gets whether or not the current user is a Premium subscriber (on any platform).
	/// </summary>
	/// <returns>Whether or not the current user is a Premium subscriber (on any platform).</returns>
	public abstract bool IsPremiumUser();

	/// <summary>
	/// Gets whether or not the current user is a web Premium subscriber.
	/// </summary>
	/// <returns>Whether or not the current user is a web Premium subscriber.</returns>
	public abstract bool IsWebPremiumUser();

	/// <summary>
	/// Gets whether or not the current user is a mobile Premium subscriber.
	/// </summary>
	/// <returns>Whether or not the current user is a mobile Premium subscriber.</returns>
	public abstract bool IsMobilePremiumUser();


	/// <summary>
	/// Convert Shop Category Type to its corresponding user item type
	/// </summary>
	public abstract UserItemType ConvertShopCategoryTypeToUserItemType(Shop.CategoryType categoryType);

	//USER MANAGEMENT
	public abstract void CheckUserNameAvailability(string username);
	public abstract void ChangeUserName(string username);

	//USER AUTHENTICATIONS AND ACCOUNT CREATION
	/// <summary>
	/// Indicate that the client has switched screens to the one in the screen id argument
	/// </summary>
	public abstract void InitializeUserSession(int screenId);

	/// <summary>
	/// Indicate that the user is attempting to create a new account online
	/// </summary>
	/// <param name="referer">Can be null</param>
	public abstract void RegisterWebUser(string username, string password, string email, string referer);

	/// <summary>
	/// Indicate that the user is attempting to create a new account through Steam
	/// </summary>
	/// <param name="steamAuthTicket">Can be null</param>
	public abstract void RegisterSteamUser(string username, string password, string email, string referer, string steamAuthTicket);

	/// <summary>
	/// Indicate that the user is attempting to create a new account through Facebook
	/// </summary>
	public abstract void RegisterFacebookUser(string username, string password, string email, string referer, string facebookId, string facebookAuthToken);

	/// <summary>
	/// Notifies the server that the user has shared a win or a patterns win to Facebook.
	/// </summary>
	public abstract void NotifySharedWinToFacebook();

	/// <summary>
	/// Notifies the server that the user has shared an achievement to Facebook.
	/// </summary>
	public abstract void NotifySharedAchievementToFacebook();

	/// <summary>
	/// Indicate that the local client should change its settings and save them to the device
	/// </summary>
	public abstract void SaveSettings();

	/// <summary>
	/// Indicate that the local client should change its selections and save them to the server
	/// </summary>
	public abstract void SaveSelections();
}
