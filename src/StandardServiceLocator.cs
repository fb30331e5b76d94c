/*
 * The service locator the game runs with: creates every service in the order DebugServiceLocator
 * does, with the real GameService, the FacebookService, and the Steam platform service on the
 * desktop players.
 */
using UnityEngine;

/// <summary>
/// Creates every service once; it must run before anything asks this locator for a service, since
/// no service here is built lazily.
/// </summary>
public class StandardServiceLocator : IServiceLocator
{
    public StandardServiceLocator(SharedInfoProfile profile, PlatformConfig config)
    {
        // The network service comes first because the game, user, shop, application, lobby, chat,
        // promotion, friend and cauldron services below all take it when they are built.
        networkService_ = new TOSNetworkService(profile, new BMG.ServiceLogger("Network"));
        gameRulesService_ = new GameRulesService();
        // The logger names carry Unity rich-text color tags, so their bracketed prefix shows in
        // color in the console.
        gameService_ = new GameService(networkService_, new BMG.ServiceLogger("<color=orange>GameService</color>"));
        localizationService_ = new LocalizationService();
        achievementService_ = new AchievementService();
        characterService_ = new CharacterService();
        customizationService_ = new CustomizationService();
        petService_ = new PetService();
        backgroundService_ = new BackgroundService(config);
        houseService_ = new HouseService();
        userService_ = new UserService(networkService_, profile, new BMG.ServiceLogger("User"), config);
        shopService_ = new ShopService(networkService_, profile, config, new BMG.ServiceLogger("Shop"));
        assetService_ = new AssetService(profile, config, new BMG.ServiceLogger("<color=teal>AssetService</color>"));
        // Needs assetService_, so it has to stay after the asset service's line.
        applicationService_ = new ApplicationService(profile, assetService_, networkService_);
        lobbyService_ = new LobbyService(networkService_);
        chatService_ = new ChatService(networkService_);
        promotionsService_ = new PromotionService(networkService_);
        friendService_ = new FriendService(networkService_);
        cauldronService_ = new CauldronService(networkService_);
        liveTilesService_ = new LiveTilesService();
        tauntService_ = new TauntService(new BMG.ServiceLogger("<color=lightblue>TauntService</color>"));
        facebookService_ = new FacebookService(profile, new BMG.ServiceLogger("Facebook"));

        // Only the Windows and macOS standalone players get a platform service; the editor and
        // every other platform leave platformService_ as this constructor found it.
        if (Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
            platformService_ = new SteamPlatformService();
    }
}
