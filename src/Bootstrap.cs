/*
 * The game's start, on the Loading scene: keeps itself, and the navigation and the service glue that
 * its scene holds, across scenes; builds the platform settings and the service locator, loads each
 * service's data through the asset service, hands out the game rules, marks the services initialized
 * and polls the network every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RSG;
using TypeReferences;
using UnityEngine;

/// <summary>
/// Awake has to finish before any other object reads GlobalServiceLocator, because it builds the
/// locator from the SharedInfoProfile asset and a PlatformConfig. Start then awaits each load in
/// turn: the language list, the string table for the current UI language, and then the XML data
/// files one by one, raising a progress event after each. Only once every file has been awaited are
/// the game rules handed to the user, lobby and game services and initialization flagged complete.
/// Update runs every frame from the start, so network polling does not wait for loading.
/// </summary>
public class Bootstrap : MonoBehaviour
{
    [Tooltip("The Service Locator the game will use. Leave as None to use the standard locator.")]
    [ClassExtends(typeof(IServiceLocator))]
    public ClassTypeReference CustomServiceLocator;

    private const string GAME_LANGUAGES_FILE = "XMLData/GameLanguages.xml";

    private void Awake()
    {
        // Kept across scene loads so Update keeps polling the network and the login and language
        // handlers stay subscribed.
        DontDestroyOnLoad(gameObject);

        SharedInfoProfile profile = Resources.Load<SharedInfoProfile>("SharedInfoProfile");
        PlatformConfig config = new PlatformConfig();
        // iOS and Android get their own stores, and every other runtime, the editor included, gets
        // a NullStore and reports WEB.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                config.Store = new AppleStore(this, profile.AppleStoreRedeemURL, profile.Environment);
                config.Platform = Client.Platform.IOS;
                break;
            case RuntimePlatform.Android:
                config.Store = new GooglePlayStore(this, profile.GooglePlayStoreRedeemURL, profile.Environment);
                config.Platform = Client.Platform.ANDROID;
                break;
            default:
                config.Store = new NullStore();
                config.Platform = Client.Platform.WEB;
                break;
        }
        // Assets are read only from the streaming assets folder, with the cache kept under
        // persistent data.
        config.LocalAssetsOnly = true;
        config.LocalAssetDirectory = Application.streamingAssetsPath;
        config.AssetCacheDirectory = Path.Combine(Application.persistentDataPath, "AssetCache");
        config.NativeTextureExtension = string.Empty;
        config.AudioType = AudioType.WAV;

        // The ClassTypeReference converts to null when the field is left as None, which selects
        // the standard locator. A custom type needs a public constructor taking the profile and
        // then the config, the order Activator.CreateInstance passes them in.
        Type locatorType = CustomServiceLocator;
        GlobalServiceLocator.Init(locatorType != null
            ? (IServiceLocator)Activator.CreateInstance(locatorType, profile, config)
            : new StandardServiceLocator(profile, config));
        GlobalServiceLocator.ApplicationService.VersionInfo = new VersionInfo { major = 1, minor = 0, patch = 0, build = 1, tag = "local" };
        GlobalServiceLocator.ApplicationService.AutoBugReportEnabled = profile.AutoBugReportingEnabled;
        // Subscribed in Awake so these handlers are in place before any loading starts.
        GlobalServiceLocator.UserService.OnLoginCompleted += HandleLoginCompleted;
        GlobalServiceLocator.UserService.OnUILanguageSettingChanged += HandleUILanguageSettingChanged;
    }

    private IEnumerator Start()
    {
        // The scene's other objects are all awake by now.
        Keep<NavigationController>();
        // When no such object exists in the scene, nothing is kept.
        Keep<InterServiceCommunicationController>();

        yield return GlobalServiceLocator.AssetService.Initialize();

        ILocalizationService localization = GlobalServiceLocator.LocalizationService;
        // Waited on before the string table, and the table's filename comes from the current UI
        // language id.
        yield return new WaitForPromise<byte[]>(LoadBytes(GAME_LANGUAGES_FILE, localization.LoadGameLanguages));
        yield return new WaitForPromise<byte[]>(LoadBytes(localization.GetStringTableFilename(localization.GetUILanguageId()), localization.Load));

        Dictionary<string, ILoaded<XmlDocument>> dataFiles = new Dictionary<string, ILoaded<XmlDocument>>
        {
            { "XMLData/GameRules.xml", GlobalServiceLocator.GameRulesService },
            { "XMLData/Characters.xml", GlobalServiceLocator.CharacterService },
            { "XMLData/Customization.xml", GlobalServiceLocator.CustomizationService },
            { "XMLData/Pets.xml", GlobalServiceLocator.PetService },
            { "XMLData/Backgrounds.xml", GlobalServiceLocator.BackgroundService },
            { "XMLData/Houses.xml", GlobalServiceLocator.HouseService },
            { "XMLData/Shop.xml", GlobalServiceLocator.ShopService },
            { "XMLData/Achievements.xml", GlobalServiceLocator.AchievementService },
            { "XMLData/Promotions.xml", GlobalServiceLocator.PromotionsService },
            { "XMLData/Cauldron.xml", GlobalServiceLocator.CauldronService },
            { "XMLData/LiveTiles.xml", GlobalServiceLocator.LiveTilesService },
            { "XMLData/Taunts.xml", GlobalServiceLocator.TauntService }
        };
        int loaded = 0;
        foreach (KeyValuePair<string, ILoaded<XmlDocument>> file in dataFiles)
        {
            yield return new WaitForPromise<string>(LoadXml(file.Key, file.Value));
            // Progress is files loaded over total: with 12 files it reports 3/12 = 0.25 after the
            // third. The float cast keeps the division from being integer division, which would
            // report 0 until the last file.
            GlobalServiceLocator.ApplicationService.RaiseOnPreloadProgress(file.Key, (float)++loaded / dataFiles.Count);
        }

        // Reached only after every data file has been awaited, so the rules service has had its
        // document.
        GameRules rules = GlobalServiceLocator.GameRulesService.GetGameRules();
        GlobalServiceLocator.UserService.SetGameRules(rules);
        GlobalServiceLocator.LobbyService.SetGameRules(rules);
        GlobalServiceLocator.GameService.SetGameRules(rules);
        // Set last, after every service has its rules.
        GlobalServiceLocator.ApplicationService.SetServiceInitializationComplete(true);
    }

    private void Update()
    {
        GlobalServiceLocator.NetworkService.Poll();
    }

    private void Keep<T>() where T : MonoBehaviour
    {
        // FindObjectOfType returns one active object of type T, so any further instances are not
        // kept.
        T component = FindObjectOfType<T>();
        if (component != null)
        {
            DontDestroyOnLoad(component.gameObject);
        }
    }

    private IPromise<byte[]> LoadBytes(string filename, Action<byte[]> load)
    {
        return GlobalServiceLocator.AssetService.GetBytes(filename, this)
            .Then(load)
            .Catch(ex => Debug.LogException(ex));
    }

    private IPromise<string> LoadXml(string filename, ILoaded<XmlDocument> service)
    {
        return GlobalServiceLocator.AssetService.GetText(filename, this)
            .Then(text =>
            {
                XmlDocument document = new XmlDocument();
                // Malformed text throws here; the exception reaches Catch and is logged, and the
                // service's Load is not called.
                document.LoadXml(text);
                service.Load(document);
            })
            .Catch(ex => Debug.LogException(ex));
    }

    private void HandleLoginCompleted()
    {
        GlobalServiceLocator.ShopService.SetUsername(GlobalServiceLocator.UserService.UserInfo.Username);
    }

    private void HandleUILanguageSettingChanged(int languageId)
    {
        // Not awaited: the new string table is applied whenever its load resolves.
        LoadBytes(GlobalServiceLocator.LocalizationService.GetStringTableFilename(languageId), GlobalServiceLocator.LocalizationService.Load);
    }
}
