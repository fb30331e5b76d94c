/*
 * Drives the settings panel. Start waits for services; in the Login scene it copies each stored
 * PlayerPrefs value into the user service's settings and tells the localization service about a
 * queue or UI language that differs from its current one. It then copies the settings onto the
 * toggles and sliders and subscribes to user service events. The properties keep a local copy of
 * each value and forward only real changes to the user service. InitializeDropdowns builds the two
 * dropdowns, whose listeners write back through QueueLanguage and TutorialBehavior. Settings are
 * saved through the user service on disable and again on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : UIController {
  /// <summary>
  /// Pairs a dropdown position with the language it shows; only queue-active languages are listed,
  /// so a position differs from the language's place in the full list.
  /// </summary>
  private class QueueLanguageDropdownMapper {
    public int Index;
    public GameLanguageData Language;
    public QueueLanguageDropdownMapper(int index, GameLanguageData language) {
      Index = index;
      Language = language;
    }
  }

  public ToggleCustomClick MusicEnabledToggle;
  public ToggleCustomClick SoundEffectsEnabledToggle;
  public Slider MusicVolumeSlider;
  public Slider SoundEffectsVolumeSlider;
  public ToggleCustomClick ChatFilterEnabledToggle;
  public ToggleCustomClick HideCustomizationsEnabledToggle;
  public ToggleCustomClick ClassicSkinsOnlyEnabledToggle;
  public ToggleCustomClick HidePetsEnabledToggle;
  public ToggleCustomClick FullscreenEnabledToggle;
  /// <summary>
  /// Rebuilt on every PopulateQueueLanguageDropdown call; option i matches queueLanguageMapper
  /// entry i.
  /// </summary>
  public TMP_Dropdown queueLanguageDropdown;
  public TMP_Dropdown tutorialBehaviorDropdown;
  /// <summary>
  /// Turned on while the dropdowns are built, then shown or hidden by InitializeDropdowns depending
  /// on scene, party and ranked queue state.
  /// </summary>
  public GameObject queueLanguageGO;
  /// <summary>
  /// Hidden every time this component is enabled.
  /// </summary>
  public GameObject tutorialGO;
  /// <summary>
  /// Hidden at the end of Start, whatever the fullscreen toggle shows.
  /// </summary>
  public GameObject fullscreenGO;

  /// <summary>
  /// Backing fields hold the last values pushed to the user service; each setter compares against
  /// them so an unchanged value causes no service call.
  /// </summary>
  private bool musicEnabled_;
  private bool soundEffectsEnabled_;
  private float musicVolume_;
  private float soundEffectsVolume_;
  private bool chatFilterEnabled_;
  private bool hideCustomizationsEnabled_;
  private bool classicSkinsOnlyEnabled_;
  private bool hidePetsEnabled_;
  /// <summary>
  /// A dropdown position, not a language id; the id is looked up through queueLanguageMapper.
  /// </summary>
  private int queueLanguage_;
  private int uiLanguage_;
  private int tutorialBehavior_;
  /// <summary>
  /// Entry order follows the dropdown options, so a dropdown value can index this list directly.
  /// </summary>
  private List<QueueLanguageDropdownMapper> queueLanguageMapper = new List<QueueLanguageDropdownMapper>();
  private bool fullscreenEnabled_;

  /// <summary>
  /// Every PlayerPrefs key read in Start is this prefix followed by the name of a UserSettings.Type
  /// value.
  /// </summary>
  private readonly string KEY_PREFIX = UserSettings.USER_SETTING_KEY_PREFIX;

  //-----------------------------------------------------------------------------
  private IEnumerator Start() {
    // Start runs as a coroutine so nothing below touches GlobalServiceLocator before the services
    // are ready.
    yield return new WaitForServiceInitialization();

    // Stored preferences are read only in the Login scene; in any other scene the settings already
    // held by the user service are shown as they are.
    if (GlobalServiceLocator.ApplicationService.CurrentScene == Scene.Login) {
      UserSettings userSettings = GlobalServiceLocator.UserService.Settings;

      // Each key is checked with HasKey so a missing preference leaves the current setting alone
      // instead of taking PlayerPrefs' default. Booleans are stored as ints: 0 gives false, any
      // other value true.
      if (PlayerPrefs.HasKey(KEY_PREFIX + UserSettings.Type.MusicMuted.ToString())) {
        userSettings.MusicMuted = Convert.ToBoolean(PlayerPrefs.GetInt(KEY_PREFIX + UserSettings.Type.MusicMuted.ToString()));
      }
      if (PlayerPrefs.HasKey(KEY_PREFIX + UserSettings.Type.SoundEffectsMuted.ToString())) {
        userSettings.SoundEffectsMuted = Convert.ToBoolean(PlayerPrefs.GetInt(KEY_PREFIX + UserSettings.Type.SoundEffectsMuted.ToString()));
      }
      // Volumes are stored as floats, so they are read with GetFloat rather than converted.
      if (PlayerPrefs.HasKey(KEY_PREFIX + UserSettings.Type.MusicVolume.ToString())) {
        userSettings.MusicVolume = PlayerPrefs.GetFloat(KEY_PREFIX + UserSettings.Type.MusicVolume.ToString());
      }
      if (PlayerPrefs.HasKey(KEY_PREFIX + UserSettings.Type.SoundEffectsVolume.ToString())) {
        userSettings.SoundEffectsVolume = PlayerPrefs.GetFloat(KEY_PREFIX + UserSettings.Type.SoundEffectsVolume.ToString());
      }
      if (PlayerPrefs.HasKey(KEY_PREFIX + UserSettings.Type.ChatFilterEnabled.ToString())) {
        userSettings.ChatFilterEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(KEY_PREFIX + UserSettings.Type.ChatFilterEnabled.ToString()));
      }
      if (PlayerPrefs.HasKey(KEY_PREFIX + UserSettings.Type.ClassicSkinsOnlyEnabled.ToString())) {
        userSettings.ClassicSkinsOnlyEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(KEY_PREFIX + UserSettings.Type.ClassicSkinsOnlyEnabled.ToString()));
      }
      if (PlayerPrefs.HasKey(KEY_PREFIX + UserSettings.Type.HidePetsEnabled.ToString())) {
        userSettings.HidePetsEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(KEY_PREFIX + UserSettings.Type.HidePetsEnabled.ToString()));
      }
      if (PlayerPrefs.HasKey(KEY_PREFIX + UserSettings.Type.HideCustomizationsEnabled.ToString())) {
        userSettings.HideCustomizationsEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(KEY_PREFIX + UserSettings.Type.HideCustomizationsEnabled.ToString()));
      }
      if (PlayerPrefs.HasKey(KEY_PREFIX + UserSettings.Type.TutorialBehavior.ToString())) {
        userSettings.TutorialBehavior = PlayerPrefs.GetInt(KEY_PREFIX + UserSettings.Type.TutorialBehavior.ToString());
      }
      // A queue language preference updates the user settings and, only if it differs from the
      // localization service's current id, the localization service too.
      if (PlayerPrefs.HasKey(KEY_PREFIX + UserSettings.Type.QueueLanguage.ToString())) {
        int queueLanguagePref = PlayerPrefs.GetInt(KEY_PREFIX + UserSettings.Type.QueueLanguage.ToString());
        userSettings.QueueLanguage = queueLanguagePref;

        if (queueLanguagePref != GlobalServiceLocator.LocalizationService.GetQueueLanguageId()) {
          GlobalServiceLocator.LocalizationService.SetQueueLanguage(queueLanguagePref);
        }
      }
      // Same pattern as the queue language, using the UI language id getter and setter.
      if (PlayerPrefs.HasKey(KEY_PREFIX + UserSettings.Type.UILanguage.ToString())) {
        int uiLanguagePref = PlayerPrefs.GetInt(KEY_PREFIX + UserSettings.Type.UILanguage.ToString());
        userSettings.UILanguage = uiLanguagePref;

        if (uiLanguagePref != GlobalServiceLocator.LocalizationService.GetUILanguageId()) {
          GlobalServiceLocator.LocalizationService.SetUILanguageId(uiLanguagePref);
        }
      }
    }

    // Has to be done after refreshing. Otherwise the event will fire to soon with current user settings
    RefreshSettings();
    // The fullscreen toggle mirrors the real screen state, not a stored setting.
    FullscreenEnabledToggle.isOn = Screen.fullScreen;

    // Hook event handlers
    MusicEnabledToggle.OnToggleClicked += OnToggleClick;
    SoundEffectsEnabledToggle.OnToggleClicked += OnToggleClick;
    ChatFilterEnabledToggle.OnToggleClicked += OnToggleClick;
    HideCustomizationsEnabledToggle.OnToggleClicked += OnToggleClick;
    ClassicSkinsOnlyEnabledToggle.OnToggleClicked += OnToggleClick;
    HidePetsEnabledToggle.OnToggleClicked += OnToggleClick;

    fullscreenGO.SetActive(false);

    // These subscriptions keep the panel in step with later user service changes and are removed
    // in OnDestroy.
    GlobalServiceLocator.UserService.OnEffectsMutedSettingChanged      += HandleOnEffectsMutedSettingChanged;
    GlobalServiceLocator.UserService.OnMusicMutedSettingChanged        += HandleOnMusicMutedSettingChanged;
    GlobalServiceLocator.UserService.OnUserSettingsInformationReceived += HandleOnUserSettingsInformationReceived;
  }

  /// <summary>
  /// tutorialGO may be unassigned, so it is checked before being hidden.
  /// </summary>
  private void OnEnable() {
    if (tutorialGO != null) {
      tutorialGO.SetActive(false);
    }
  }

  //-----------------------------------------------------------------------------
  private void OnDisable() {
    // Save settings to PlayerPrefs once this plugin is disabled
    GlobalServiceLocator.UserService.SaveSettings();
  }

  //-----------------------------------------------------------------------------
  private void OnDestroy() {
    // Save settings to PlayerPrefs once this plugin is disabled
    GlobalServiceLocator.UserService.SaveSettings();

    // Removing a handler that was never added, for example if the object is destroyed before Start
    // finished waiting, leaves a C# event unchanged.
    GlobalServiceLocator.UserService.OnEffectsMutedSettingChanged      -= HandleOnEffectsMutedSettingChanged;
    GlobalServiceLocator.UserService.OnMusicMutedSettingChanged        -= HandleOnMusicMutedSettingChanged;
    GlobalServiceLocator.UserService.OnUserSettingsInformationReceived -= HandleOnUserSettingsInformationReceived;
  }

  #region Setting conditional values
  /// <summary>
  /// The panel stores "enabled" but the service stores "muted", so the value is inverted: setting
  /// true calls SetMusicMuted(false).
  /// </summary>
  public bool MusicEnabled {
    get {
      return musicEnabled_;
    }
    set {
      if (musicEnabled_ != value) {
        musicEnabled_ = value;
        GlobalServiceLocator.UserService.SetMusicMuted(!musicEnabled_);
      }
    }
  }

  /// <summary>
  /// Inverted the same way as MusicEnabled.
  /// </summary>
  public bool SoundEffectsEnabled {
    get {
      return soundEffectsEnabled_;
    }
    set {
      if (soundEffectsEnabled_ != value) {
        soundEffectsEnabled_ = value;
        GlobalServiceLocator.UserService.SetSoundEffectsMuted(!soundEffectsEnabled_);
      }
    }
  }

  public float MusicVolume {
    get {
      return musicVolume_;
    }
    set {
      // Round to two decimal points so things don't slide constantly.
      int old = (int)(musicVolume_ * 100);
      // Values are compared after truncating to hundredths: with a stored 0.504, a new 0.509 gives
      // 50 both times and is ignored, while 0.51 gives 51 and is stored and forwarded.
      int cur = (int)(value * 100);
      if (old != cur) {
        musicVolume_ = value;
        GlobalServiceLocator.UserService.SetMusicVolume(musicVolume_);
      }
    }
  }

  public float SoundEffectsVolume {
    get {
      return soundEffectsVolume_;
    }
    set {
      // Round to two decimal points so things don't slide constantly.
      int old = (int)(soundEffectsVolume_ * 100);
      // Same hundredths check as MusicVolume: 0.7 to 0.705 both give 70, so no call is made.
      int cur = (int)(value * 100);
      if (old != cur) {
        soundEffectsVolume_ = value;
        GlobalServiceLocator.UserService.SetSoundEffectsVolume(soundEffectsVolume_);
      }
    }
  }

  public bool ChatFilterEnabled {
    get {
      return chatFilterEnabled_;
    }
    set {
      if (chatFilterEnabled_ != value) {
        chatFilterEnabled_ = value;
        GlobalServiceLocator.UserService.SetChatFilterEnabled(chatFilterEnabled_);
      }
    }
  }

  public bool HideCustomizationsEnabled {
    get {
      return hideCustomizationsEnabled_;
    }
    set {
      if (hideCustomizationsEnabled_ != value) {
        hideCustomizationsEnabled_ = value;
        GlobalServiceLocator.UserService.SetHideCustomizationsEnabled(hideCustomizationsEnabled_);
      }
    }
  }

  public bool ClassicSkinsOnlyEnabled {
    get {
      return classicSkinsOnlyEnabled_;
    }
    set {
      if (classicSkinsOnlyEnabled_ != value) {
        classicSkinsOnlyEnabled_ = value;
        GlobalServiceLocator.UserService.SetClassicSkinsOnlyEnabled(classicSkinsOnlyEnabled_);
      }
    }
  }

  public bool HidePetsEnabled {
    get {
      return hidePetsEnabled_;
    }
    set {
      if (hidePetsEnabled_ != value) {
        hidePetsEnabled_ = value;
        GlobalServiceLocator.UserService.SetHidePetsEnabled(hidePetsEnabled_);
      }
    }
  }

  /// <summary>
  /// Takes a dropdown position; the setter maps it to a language id before telling both the user
  /// service and the localization service.
  /// </summary>
  public int QueueLanguage {
    get {
      return queueLanguage_;
    }
    set {
      if (queueLanguage_ != value) {
        queueLanguage_ = value;
        // Arriving to Settings dropdown, item 0 is set which takes us through this. When user touches this, set user settings and localization.
        if (queueLanguageMapper[queueLanguage_] != null) {
          int id = queueLanguageMapper[queueLanguage_].Language.id;
          // An id of 0 is replaced by the English default constant before either service is told.
          if (id == 0) {
            id = LocalizationService.DEFAULT_LANGUAGE_ENGLISH;
          }
          GlobalServiceLocator.UserService.SetQueueLanguage(id);
          GlobalServiceLocator.LocalizationService.SetQueueLanguage(id);
        }
      }
    }
  }

  /// <summary>
  /// Forwards the raw value to the user service only; unlike Start, it does not call the
  /// localization service.
  /// </summary>
  public int UILanguage {
    get {
      return uiLanguage_;
    }
    set {
      if (uiLanguage_ != value) {
        uiLanguage_ = value;
        GlobalServiceLocator.UserService.SetUILanguage(uiLanguage_);
      }
    }
  }

  /// <summary>
  /// Holds a dropdown position, which is also the value sent to the user service: 0, 1 or 2 for the
  /// three options built below.
  /// </summary>
  public int TutorialBehavior {
    get {
      return tutorialBehavior_;
    }
    set {
      if (tutorialBehavior_ != value) {
        tutorialBehavior_ = value;
        GlobalServiceLocator.UserService.SetTutorialBehavior(tutorialBehavior_);
      }
    }
  }

  /// <summary>
  /// Applies straight to Screen.fullScreen and does not go through the user service.
  /// </summary>
  public bool FullscreenEnabled {
    get {
      return fullscreenEnabled_;
    }
    set {
      if (fullscreenEnabled_ != value) {
        fullscreenEnabled_ = value;
        Screen.fullScreen = value;
      }
    }
  }

  #endregion


  /// <summary>
  /// The language option is offered only in the error, login and home scenes, and in Home it is
  /// hidden while the player is in a party or in the ranked queue. Both dropdowns are populated
  /// even when the row ends up hidden.
  /// </summary>
  public void InitializeDropdowns() {
    Scene scene = GlobalServiceLocator.ApplicationService.CurrentScene;
    queueLanguageGO.SetActive(true);

    bool showLanguageOption = (scene == Scene.ErrorScene || scene == Scene.Login || scene == Scene.Home);

    if (showLanguageOption && scene == Scene.Home) {
      if (GlobalServiceLocator.FriendService.InParty) {
        showLanguageOption = false;
      }
      if (GlobalServiceLocator.LobbyService.IsInRankedQueue) {
        showLanguageOption = false;
      }
    }

    PopulateQueueLanguageDropdown();
    PopulateTutorialBehaviorDropdown();

    queueLanguageGO.SetActive(showLanguageOption);
  }

  //-----------------------------------------------------------------------------
  private void PopulateQueueLanguageDropdown() {
    // Old listeners are removed first so that clearing options and setting the value below does
    // not run QueueLanguage through a stale listener; a new one is added at the end.
    queueLanguageDropdown.onValueChanged.RemoveAllListeners();
    queueLanguageDropdown.ClearOptions();
    queueLanguageMapper.Clear();

    IList<GameLanguageData> languageInfo = GlobalServiceLocator.LocalizationService.GetAllGameLanguageData();
    List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();

    // Counts only languages actually added, so it equals the option's position: with A active, B
    // inactive, C active, A gets 0 and C gets 1.
    int optionIndex = 0;
    foreach (var language in languageInfo) {
      // Only add languages explicitly flagged as 'Queue Active' to the dropdown options
      if (language.QueueActive) {
        TMP_Dropdown.OptionData optionData = new TMP_Dropdown.OptionData(language.Text);
        QueueLanguageDropdownMapper mapper = new QueueLanguageDropdownMapper(optionIndex, language);

        queueLanguageMapper.Add(mapper);
        options.Add(optionData);
        ++optionIndex;
      }
    }

    queueLanguageDropdown.AddOptions(options);

    if (GlobalServiceLocator.UserService != null && GlobalServiceLocator.UserService.Settings != null) {
      int queueLanguageSelection = GlobalServiceLocator.UserService.Settings.QueueLanguage;
      // If several entries share the saved id, the last one wins; if none matches, the dropdown
      // keeps its default position and QueueLanguage is not set.
      QueueLanguageDropdownMapper mapper = queueLanguageMapper.FindLast(delegate (QueueLanguageDropdownMapper a) { return a.Language.id == queueLanguageSelection; });
      if (mapper != null) {
        queueLanguageDropdown.value = mapper.Index;
        // QueueLanguage starts at 0, so a saved language at position 0 causes no service calls
        // here, while any other position forwards its id to both services.
        QueueLanguage = mapper.Index;
      }
    }

    // The listener ignores its argument and reads the dropdown's current value.
    queueLanguageDropdown.onValueChanged.AddListener((int a) => { QueueLanguage = queueLanguageDropdown.value; });
  }
  
  //-----------------------------------------------------------------------------
  private void PopulateTutorialBehaviorDropdown() {
    tutorialBehaviorDropdown.onValueChanged.RemoveAllListeners();
    tutorialBehaviorDropdown.ClearOptions();

    List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
    // Builds three options whose labels come from l10n keys GUI_SETTINGS_SHOW_TIPS_0 to
    // GUI_SETTINGS_SHOW_TIPS_2.
    for (int i = 0; i < 3; ++i) {
      TMP_Dropdown.OptionData optionData = new TMP_Dropdown.OptionData(l10n(string.Format("GUI_SETTINGS_SHOW_TIPS_{0}", i)));
      options.Add(optionData);
    }

    tutorialBehaviorDropdown.AddOptions(options);

    if (GlobalServiceLocator.UserService != null && GlobalServiceLocator.UserService.Settings != null) {
      int tutorialBehaviorSelection = GlobalServiceLocator.UserService.Settings.TutorialBehavior;
      // The saved value must be 0 to 2; indexing options outside that range throws rather than
      // returning null.
      if (tutorialBehaviorDropdown.options[tutorialBehaviorSelection] != null) {
        tutorialBehaviorDropdown.value = tutorialBehaviorSelection;
        TutorialBehavior = tutorialBehaviorSelection;
      }
    }

    // Wired after the initial value is set, so setting the value above does not run through this
    // listener.
    tutorialBehaviorDropdown.onValueChanged.AddListener((int a) => { TutorialBehavior = tutorialBehaviorDropdown.value; });
  }

  #region Button click event handlers
  /// <summary>
  /// Shared by all six toggles; the toggle argument is not used.
  /// </summary>
  public void OnToggleClick(ToggleCustomClick toggle) {
    PlaySound("Sound/Common/ClickSound");
  }

  public void OnViewRolesButtonClick() {
    PlaySound("Sound/Common/ClickSound");
    // The URL is a localized string, so each language can point to its own page.
    string url = l10n("GUI_URL_VIEW_ROLES");
    NavigateToUrl(url);
  }

  public void OnHelpButtonClick() {
    PlaySound("Sound/Common/ClickSound");
    string url = l10n("GUI_URL_VIEW_HELP");
    NavigateToUrl(url);
  }

  public void OnReportBugButtonClick() {
    PlaySound("Sound/Common/ClickSound");
    string url = l10n("GUI_URL_REPORT_BUG");
    NavigateToUrl(url);
  }

  private void NavigateToUrl(string url) {
    // A null or empty localized URL opens nothing.
    if (!String.IsNullOrEmpty(url)) {
      Application.OpenURL(url);
    }
  }
  #endregion

  #region Event handlers

  private void RefreshSettings() {
    UserSettings userSettings = GlobalServiceLocator.UserService.Settings;

    #region Apply user settings to menu values
    // Muted flags are inverted for the "enabled" toggles.
    MusicEnabledToggle.isOn             = !userSettings.MusicMuted;
    SoundEffectsEnabledToggle.isOn      = !userSettings.SoundEffectsMuted;
    // normalizedValue maps the stored 0 to 1 volume onto the slider's range: on a 0 to 10 slider,
    // 0.3 sets the value to 3.
    MusicVolumeSlider.normalizedValue   = userSettings.MusicVolume;
    SoundEffectsVolumeSlider.normalizedValue = userSettings.SoundEffectsVolume;
    ChatFilterEnabledToggle.isOn        = userSettings.ChatFilterEnabled;
    HideCustomizationsEnabledToggle.isOn     = userSettings.HideCustomizationsEnabled;
    ClassicSkinsOnlyEnabledToggle.isOn  = userSettings.ClassicSkinsOnlyEnabled;
    HidePetsEnabledToggle.isOn          = userSettings.HidePetsEnabled;
    #endregion
  }

  /// <summary>
  /// Re-applies all settings to the controls when the user service reports fresh settings.
  /// </summary>
  private void HandleOnUserSettingsInformationReceived() {
    RefreshSettings();
  }

  /// <summary>
  /// The volume slider is locked while its channel is muted.
  /// </summary>
  private void HandleOnMusicMutedSettingChanged(bool isMuted) {
    MusicVolumeSlider.interactable = !isMuted;
  }

  private void HandleOnEffectsMutedSettingChanged(bool isMuted) {
    SoundEffectsVolumeSlider.interactable = !isMuted;
  }
  #endregion
}
