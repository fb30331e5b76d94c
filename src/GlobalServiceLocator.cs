/*
 * Exposes each game service of an IServiceLocator through static properties, so any code can reach
 * a service without holding a reference to the locator. Init stores the locator in a static field
 * and sets IsReady. Each static getter then forwards to the matching property of that stored
 * locator. Init must run before any getter is read, because each getter dereferences instance_
 * directly and throws a NullReferenceException while it is null. PlayerDeathInfo and
 * ReportedPlayerInfo are plain serializable records kept alongside the locator, and neither uses
 * it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerDeathInfo
{
	public Player Player;
	public bool WasLynched;
	/// <summary>
	/// Has no initializer, so it stays null until a caller assigns a list.
	/// </summary>
	public List<int> How;
}

[System.Serializable]
public class ReportedPlayerInfo
{
	public int Reason;
	public string Description;
	/// <summary>
	/// These defaults give a report created without these fields empty names and a Position of -1,
	/// rather than null names and 0.
	/// </summary>
	public string AccountName = string.Empty;
	public string PlayerName = string.Empty;
	public int Position = -1;
}

public class GlobalServiceLocator
{
    /// <summary>
    /// The one shared locator. It is null until Init runs, and a later Init replaces it.
    /// </summary>
    private static IServiceLocator instance_;

    public GlobalServiceLocator()
    {
    }
    /// <summary>
    /// Each static property reads instance_ at call time and caches nothing, so after a second Init
    /// it returns the new locator's service.
    /// </summary>
    public static IGameService GameService
    {
        get
        {
            return instance_.GameService;
        }
    }
    
    public static IGameRulesService GameRulesService
    {
        get
        {
            return instance_.GameRulesService;
        }
    }
    
    public static IApplicationService ApplicationService
    {
        get
        {
			return instance_.ApplicationService;
        }
    }
    
    public static IAssetService AssetService
    {
        get
        {
			return instance_.AssetService;
        }
    }
    
    public static ILocalizationService LocalizationService
    {
        get
        {
			return instance_.LocalizationService;
        }
    }
	
    public static IAchievementService AchievementService
    {
        get
        {
            return instance_.AchievementService;
        }
    }
	
    public static ICharacterService CharacterService
    {
        get
        {
            return instance_.CharacterService;
        }
    }
	
    /// <summary>
    /// Keeps the plural name PromotionsService, matching the IServiceLocator property it forwards
    /// to.
    /// </summary>
    public static IPromotionService PromotionsService
    {
        get
        {
			return instance_.PromotionsService;
        }
    }
	
    public static ICustomizationService CustomizationService
    {
        get
        {
            return instance_.CustomizationService;
        }
    }
    
    public static IHouseService HouseService
    {
        get
        {
            return instance_.HouseService;
        }
    }
    
    public static IPetService PetService
    {
        get
        {
            return instance_.PetService;
        }
    }
	
    public static IBackgroundService BackgroundService
    {
        get
        {
            return instance_.BackgroundService;
        }
    }
    
    public static IUserService UserService
    {
        get
        {
            return instance_.UserService;
        }
    }
	
    public static IShopService ShopService
    {
        get
        {
            return instance_.ShopService;
        }
    }
	
    public static ILobbyService LobbyService
    {
        get
        {
            return instance_.LobbyService;
        }
    }
    

    public static IPlatformService PlatformService
    {
        get
        {
            return instance_.PlatformService;
        }
    }

    public static IChatService ChatService
    {
        get
        {
            return instance_.ChatService;
        }
    }

    public static IFriendService FriendService
    {
        get
        {
            return instance_.FriendService;
        }
    }

    public static ICauldronService CauldronService
    {
        get
        {
            return instance_.CauldronService;
        }
    }
    
    public static ILiveTilesService LiveTilesService
    {
        get
        {
            return instance_.LiveTilesService;
        }
    }
    
    public static ITauntService TauntService
    {
        get
        {
            return instance_.TauntService;
        }
    }    
    
    public static IFacebookService FacebookService
    {
        get
        {
            return instance_.FacebookService;
        }
    }    
        
    public static INetworkService NetworkService
    {
        get
        {
            return instance_.NetworkService;
        }
    }

    /// <summary>
    /// Assigns the locator before setting the flag, so code that checks IsReady and then reads a
    /// service finds instance_ already set. A null argument is stored as is and still sets IsReady
    /// to true.
    /// </summary>
    public static void Init(IServiceLocator locatorInstance)
    {
        instance_ = locatorInstance;
        IsReady = true;
    }
    
    /// <summary>
    /// Returns the stored locator itself, which is null before Init.
    /// </summary>
    public static IServiceLocator Instance
    {
        get
        {
            return instance_;
        }
    }

    /// <summary>
    /// Starts false and Init sets it true. Because it is a writable public field, its value alone
    /// does not prove that instance_ is non-null.
    /// </summary>
    public static bool IsReady = false;

}
