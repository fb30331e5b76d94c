/// <summary>
/// Holds one reference per game service in a protected field and exposes each through a read-only
/// property, so only a derived locator can fill the fields while other code can only read them.
/// Nothing here assigns any field, so every property returns null until a subclass sets its field.
/// GlobalServiceLocator has a static forwarder for each of these properties. Adding a service
/// therefore means adding a field and property here and a matching forwarder there.
/// </summary>
public abstract class IServiceLocator
{
    protected INetworkService       networkService_;
    protected IApplicationService   applicationService_;
    protected IGameService          gameService_;
    protected IGameRulesService     gameRulesService_;
    protected IAssetService         assetService_;
    protected ILocalizationService  localizationService_;
    protected IAchievementService   achievementService_;
    protected ICharacterService     characterService_;
    protected IPromotionService     promotionsService_;
    protected ICustomizationService customizationService_;
    protected IPetService           petService_;
    protected IBackgroundService    backgroundService_;
    protected IHouseService         houseService_;
    protected IUserService          userService_;
    protected IShopService          shopService_;
    protected ILobbyService         lobbyService_;
    protected IPlatformService      platformService_;
    protected IChatService          chatService_;
    protected IFriendService        friendService_;
    protected ICauldronService      cauldronService_;
    protected ILiveTilesService		liveTilesService_;
    protected ITauntService         tauntService_;
    protected IFacebookService      facebookService_;

    public INetworkService NetworkService
    {
        get
        {
            return networkService_;
        }
    }
    
    public IApplicationService ApplicationService
    {
        get
        {
            return applicationService_;
        }
    }
    
    public IGameService GameService
    {
        get
        {
            return gameService_;
        }
    }
    
    public IGameRulesService GameRulesService
    {
        get
        {
            return gameRulesService_;
        }
    }
    
    public IAssetService AssetService
    {
        get
        {
            return assetService_;
        }
    }
    
    public ILocalizationService LocalizationService
    {
        get
        {
            return localizationService_;
        }
    }
	
    public IAchievementService AchievementService
    {
        get
        {
            return achievementService_;
        }
    }
	
    public ICharacterService CharacterService
    {
        get
        {
            return characterService_;
        }
    }
	
    public IPromotionService PromotionsService
    {
        get
        {
            return promotionsService_;
        }
    }
	
    public ICustomizationService CustomizationService
    {
        get
        {
            return customizationService_;
        }
    }
	
	public IPetService PetService
    {
        get
        {
            return petService_;
        }
    }
	
    public IBackgroundService BackgroundService
    {
        get
        {
            return backgroundService_;
        }
    }
    
    public IHouseService HouseService
    {
        get
        {
            return houseService_;
        }
    }
    
    public IUserService UserService
    {
        get
        {
            return userService_;
        }
    }

    public IShopService ShopService
    {
        get
        {
            return shopService_;
        }
    }

    public ILobbyService LobbyService
    {
        get
        {
            return lobbyService_;
        }
    }
    

    public IPlatformService PlatformService
    {
        get
        {
            return platformService_;
        }
    }

    public IChatService ChatService
    {
        get
        {
            return chatService_;
        }
    }

    public IFriendService FriendService
    {
        get
        {
            return friendService_;
        }
    }

    public ICauldronService CauldronService
    {
        get
        {
            return cauldronService_;
        }
    }

    public ILiveTilesService LiveTilesService
    {
        get
        {
            return liveTilesService_;
        }
    }
    
    public ITauntService TauntService
    {
        get
        {
            return tauntService_;
        }
    }
    
    public IFacebookService FacebookService
    {
        get
        {
            return facebookService_;
        }
    }
}
