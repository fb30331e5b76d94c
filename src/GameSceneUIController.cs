/*
 * Runs the in-game screen of a multiplayer social-deduction match: it turns game-service events
 * into panel, music, timer and header-message changes, and turns the local player's clicks into
 * service calls such as naming, voting, targeting, judging, reporting and taunting. Start waits
 * until the service has a game mode, then caches ActiveGameState, subscribes the handlers and
 * builds the per-phase timer table. Every handler reads that shared state at the moment its event
 * fires. Death and lynch announcements run as coroutines that chain last will, death note and role
 * reveal with fixed waits, and only then mark the player as in the graveyard. OnDestroy removes
 * the service subscriptions again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.U2D;
using UnityEngine.Events;
using UnityEngine.Purchasing;

/// <summary>
/// Unity UI controller for the game scene. The inspector fields are the prefabs, panels and labels
/// that the event handlers below switch on, fill or instantiate under this object's RectTransform.
/// </summary>
public class GameSceneUIController : UIController {
  public GameObject BugReportPrefab;
  public BurgerMenuController BurgerMenu;
  public ReportPlayerController ReportPlayerPrefab;

  [Header("Header Message")]
  public Color PlayerNameColor;
  public TextMeshProUGUI SimpleNoticeLabel;

  [Header("Pick Names")]
  public GameObject PickNamesPanel;
  public TMP_InputField PickNamesInput;
  public TimedBehavior PickNamesTimer;

  [Header("Role Reveal")]
  public RoleRevealController RoleRevealPanel;

  [Header("User Panel")]
  public TextMeshProUGUI PlayerName;
  public TextMeshProUGUI PlayerRole;

  [Header("Role List")]
  public GameObject RoleListContainer;
  public GameObject RoleListItemPrefab;

  [Header("Role Card")]
  public RoleCardController RoleCard;
  public TextMeshProUGUI RoleNameLabel;

  [Header("Game")]
  public GameObject ScrimPanel;
  public HeaderMessageController HeaderMessage;
  public TimerPanelController TimerPanel;
  public Button LeaveGameButton;
  public RoleActionPanelConfig RoleActionPanelConfig;
  public TextMeshProUGUI DayNumberLabel;
  public SomeoneHasWonController SomeoneHasWonPanel;

  [Header("TargetMenu")]
  public TargetMenuListController TargetMenuController;
  public GameObject TargetMenuContainer;
  public TargetMenuFilterController TargetMenuFilters;
  public SpriteAtlas FactionIconAtlas;

  [Header("Last Will")]
  public GameObject LastWillPanel;
  public LastWillController WhoDiedLastWill;
  public LastWillController MyLastWill;
  public LastWillController OtherLastWill;

  [Header("Death Note")]
  public GameObject DeathNotePanel;
  /// <summary>
  /// Death-note prefab per DeathNoteType; ShowDeathNote picks the prefab by the note type it is
  /// given.
  /// </summary>
  public MurderNoteTypeDictionary DeathNotePrefabs = new MurderNoteTypeDictionary();

  [Header("Chat")]
  public GameObject ChatLogPanel;
  public GameObject ChatLog;
  public ChatController ChatboxController;

  [Header("Judgement")]
  public DefendPanelController DefendPanel;
  public GameObject JudgementPanel;
  public TextMeshProUGUI JudgementPlayerNameLabel;

  [Header("WhoDiedAndHow")]
  public WhoDiedAndHowController WhoDiedAndHowPanel;
  public Animator WhoDiedCutout;

  [Header("Ability Menus")]
  public SpriteAtlas RoleAbilityAtlas;
  /// <summary>
  /// Aux ability menu prefabs keyed by the role's AuxAbilityMenu string; InitAuxTargetMenu
  /// instantiates the matching one.
  /// </summary>
  public AuxAbilityMenuDictionary AuxAbilityMenus;
  public SingleTargetMenuController SingleTargetMenu;

  [Header("Panels")]
  public RectTransform RoleDetailsPanel;
  public RectTransform TargetMenuPanel;
  public RectTransform ChatPanel;

  [Header("Pirate")]
  public PirateMenuController PirateAttackPrefab;
  public PirateMenuController PirateDefensePrefab;

  [Header("Taunts")]
  public TauntMenuController TauntMenu;

  /// <summary>
  /// Set once in Start after the game mode exists; handlers rely on it being non-null, so none of
  /// them is subscribed before it is assigned.
  /// </summary>
  protected GameState ActiveGameState;
  /// <summary>
  /// Seconds shown by the timer panel per phase, read from the timing profile in Start; phases
  /// without an entry hide the timer.
  /// </summary>
  protected Dictionary<GameState.Phase, int> PhaseTimers = new Dictionary<GameState.Phase, int>();
  /// <summary>
  /// The death note currently on screen; ShowDeathNote opens no second note while this is set, and
  /// HideDeathNote clears it.
  /// </summary>
  protected DeathNoteController currentDeathNote_;
  protected DeathNoteController myDeathNote_;
  /// <summary>
  /// Leave-game confirmation dialog; its button callback closes it and sets this back to null.
  /// </summary>
  protected DialogController activeDialog_;
  /// <summary>
  /// At most one report dialog exists at a time; a new report request destroys the previous one
  /// first.
  /// </summary>
  protected ReportPlayerController currentReportDialog_;
  /// <summary>
  /// Counts voting phases in the current day; reset in HandleServerOnDayTransition so that only the
  /// first vote of a day shows the "trial will begin" notice.
  /// </summary>
  private int trialCount_ = 0;
  /// <summary>
  /// Instance of the current role's aux ability menu, or null when the role has none; rebuilt on
  /// role info and on role change.
  /// </summary>
  private GameObject auxTargetMenu_;
  /// <summary>
  /// True once the who-died cutout has been moved forward this day, so several deaths trigger
  /// "Next" only once; HandleServerOnDiscussion resets it.
  /// </summary>
  private bool showingWhoDied_;
  /// <summary>
  /// Last-will controllers that already have the save-on-close handler, so showing the same
  /// editable will again does not add a second handler.
  /// </summary>
  private HashSet<LastWillController> lastWillListeners_ = new HashSet<LastWillController>();

  /// <summary>
  /// Coroutine: first waits for service initialization, then polls once per frame until the active
  /// game state has a game mode. Only after that does it cache the state, subscribe to the service
  /// and read the timing profile, because the phase timer values come from the game mode.
  /// </summary>
  private IEnumerator Start() {
    yield return new WaitForServiceInitialization();
    while (GlobalServiceLocator.GameService.ActiveGameState.GameMode == null) {
      yield return null;
    }
    ActiveGameState = GlobalServiceLocator.GameService.ActiveGameState;

    GlobalServiceLocator.GameService.OnGamePhaseChanged += HandleServerOnGamePhaseChanged;
    GlobalServiceLocator.GameService.OnRoleInfo += HandleServerOnRoleInfo;
    GlobalServiceLocator.GameService.OnRoleList += HandleServerOnRoleList;
    GlobalServiceLocator.GameService.OnRoleLotsInfo += HandleServerOnRoleLotsInfo;
    GlobalServiceLocator.GameService.OnFirstDayTransition += HandleServerOnFirstDayTransition;
    GlobalServiceLocator.GameService.OnNight += HandleServerOnNight;
    GlobalServiceLocator.GameService.OnNightTransition += HandleServerOnNightTransition;
    GlobalServiceLocator.GameService.OnDiscussion += HandleServerOnDiscussion;
    GlobalServiceLocator.GameService.OnVoting += HandleServerOnVoting;
    GlobalServiceLocator.GameService.OnDefenseTransition += HandleServerOnDefenseTransition;
    GlobalServiceLocator.GameService.OnStartDefense += HandleServerOnStartDefense;
    GlobalServiceLocator.GameService.OnStartJudgement += HandleServerOnStartJudgement;
    GlobalServiceLocator.GameService.OnGuilty += HandleServerOnGuilty;
    GlobalServiceLocator.GameService.OnInnocent += HandleServerOnInnocent;
    GlobalServiceLocator.GameService.OnTellLastWill += HandleServerTellLastWill;
    GlobalServiceLocator.GameService.OnUserDied += HandleServerOnUserDied;
    GlobalServiceLocator.GameService.OnBroughtBackToLife += HandleServerOnBroughtBackToLife;
    GlobalServiceLocator.GameService.OnRoleChanged += HandleServerOnRoleChanged;
    GlobalServiceLocator.GameService.OnDayTransition += HandleServerOnDayTransition;
    GlobalServiceLocator.GameService.OnPlayerDied += HandleServerOnPlayerDied;
    GlobalServiceLocator.GameService.OnCovenGotNecronomicon += HandleServerOnCovenGotNecronomicon;
    GlobalServiceLocator.GameService.OnPlayerLynched += HandleServerOnPlayerLynched;
    GlobalServiceLocator.GameService.OnFirstDay += HandleServerOnFirstDay;
    GlobalServiceLocator.GameService.OnDay += HandleServerOnDay;
    GlobalServiceLocator.GameService.OnUserVoted += HandleServerOnUserVoted;
    GlobalServiceLocator.GameService.OnUserCanceledVote += HandleServerOnUserCanceledVote;
    GlobalServiceLocator.GameService.OnUserChangedVote += HandleServerOnUserChangedVote;
    GlobalServiceLocator.GameService.OnDeathNote += HandleServerOnDeathNote;
    GlobalServiceLocator.GameService.OnMayorRevealed += HandleServerOnMayorRevealed;
    GlobalServiceLocator.GameService.OnFullMoonNight += HandleServerOnFullMoonNight;
    GlobalServiceLocator.GameService.OnGameOver += HandleServerOnGameOver;
    GlobalServiceLocator.GameService.OnNecronomiconChangedHands += HandleServerOnNecronomiconChangedHands;
    GlobalServiceLocator.GameService.OnUserDisconnected += HandleServerOnUserDisconnected;
    GlobalServiceLocator.GameService.OnJuggernautKills += HandleServerOnJuggernautKills;
    GlobalServiceLocator.GameService.OnDuelTarget += HandleServerOnDuelTarget;
    GlobalServiceLocator.GameService.OnPirateDuel += HandleServerOnPirateDuel;
    GlobalServiceLocator.GameService.OnScrollConsumed += HandleServerOnScrollConsumed;
    GlobalServiceLocator.GameService.OnResurrection += HandleServerOnResurrection;
    GlobalServiceLocator.GameService.OnAbilityTargetsChanged += HandleOnAbilityTargetsChanged;

    // Target-menu clicks from the player list are all routed through HandleOnTargetEvent.
    TargetMenuController.OnTargetEvent += HandleOnTargetEvent;

    // Each phase is added once; the keys are timing-profile names, and the values are the seconds
    // the timer panel starts from when that phase begins.
    PhaseTimers.Add(GameState.Phase.RoleInfo, ActiveGameState.GameMode.TimingProfile["role_info"]);
    PhaseTimers.Add(GameState.Phase.FirstDay, ActiveGameState.GameMode.TimingProfile["first_day"]);
    PhaseTimers.Add(GameState.Phase.Night, ActiveGameState.GameMode.TimingProfile["night"]);
    PhaseTimers.Add(GameState.Phase.Discussion, ActiveGameState.GameMode.TimingProfile["discussion"]);
    PhaseTimers.Add(GameState.Phase.Voting, ActiveGameState.GameMode.TimingProfile["voting"]);
    PhaseTimers.Add(GameState.Phase.Defense, ActiveGameState.GameMode.TimingProfile["defense"]);
    PhaseTimers.Add(GameState.Phase.Judgement, ActiveGameState.GameMode.TimingProfile["judgement"]);
    PhaseTimers.Add(GameState.Phase.LastWords, ActiveGameState.GameMode.TimingProfile["last_words"]);
    PhaseTimers.Add(GameState.Phase.EndGame, ActiveGameState.GameMode.TimingProfile["game_over"]);

    // The name-picking panel opens with its own countdown, pre-filled with the player's saved
    // in-game name.
    PickNamesTimer.ScheduleFor(ActiveGameState.GameMode.TimingProfile["pick_names"]);
    PickNamesPanel.SetActive(true);
    PickNamesInput.text = GlobalServiceLocator.UserService.Selections.inGameName;

    TauntMenu.OnTauntSelected += HandleTauntChosen;

    BurgerMenu.OnLeaveGame.AddListener(HandleLeaveGame);
  }

  /// <summary>
  /// Bound to the name input's text callback; it submits only when Return or keypad Enter went down
  /// this frame, so plain typing does not send anything.
  /// </summary>
  public void HandleUserPickedName(string text) {
    if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {
      SubmitName(text);
    }
  }

  /// <summary>
  /// Button path for the same submission: it reads the field's current text instead of the callback
  /// argument.
  /// </summary>
  public void HandleUserSubmittedName() {
    string text = PickNamesInput.text;
    SubmitName(text);
    PickNamesInput.text = string.Empty;
  }

  /// <summary>
  /// Clears the field before sending, so the typed name is not left in the input after submission.
  /// </summary>
  private void SubmitName(string gameName) {
    PlaySound("Sound/Common/ClickSound");
    PickNamesInput.text = string.Empty;
    GlobalServiceLocator.GameService.PickName(gameName);
  }

  public void HandleGuiltySelected() {
    PlaySound("Sound/Common/ClickSound");
    GlobalServiceLocator.GameService.JudgeGuilty();
  }

  public void HandleInnocentSelected() {
    PlaySound("Sound/Common/ClickSound");
    GlobalServiceLocator.GameService.JudgeInnocent();
  }

  /// <summary>
  /// Central dispatcher for target-menu events. Each case either changes the ability target, voting
  /// or report state on the service, or opens a panel. After the switch, the list is refreshed in
  /// every case, including the already-reported branch, whose break only leaves the switch.
  /// </summary>
  public void HandleOnTargetEvent(TargetEvent evt) {
    switch(evt.EventType) {
      case TargetEventType.Ability:
        if(evt.Target != null) {
          // Captured before SelectTarget so the completion message can tell a first pick from a
          // changed pick.
          bool hadPreviousTarget = ActiveGameState.Me.AbilityTargets.Count != 0;
          SelectTarget(evt.Target);
          // With an aux menu, completion is reported later by the menu's confirm or cancel
          // callbacks set in InitAuxTargetMenu; without one, it is reported here at once.
          if(auxTargetMenu_ != null) {
            AuxAbilityMenuController controller = auxTargetMenu_.GetComponent<AuxAbilityMenuController>();
            controller.SetTarget(evt.Target);
            controller.HadPreviousTarget = hadPreviousTarget;
            controller.Show();
          }
          else {
            OnTargetSelectionCompleted(evt.Target, hadPreviousTarget);
          }
        }
        break;
      case TargetEventType.CancelAbility:
        // Cancel clears the ability target and always reports as a change of mind, passing
        // hadPreviousTarget as true.
        SelectTarget(null);
        OnTargetSelectionCompleted(null, true);
        break;
      case TargetEventType.Vote:
        if(evt.Target != null) {
          GlobalServiceLocator.GameService.VoteForPlayer(evt.Target.Position);
        }
        break;
      case TargetEventType.CancelVote:
        GlobalServiceLocator.GameService.CancelVoteForPlayer();
        break;
      case TargetEventType.LastWill:
        // Opens another player's will read-only and closeable, without send-to-chat.
        ShowLastWill(OtherLastWill, evt.Target, true, true, false);
        break;
      case TargetEventType.DeathNote:
        // Shows the target's death note read-only and closeable, using the note type stored on
        // that player.
        ShowDeathNote(evt.Target.DeathNote, true, true, evt.Target.DeathNoteType);
        break;
      case TargetEventType.Taunt:
        TauntMenu.Show();
        // The list is filled for the clicked player, keeping only taunts that fit the current day
        // or night phase.
        RefreshTauntMenu(evt.Target);
        break;
      case TargetEventType.Whisper:
        // Pre-fills the chat with a whisper command; the number typed is the zero-based position
        // plus one, so position 0 becomes "/whisper 1 ".
        ChatboxController.SetInput("/whisper " + (evt.Target.Position + 1).ToString() + " ");
        break;
      case TargetEventType.Report:
        // A player already reported gets an auto-closing notice instead of a second report dialog.
        if(GlobalServiceLocator.GameService.IsPlayerAlreadyReported(evt.Target.Position)) {
          string title = l10n("GUI_REPORT_PLAYER_REPORTED_ALREADY_TITLE");
          string message = l10n("GUI_REPORT_PLAYER_REPORTED_ALREADY").Replace("%player%", evt.Target.Name);
          ShowDialog(title, message, DialogDetails.IconType.DEFAULT, DialogDetails.Preset.OK).AutoClose();

          break;
        }

        if(currentReportDialog_ != null) {
          Destroy(currentReportDialog_.gameObject);
          currentReportDialog_ = null;
        }

        currentReportDialog_ = Instantiate<ReportPlayerController>(ReportPlayerPrefab);
        currentReportDialog_.GetComponent<RectTransform>().SetParent(this.gameObject.GetComponent<RectTransform>(), false);
        currentReportDialog_.SetPlayerName(evt.Target.Name, evt.Target.Position);
        // Both listeners read the field rather than a local, so they act on whatever dialog is
        // current when they fire; each path destroys it and clears the field.
        currentReportDialog_.OnCancelled.AddListener(() => {
          Destroy(currentReportDialog_.gameObject);
          currentReportDialog_ = null;
        });
        // The report sends the position passed back by the dialog, together with the reason and
        // details read from the dialog before it is destroyed.
        currentReportDialog_.OnSubmitted.AddListener((position) => {
          ReportedPlayerInfo report = new ReportedPlayerInfo();
          report.Position = position;
          report.Reason = currentReportDialog_.GetReason();
          report.Description = currentReportDialog_.GetDetails();
          GlobalServiceLocator.GameService.ReportPlayer(report);

          Destroy(currentReportDialog_.gameObject);
          currentReportDialog_ = null;
        });
        break;
      default:
        break;
    }

    this.TargetMenuController.RefreshList();
  }

  public void HandleClickLastWill() {
    PlaySound("Sound/Common/ClickSound");
    // Opens the local player's own will as editable and closeable, with send-to-chat on; closing
    // it saves through the handler added in ShowLastWill.
    ShowLastWill(MyLastWill, ActiveGameState.Me, true, false, true);
  }

  public void HandleClickDeathNote() {
    PlaySound("Sound/Common/ClickSound");
    // Own death note, editable and closeable, in the note type of the current role.
    ShowDeathNote(ActiveGameState.Me.MurderNote, false, true, ActiveGameState.Me.CurrentRole.NoteType);
  }

  public void HandleClickChatLog() {
    PlaySound("Sound/Common/ClickSound");
    ChatLog.SetActive(true);
  }

  public void HandleClickCloseChatLog() {
    PlaySound("Sound/Common/ClickSound");
    ChatLog.SetActive(false);
  }

  /// <summary>
  /// The single-target button works as a toggle. For Self, it targets the player unless the first
  /// current target already is the player; for Fixed, it targets the fixed target only when nothing
  /// is targeted. Every other case leaves lastTarget null, which cancels. Example: a Self role
  /// already targeting itself clicks again, lastTarget stays null, and SelectTarget(null) cancels
  /// slot 1.
  /// </summary>
  public void HandleSingleTargetMenuClicked() {
    bool hadPreviousTarget = (ActiveGameState.Me.AbilityTargets.Count != 0);
    Player lastTarget = null;
    switch(ActiveGameState.Me.CurrentRole.SingleTargetType) {
      case Role.SingleTargetMenuTarget.Self:
        if(ActiveGameState.Me.AbilityTargets.Count == 0 || ActiveGameState.Me.AbilityTargets[0] != ActiveGameState.Me) {
          lastTarget = ActiveGameState.Me;
        }
        break;
      case Role.SingleTargetMenuTarget.Fixed:
        if(ActiveGameState.Me.AbilityTargets.Count == 0) {
          lastTarget = ActiveGameState.Me.FixedTarget;
        }
        break;
    }
    SelectTarget(lastTarget);
    OnTargetSelectionCompleted(lastTarget, hadPreviousTarget);
  }

  /// <summary>
  /// Outside EndGame, leaving needs confirmation: non-town players who are dead see the "allowed"
  /// text and everyone else sees the "not allowed" text. Only button id 3 then calls LeaveGame.
  /// After the game is over, it leaves immediately.
  /// </summary>
  public void HandleLeaveGame() {
    PlaySound("Sound/Common/ClickSound");
    if(ActiveGameState.CurrentPhase != GameState.Phase.EndGame) {
      if(ActiveGameState.Me.CurrentRole.Faction != GameRules.Faction.TOWN && !ActiveGameState.Me.IsAlive) {
        activeDialog_ = ShowDialog(l10n("GUI_LEAVE_EARLY_ALLOWED"), DialogDetails.Preset.YES_NO);
      }
      else {
        activeDialog_ = ShowDialog(l10n("GUI_LEAVE_EARLY_NOT_ALLOWED"), DialogDetails.Preset.YES_NO);
      }
      activeDialog_.OnButtonActivated += (int buttonId) => {
        activeDialog_.Close();
        if(buttonId == 3) {
          GlobalServiceLocator.GameService.LeaveGame();
        }
        activeDialog_ = null;
      };
    }
    else {
      GlobalServiceLocator.GameService.LeaveGame();
    }
  }

  /// <summary>
  /// Passed to aux menus so their feedback text shows up in the chat box.
  /// </summary>
  protected void OnAuxTargetControllerChatFeedback(string feedback) {
    ChatboxController.AddMessage(feedback);
  }

  /// <summary>
  /// Makes room for an on-screen keyboard of the given height: hides role details, shortens the
  /// target menu by that height, and lifts the chat and single-target button by the same amount.
  /// HandleKeyboardClosed undoes each of these changes.
  /// </summary>
  public void HandleKeyboardOpened(Rect area) {
    RoleDetailsPanel.gameObject.SetActive(false);
    TargetMenuPanel.sizeDelta = new Vector2(0, -area.height);
    ChatPanel.anchoredPosition = new Vector2(0, area.height);
    SingleTargetMenu.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, area.height);
  }

  public void HandleKeyboardClosed() {
    RoleDetailsPanel.gameObject.SetActive(true);
    TargetMenuPanel.sizeDelta = new Vector2(0, 0);
    ChatPanel.anchoredPosition = new Vector2(0, 0);
    SingleTargetMenu.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
  }

  //GameService event handlers.
  private void HandleServerOnGamePhaseChanged() {
    // The timer is driven by the phase current when the event fires; a phase without a PhaseTimers
    // entry hides the panel.
    if(PhaseTimers.ContainsKey(ActiveGameState.CurrentPhase)) {
      TimerPanel.gameObject.SetActive(true);
      TimerPanel.SetPhase(ActiveGameState.CurrentPhase);
      TimerPanel.SetTime(PhaseTimers[ActiveGameState.CurrentPhase]);
    }
    else {
      TimerPanel.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Fills the player and role labels, rebuilds the target list and the aux menu for the assigned
  /// role, sets up the single-target button, then swaps the name panel for the role reveal wheel.
  /// The wheel's timer is scheduled to end role_info seconds from now.
  /// </summary>
  private void HandleServerOnRoleInfo() {
    Player player = GlobalServiceLocator.GameService.ActiveGameState.Me;

    PlayerName.SetText(player.Name);
    PlayerRole.SetText(player.CurrentRole.Name);
    PlayerRole.color = player.CurrentRole.Color;

    SetRoleDetails(player);
    PopulateTargetMenu();
    InitAuxTargetMenu();

    if(player.CurrentRole.SingleTargetMenuEnabled) {
      SingleTargetMenu.gameObject.SetActive(true);
      SingleTargetMenu.AbilityUses = player.AbilitiesRemaining;

      if(player.CurrentRole.Icons.ContainsKey("targetsingle")) {
        SingleTargetMenu.SetRoleIcon(RoleAbilityAtlas.GetSprite(player.CurrentRole.Icons["targetsingle"]));
        string stringTableKey = string.Empty;
        // The ability verb prefers a "_SINGLE" string for the role. Example: for role Id 7 it
        // tries GUI_ROLE_ABILITY_VERB_7_SINGLE and otherwise falls back to
        // GUI_ROLE_ABILITY_VERB_7.
        if(GlobalServiceLocator.LocalizationService.StringExists("GUI_ROLE_ABILITY_VERB_" + player.CurrentRole.Id + "_SINGLE")) {
          stringTableKey = "GUI_ROLE_ABILITY_VERB_" + player.CurrentRole.Id + "_SINGLE";
        }
        else {
          stringTableKey = "GUI_ROLE_ABILITY_VERB_" + player.CurrentRole.Id;
        }
        SingleTargetMenu.SetRoleVerb(l10n(stringTableKey));
      }
      else {
        Debug.LogError("No 'targetsingle' Ability Icon defined!");
      }
    }
    else {
      SingleTargetMenu.gameObject.SetActive(false);
    }

    PickNamesPanel.SetActive(false);
    RoleRevealPanel.Timer.ScheduleAt(System.DateTime.Now.AddSeconds(ActiveGameState.GameMode.TimingProfile["role_info"]));
    RoleRevealPanel.SetSelectedRole(player.CurrentRole);
    RoleRevealPanel.Show();
    RoleRevealPanel.SpinRoleWheel();
  }

  /// <summary>
  /// Adds one colored name row per role in the role list under the container, keeping list order.
  /// </summary>
  private void HandleServerOnRoleList() {
    foreach(Role role in ActiveGameState.RoleList) {
      GameObject rowObject = GameObject.Instantiate(RoleListItemPrefab);
      TextMeshProUGUI tmp = rowObject.GetComponent<TextMeshProUGUI>();
      tmp.SetText(role.Name);
      tmp.color = role.Color;
      rowObject.GetComponent<RectTransform>().SetParent(RoleListContainer.GetComponent<RectTransform>(), false);
    }
  }

  /// <summary>
  /// Maps each lot entry to its Role through the game rules. Dictionary.Add throws if two entries
  /// resolve to the same role.
  /// </summary>
  private void HandleServerOnRoleLotsInfo(List<RoleLotInfo> roleLotInfo) {
    GameRules gameRules = GlobalServiceLocator.GameRulesService.GetGameRules();
    Dictionary<Role, RoleLotInfo> roleLots = new Dictionary<Role, RoleLotInfo>();
    foreach(RoleLotInfo info in roleLotInfo) {
      roleLots.Add(gameRules.Roles[info.RoleId], info);
    }
    RoleRevealPanel.SetRoleLotInfo(roleLots);

    // The player's selected scrolls are added to the reveal panel, except those whose data reports
    // id -2.
    int[] scrolls = GlobalServiceLocator.UserService.Selections.scrolls;
    for(int i = 0; i < scrolls.Length; ++i) {
      CustomizationScrollData scroll = GlobalServiceLocator.CustomizationService.GetScrollData(scrolls[i]);
      if(scroll.id != -2) {
        RoleRevealPanel.AddScroll(scroll);
      }
    }
  }

  /// <summary>
  /// The first day opens the chat, will and day-1 header. The death-note panel appears here only
  /// for roles whose note is always available; Necronomicon availability is handled by its own
  /// events.
  /// </summary>
  private void HandleServerOnFirstDayTransition() {
    RoleRevealPanel.Hide();
    ChatLogPanel.SetActive(true);
    LastWillPanel.SetActive(true);
    DeathNotePanel.SetActive(ActiveGameState.Me.CurrentRole.NoteAvailable == Role.MurderNoteAvailability.Always);
    HeaderMessage.ShowMessage(l10n("GUI_DAY_NUMBER") + " 1", 3f);
    this.TargetMenuController.RefreshList();
  }

  /// <summary>
  /// Night 1 shows a different transition text from later nights. The single-target button is
  /// disabled until HandleServerOnNight recomputes its state, and an open taunt menu is closed.
  /// </summary>
  private void HandleServerOnNightTransition(int nightNumber) {
    StopMusic();
    PlaySound("Sound/Game/Wolves");

    string noticeMessage = string.Empty;
    if(nightNumber == 1) {
      noticeMessage = l10n("GUI_START_NIGHT_TRANSITION1");
    }
    else {
      noticeMessage = l10n("GUI_START_NIGHT_TRANSITION2");
    }

    HeaderMessage.ShowMessage(noticeMessage, 3f);
    this.TargetMenuController.RefreshList();
    SingleTargetMenu.Disable();

    if(TauntMenu.isActiveAndEnabled) {
      TauntMenu.Hide();
    }
  }

  private void HandleServerOnNight(int nightNumber) {
    PlayMusic("Sound/Game/NightMusic", false, AudioController.AudioChannel.Music);
    RefreshSingleTargetMenuState();

    // Roles tagged with a night ability start the night on the Target filter; all others see every
    // player.
    if(ActiveGameState.Me.CurrentRole.Tags.IsSet(RoleTag.NightAbility)) {
      TargetMenuFilters.TargetToggle.isOn = true;
    }
    else {
      TargetMenuFilters.AllToggle.isOn = true;
    }
  }

  private void HandleServerOnFullMoonNight() {
    RefreshSingleTargetMenuState();
    this.TargetMenuController.RefreshList();
  }

  /// <summary>
  /// Closes the target and aux menus and any open taunt menu, and resets the trial counter for the
  /// new day.
  /// </summary>
  private void HandleServerOnDayTransition(int dayNumber) {
    StopMusic("Sound/Game/NightMusic");
    PlaySound("Sound/Game/Rooster");

    HideTargetMenu();
    trialCount_ = 0;
    if(auxTargetMenu_ != null) {
      auxTargetMenu_.GetComponent<AuxAbilityMenuController>().Hide();
    }

    if(TauntMenu.isActiveAndEnabled) {
      TauntMenu.Hide();
    }
  }

  private void HandleServerOnFirstDay() {
    this.TargetMenuController.RefreshList();
    RefreshSingleTargetMenuState();
  }

  private void HandleServerOnDay(int dayNumber) {
    RefreshSingleTargetMenuState();

    // Same filter choice as at night, but keyed on the day-ability tag.
    if(ActiveGameState.Me.CurrentRole.Tags.IsSet(RoleTag.DayAbility)) {
      TargetMenuFilters.TargetToggle.isOn = true;
    }
    else {
      TargetMenuFilters.AllToggle.isOn = true;
    }
  }

  /// <summary>
  /// Builds the who-died panel: the role line is always set, but only deaths that are not lynchings
  /// go on to show the cause, icons, cutout and the delayed will, note and role sequence. Lynchings
  /// are told by TellPlayerLynched instead.
  /// </summary>
  private void HandleServerOnPlayerDied(PlayerDeathInfo deathInfo) {
    WhoDiedAndHowPanel.Reset();

    // Convert to HTML color format and get the closing tag
    string roleNameMarkup = string.Format("<color=#{0}>{1}</color>",
      ColorUtility.ToHtmlStringRGB(deathInfo.Player.CurrentRole.Color),
      deathInfo.Player.CurrentRole.Name);

    // Roles not known to the town get the "could not determine" text without the role name.
    if(deathInfo.Player.IsRoleKnown) {
      WhoDiedAndHowPanel.RoleLabel.SetText(l10n("GUI_XROLE_WAS_Y").
        Replace("%name%", GetPlayerNameMarkup(deathInfo.Player.Name)).
        Replace("%role%", roleNameMarkup));
    }
    else {
      WhoDiedAndHowPanel.RoleLabel.SetText(l10n("GUI_WE_COULD_NOT_DETERMINE_XROLE").
        Replace("%name%", GetPlayerNameMarkup(deathInfo.Player.Name)));
    }

    WhoDiedAndHowPanel.Role = deathInfo.Player.CurrentRole;

    if(!deathInfo.WasLynched) {
      GameRules gameRules = GlobalServiceLocator.GameRulesService.GetGameRules();

      StopMusic();
      PlayMusic("Sound/Game/DayMusic", true, AudioController.AudioChannel.Music);

      WhoDiedAndHowPanel.NameLabel.SetText(l10n("GUI_XDIED_LAST_NIGHT").Replace("%name%", GetPlayerNameMarkup(deathInfo.Player.Name)));

      string gendered = l10n(GlobalServiceLocator.CharacterService.GetCharacterGenderStringTableKey(deathInfo.Player.CharacterId));

      // Only the first cause, and the second when there are exactly two, get sentences: the first
      // uses the "_2" key and the second the "_1" key. Example: How = [5, 12] gives
      // GUI_XDIED_REASON5_2 and GUI_XDIED_REASON12_1. Every cause still gets an icon slot by
      // index.
      for(int i = 0; i < deathInfo.How.Count; ++i) {
        string howText = string.Empty;

        if(i == 0 || (i == 1 && deathInfo.How.Count == 2)) {
          if(i == 0) {
            howText = l10n("GUI_XDIED_REASON" + deathInfo.How[i] + "_2");
          }
          else {
            howText = l10n("GUI_XDIED_REASON" + deathInfo.How[i] + "_1");
          }

          howText = howText.Replace("%gender%", gendered);
        }

        Sprite icon = null;
        // A cause found in the rule set's killers supplies the colored name for %role% and the
        // icon; an unknown cause keeps a null icon.
        if(gameRules.Killers.ContainsKey(deathInfo.How[i])) {
          Killer killer = gameRules.Killers[deathInfo.How[i]];
          if(!string.IsNullOrEmpty(killer.Name)) {
            // Convert to HTML color format and get the closing tag
            string roleNameAsMarkup = string.Format("<color=#{0}>{1}</color>",
              ColorUtility.ToHtmlStringRGB(killer.NameColor),
              killer.Name);
            howText = howText.Replace("%role%", roleNameAsMarkup);
          }
          icon = RoleAbilityAtlas.GetSprite(killer.IconName);
        }

        if(i == 0) {
          WhoDiedAndHowPanel.SetHow(howText);
        }

        if(i == 1 && deathInfo.How.Count == 2) {
          WhoDiedAndHowPanel.SetAdditionalText(howText);
        }

        WhoDiedAndHowPanel.SetAdditionalIcon(i, icon);
      }

      // With more than two causes, the extra line counts every cause but the first. Example: three
      // causes give the number 2.
      if(deathInfo.How.Count > 2) {
        WhoDiedAndHowPanel.SetAdditionalText(string.Format(l10n("GUI_ADDITIONAL_KILLERS"), gendered, deathInfo.How.Count - 1));
      }

      // Several deaths in one morning advance the cutout animation once; HandleServerOnDiscussion
      // resets both flag and animator.
      if(!showingWhoDied_) {
        WhoDiedCutout.SetTrigger("Next");
        showingWhoDied_ = true;
      }

      WhoDiedAndHowPanel.Show();

      // Waits notice_who_died seconds before the will, death note and role reveal follow.
      StartCoroutine(TellLastWillDeathNoteRole(deathInfo.Player, ActiveGameState.GameMode.TimingProfile["notice_who_died"]));
    }
  }

  /// <summary>
  /// Discussion marks the start of the day proper: it resets the cutout state from the morning
  /// deaths and shows the day number.
  /// </summary>
  private void HandleServerOnDiscussion() {
    StopMusic();
    PlayMusic("Sound/Game/DiscussionMusic", true, AudioController.AudioChannel.Music);

    showingWhoDied_ = false;
    WhoDiedCutout.SetTrigger("Reset");

    DayNumberLabel.SetText(ActiveGameState.DayNumber.ToString());
    HeaderMessage.ShowMessage(l10n("GUI_DAY_NUMBER") + " " + ActiveGameState.DayNumber, 3f);
    this.TargetMenuController.RefreshList();
    ShowTargetMenu();
  }

  /// <summary>
  /// Shows the majority needed, computed as alive players divided by two with integer division,
  /// plus one. Example: 7 alive gives 3 + 1 = 4, and 8 alive gives 5. The message lasts timeLeft -
  /// 1 seconds, minus a further 3 on the first vote of the day for the trial notice; for timeLeft
  /// 30 that is 26.
  /// </summary>
  private void HandleServerOnVoting(int timeLeft) {
    StopMusic();
    PlayMusic("Sound/Game/VotingMusic", true, AudioController.AudioChannel.Music);

    TimerPanel.gameObject.SetActive(true);
    TimerPanel.SetTime(timeLeft);

    TargetMenuFilters.AllToggle.isOn = true;
    trialCount_++;

    int messageDuration = timeLeft - 1;

    if(trialCount_ == 1) {
      HeaderMessage.ShowMessage(l10n("GUI_TRIAL_WILL_BEGIN"), 3f);
      messageDuration -= 3;
    }

    List<Player> alivePlayers = ActiveGameState.Players.FindAll(p => p.IsAlive);
    int majorityVote = Mathf.FloorToInt(alivePlayers.Count / 2) + 1;
    HeaderMessage.ShowMessage(l10n("GUI_XVOTES_ARE_NEEDED").Replace("%number%", majorityVote.ToString()), messageDuration);
    this.TargetMenuController.RefreshList();
  }

  private void HandleServerOnDefenseTransition() {
    StopMusic();
    PlaySound("Sound/Game/ChurchBell");
    this.TargetMenuController.RefreshList();
    HeaderMessage.ShowMessage(l10n("GUI_TOWN_PUT_THEM_ON_TRIAL").Replace("%name%", ActiveGameState.PlayerOnTrial.Name), 3f, true);
  }

  private void HandleServerOnStartDefense() {
    StopMusic();
    PlayMusic("Sound/Game/Judgement", true, AudioController.AudioChannel.Music);

    HeaderMessage.ShowMessage(l10n("GUI_XSTART_DEFENSE_P1").Replace("%name%", ActiveGameState.PlayerOnTrial.Name));
    // The second defense line fills the rest of the defense time after the first message. Example:
    // defense 20 gives 17 seconds.
    HeaderMessage.ShowMessage(l10n("GUI_START_DEFENSE_P2"), (ActiveGameState.GameMode.TimingProfile["defense"] - 3));
  }

  private void HandleServerOnStartJudgement() {
    DefendPanel.Hide();

    // Only living players who are not the one on trial get the guilty/innocent panel and scrim.
    if(ActiveGameState.TrialPosition != ActiveGameState.Me.Position && ActiveGameState.Me.IsAlive) {
      JudgementPlayerNameLabel.SetText(l10n("GUI_TOWN_MAY_VOTE_ON_THEM").Replace("%name%", ActiveGameState.PlayerOnTrial.Name));
      JudgementPanel.gameObject.SetActive(true);
      ScrimPanel.SetActive(true);
    }
  }

  private void HandleServerOnGuilty(int innocentVotes, int guiltyVotes) {
    JudgementPanel.gameObject.SetActive(false);
    ScrimPanel.SetActive(false);

    string guiltyNotice = l10n("GUI_TOWN_DECIDED_TO_LYNCH_THEM");
    // In the lynch text %x% is the guilty count and %y% the innocent count; the pardon text below
    // swaps them.
    guiltyNotice = guiltyNotice.
        Replace("%name%", ActiveGameState.PlayerOnTrial.Name).
        Replace("%x%", guiltyVotes.ToString()).
        Replace("%y%", innocentVotes.ToString());

    // The verdict is followed by the last-words prompt, each with its own timing-profile duration.
    HeaderMessage.ShowMessage(guiltyNotice, ActiveGameState.GameMode.TimingProfile["notice_judgement"]);

    HeaderMessage.ShowMessage(l10n("GUI_DO_YOU_HAVE_LAST_WORDS"), ActiveGameState.GameMode.TimingProfile["last_words"]);
  }

  private void HandleServerOnInnocent(int innocentVotes, int guiltyVotes) {
    JudgementPanel.gameObject.SetActive(false);
    ScrimPanel.SetActive(false);
    HeaderMessage.ShowMessage(l10n("GUI_TOWN_DECIDED_TO_PARDON_THEM").
      Replace("%name%", ActiveGameState.PlayerOnTrial.Name).
      Replace("%x%", innocentVotes.ToString()).
      Replace("%y%", guiltyVotes.ToString()));
  }

  private void HandleServerTellLastWill(Player player) {
  }

  private void HandleServerOnDeathNote(Player player) {
  }

  private void HandleServerOnUserDied() {
    RoleCard.gameObject.SetActive(false);
  }

  private void HandleServerOnBroughtBackToLife() {
    RoleCard.gameObject.SetActive(true);
  }

  private void HandleServerOnRoleChanged(Player player) {
    SetRoleDetails(player);

    DeathNotePanel.SetActive(player.CurrentRole.NoteAvailable == Role.MurderNoteAvailability.Always);
    InitAuxTargetMenu();
  }

  private void HandleServerOnCovenGotNecronomicon(int position) {
    // The panel shows when the role always has a note, or when this player holds the Necronomicon
    // tag and the role's note needs it.
    DeathNotePanel.gameObject.SetActive(
      ActiveGameState.Me.CurrentRole.NoteAvailable == Role.MurderNoteAvailability.Always ||
      (ActiveGameState.Me.Tags.IsSet(PlayerTag.Necronomicon) &&
      ActiveGameState.Me.CurrentRole.NoteAvailable == Role.MurderNoteAvailability.WithNecronomicon)
    );
    this.TargetMenuController.RefreshList();
    RefreshSingleTargetMenuState();
  }

  private void HandleServerOnNecronomiconChangedHands(int lostPosition, int gainedPosition) {
    DeathNotePanel.gameObject.SetActive(
      ActiveGameState.Me.CurrentRole.NoteAvailable == Role.MurderNoteAvailability.Always ||
      (ActiveGameState.Me.Tags.IsSet(PlayerTag.Necronomicon) &&
      ActiveGameState.Me.CurrentRole.NoteAvailable == Role.MurderNoteAvailability.WithNecronomicon)
    );
    this.TargetMenuController.RefreshList();
    RefreshSingleTargetMenuState();
  }

  private void HandleServerOnPlayerLynched(Player player) {
    StartCoroutine(TellPlayerLynched(player));
  }

  /// <summary>
  /// Announces the execution, waits for the execute time plus the character's extra death animation
  /// time, then shows the will and reveals the role. Yielding the nested coroutines runs them in
  /// sequence.
  /// </summary>
  private IEnumerator TellPlayerLynched(Player player) {
    CharacterData character = GlobalServiceLocator.CharacterService.GetCharacterData(player);

    HeaderMessage.ShowMessage(l10n("GUI_LYNCH_USER_MAY_GOD_HAVE_MERCY_X").
      Replace("%name%", GetPlayerNameMarkup(player.Name)),
      ActiveGameState.GameMode.TimingProfile["execute"] + character.ExtraDeathAnimationTime);

    yield return new WaitForSeconds(ActiveGameState.GameMode.TimingProfile["execute"] + character.ExtraDeathAnimationTime);

    yield return TellLastWill(player);
    yield return RevealRole(player);
  }

  private void HandleOnAbilityTargetsChanged(List<Player> abilityTargets) {
    TargetMenuController.RefreshList();
    // The single-target button is shown as selected only when the first target matches the
    // button's kind: the player for Self, the fixed target for Fixed.
    bool isSelected = abilityTargets.Count > 0 && ((ActiveGameState.Me.CurrentRole.SingleTargetType == Role.SingleTargetMenuTarget.Self && abilityTargets[0] == ActiveGameState.Me) ||
                      (ActiveGameState.Me.CurrentRole.SingleTargetType == Role.SingleTargetMenuTarget.Fixed && abilityTargets[0] == ActiveGameState.Me.FixedTarget));
    SingleTargetMenu.SetSelected(isSelected);
  }

  private void HandleServerOnUserVoted(int sourcePosition, int targetPosition) {
    // Vote changes refresh only the affected rows; a changed vote refreshes both the old and the
    // new target.
    TargetMenuController.RefreshTarget(targetPosition);
  }

  private void HandleServerOnUserCanceledVote(int sourcePosition, int targetPosition) {
    TargetMenuController.RefreshTarget(targetPosition);
  }

  private void HandleServerOnUserChangedVote(int sourcePosition, int previousTargetPosition, int currentTargetPosition) {
    TargetMenuController.RefreshTarget(previousTargetPosition);
    TargetMenuController.RefreshTarget(currentTargetPosition);
  }

  private void HandleServerOnMayorRevealed(int position) {
    TargetMenuController.RefreshTarget(position);
  }

  private void HandleServerOnGameOver(int winningFaction, List<Player> winners) {
    // Winners are matched by seat position, not by object reference.
    Player localPlayerAsWinner = winners.Find(delegate (Player player) {
      return player.Position == ActiveGameState.Me.Position;
    });

    StopMusic();

    if(localPlayerAsWinner != null) {
      PlayMusic("Sound/Game/VictoryMusic", true, AudioController.AudioChannel.Music);
    }
    else {
      PlayMusic("Sound/Game/DefeatMusic", true, AudioController.AudioChannel.Music);
    }

    SomeoneHasWonPanel.SetWinner(winningFaction);
    SomeoneHasWonPanel.gameObject.SetActive(true);
    ScrimPanel.SetActive(true);
  }

  private void HandleServerOnUserDisconnected(Player player) {
    TargetMenuController.RefreshTarget(player.Position);
  }

  private void HandleServerOnJuggernautKills(int kills) {
    RoleCard.SetRoleDetails(ActiveGameState.Me, kills);
  }

  /// <summary>
  /// A new defense menu is created for each duel event. Its confirmation posts a notice whose key
  /// embeds the selection. Example: selection 2 reads GUI_PIRATE_DEFEND2NOTICE.
  /// </summary>
  private void HandleServerOnPirateDuel() {
    PirateMenuController defenseController = Instantiate<PirateMenuController>(PirateDefensePrefab);
    defenseController.gameObject.GetComponent<RectTransform>().SetParent(this.gameObject.GetComponent<RectTransform>(), false);
    defenseController.OnConfirmed += ((selection) => {
      ChatboxController.AddMessage(l10n("GUI_PIRATE_DEFEND" + selection.ToString() + "NOTICE"));
    });
  }

  /// <summary>
  /// Attack counterpart: the notice key embeds the selection and names the duel target at the given
  /// position.
  /// </summary>
  private void HandleServerOnDuelTarget(int position) {
    PirateMenuController attackController = Instantiate<PirateMenuController>(PirateAttackPrefab);
    attackController.gameObject.GetComponent<RectTransform>().SetParent(this.gameObject.GetComponent<RectTransform>(), false);
    attackController.OnConfirmed += ((selection) => {
      ChatboxController.AddMessage(l10n("GUI_PIRATE_ATTACK" + selection.ToString() + "NOTICE").Replace("%name%", GetPlayerNameMarkup(position)));
    });
  }

  private void HandleServerOnScrollConsumed(int scrollId) {
    CustomizationScrollData data = GlobalServiceLocator.CustomizationService.GetScrollData(scrollId);
    if(data != null) {
      RoleRevealPanel.SetConsumedScroll(data);
    }
  }

  private void HandleServerOnResurrection(int position) {
    PlaySound("Sound/Home/RankedQueueSound");
    string markup = l10n("GUI_WAS_BROUGHT_BACK_TO_LIFE").
      Replace("%name%", GetPlayerNameMarkup(position));

    HeaderMessage.ShowMessage(markup,
      ActiveGameState.GameMode.TimingProfile["notice_resurrection"],
      true);
  }

  /// <summary>
  /// Timeline after a night death: wait the given delay, tell the will, show any death note for
  /// notice_death_note seconds in total including a 3 s lead-in, then reveal the role. Example: a
  /// note with notice_death_note 8 stays open for 5 s after the 3 s header.
  /// </summary>
  private IEnumerator TellLastWillDeathNoteRole(Player player, float delay) {
    yield return new WaitForSeconds(delay);

    yield return TellLastWill(player);

    if(!string.IsNullOrEmpty(player.DeathNote)) {
      HeaderMessage.ShowMessage(l10n("GUI_FOUND_DEATH_NOTE"), 3f, true);
      yield return new WaitForSeconds(3f);
      ShowDeathNote(player.DeathNote, true, false, player.DeathNoteType);
      yield return new WaitForSeconds(ActiveGameState.GameMode.TimingProfile["notice_death_note"] - 3f);
      HideDeathNote();
    }

    yield return RevealRole(player);
  }

  /// <summary>
  /// With a will, it waits 3 s for the header, then shows the will for notice_last_will minus 0.75
  /// s and closes it. Without one, it still spends 3 s on the "no will" header, so later steps keep
  /// their pacing.
  /// </summary>
  private IEnumerator TellLastWill(Player player) {
    if(!string.IsNullOrEmpty(player.LastWill)) {
      HeaderMessage.ShowMessage(l10n("GUI_FOUND_WILL"), 3f, true);
      yield return new WaitForSeconds(3f);
      ShowLastWill(WhoDiedLastWill, player, false, true, false);
      yield return new WaitForSeconds(ActiveGameState.GameMode.TimingProfile["notice_last_will"] - 0.75f);
      HideLastWill();
    }
    else {
      HeaderMessage.ShowMessage(l10n("GUI_FOUND_NO_WILL"), 3f, true);
      yield return new WaitForSeconds(3f);
    }
  }

  /// <summary>
  /// Shows the role, then after notice_role_reveal seconds moves the player to the graveyard and
  /// refreshes the list, so the row changes only after the reveal.
  /// </summary>
  private IEnumerator RevealRole(Player player) {
    WhoDiedAndHowPanel.Role = player.CurrentRole;
    WhoDiedAndHowPanel.ShowRole();
    yield return new WaitForSeconds(ActiveGameState.GameMode.TimingProfile["notice_role_reveal"]);
    GlobalServiceLocator.GameService.SetPlayerInGraveyard(player, true);
    TargetMenuController.RefreshList();
  }

  /// <summary>
  /// The taunt goes to the target and taunt id that RefreshTauntMenu stored in the item.
  /// </summary>
  public void HandleTauntChosen(TauntItem taunt) {
    TauntMenu.Hide();
    GlobalServiceLocator.GameService.Taunt(taunt.target.Position, taunt.data.Id);
  }

  //HELERS
  protected void PopulateTargetMenu() {
    TargetMenuController.Clear();
    foreach(Player player in ActiveGameState.Players) {
      // Get the Custom Controller if it is assigned
      ActionPanelController prefab;

      // Use the config to get the ActionPanelController per role, otherwise use the default controller
      var customPrefab = RoleActionPanelConfig.ActionPanelPrefabs.Find((RoleActionPanelConfig.ActionPanelItem item) => {
        return item.RoleId == ActiveGameState.Me.CurrentRole.Id;
      });

      if(customPrefab != null) {
        prefab = customPrefab.ActionPanelPrefab;
      }
      else {
        prefab = RoleActionPanelConfig.ActionPanelDefaultPrefab;
      }

      TargetMenuController.AddItem(prefab, new Target(ActiveGameState, player.Position));
    }
  }

  public void HideTargetMenu() {
  }

  public void ShowTargetMenu() {
  }

  /// <summary>
  /// Configures and opens the given will panel. Editable wills get one save-on-close handler per
  /// controller; HashSet.Add returns false for a controller already registered, which prevents
  /// duplicates.
  /// </summary>
  public void ShowLastWill(LastWillController willController, Player player, bool closeable, bool readOnly, bool sendToChatEnabled) {
    willController.CloseEnabled = closeable;
    willController.ReadOnly = readOnly;
    willController.Text = player.LastWill;
    willController.SendToChatEnabled = sendToChatEnabled;
    willController.PlayerNameLabel.SetText(player.Name);
    willController.gameObject.SetActive(true);
    willController.Show();
    if(!readOnly && lastWillListeners_.Add(willController)) {
      willController.OnClosed += () => {
        GlobalServiceLocator.GameService.SetLastWill(willController.Text);
      };
    }
  }

  /// <summary>
  /// Only the will opened during death announcements is closed here.
  /// </summary>
  private void HideLastWill() {
    WhoDiedLastWill.Close();
  }

  /// <summary>
  /// Opens nothing while a note is already open. An editable note saves its text to the service
  /// when closed.
  /// </summary>
  public void ShowDeathNote(string text, bool readOnly, bool closeable, DeathNoteType type) {
    if(!currentDeathNote_) {
      currentDeathNote_ = Instantiate<DeathNoteController>(DeathNotePrefabs[type]);
      currentDeathNote_.GetComponent<RectTransform>().SetParent(this.gameObject.GetComponent<RectTransform>(), false);
      currentDeathNote_.CloseEnabled = closeable;
      currentDeathNote_.ReadOnly = readOnly;
      currentDeathNote_.Text = text;
      currentDeathNote_.Show();

      if(!readOnly) {
        currentDeathNote_.OnClosed += () => {
          GlobalServiceLocator.GameService.SetMurderNote(currentDeathNote_.Text);
        };
      }
    }
  }

  /// <summary>
  /// Drops the previous role's aux menu, then builds the one named by the current role if the
  /// dictionary has it. Cancel clears target slot 1 and reports a change of mind. Confirm reports
  /// completion unless the menu gives its own chat feedback.
  /// </summary>
  private void InitAuxTargetMenu() {
    if(auxTargetMenu_ != null) {
      Destroy(auxTargetMenu_);
      auxTargetMenu_ = null;
    }

    if(!string.IsNullOrEmpty(ActiveGameState.Me.CurrentRole.AuxAbilityMenu)) {
      AuxAbilityMenuController prefab = AuxAbilityMenus[ActiveGameState.Me.CurrentRole.AuxAbilityMenu];
      if(prefab != null) {
        auxTargetMenu_ = Instantiate<GameObject>(prefab.gameObject);
        auxTargetMenu_.transform.SetParent(this.gameObject.transform, false);

        AuxAbilityMenuController controller = auxTargetMenu_.GetComponent<AuxAbilityMenuController>();
        controller.ActiveGameState = ActiveGameState;
        controller.OnChatFeedback += OnAuxTargetControllerChatFeedback;
        controller.OnCanceled += () => {
          GlobalServiceLocator.GameService.CancelTarget(1);
          OnTargetSelectionCompleted(null, controller.HadPreviousTarget);
        };
        controller.OnConfirmed += (Player player) => {
          if(!controller.HasCustomChatFeedback) {
            OnTargetSelectionCompleted(player, controller.HadPreviousTarget);
          }
        };
      }
    }
  }

  private void RefreshSingleTargetMenuState() {
    //If the user's role has a "target yourself" ability and they are able to
    //target themselves, enable the target self menu button.
    //OR
    //If the user's role has a "fixed target" ability and they are able to
    //target their fixed target, enable the fixed target menu button.
    bool buttonEnabled = (ActiveGameState.Me.CurrentRole.SingleTargetMenuEnabled &&
      ((ActiveGameState.Me.CurrentRole.SingleTargetType == Role.SingleTargetMenuTarget.Self &&
        ActiveGameState.Me.CanTarget(ActiveGameState, ActiveGameState.Me)) ||
       (ActiveGameState.Me.CurrentRole.SingleTargetType == Role.SingleTargetMenuTarget.Fixed &&
        ActiveGameState.Me.FixedTarget != null &&
        ActiveGameState.Me.CanTarget(ActiveGameState, ActiveGameState.Me.FixedTarget))));

    // The remaining-uses count is refreshed each time the button is enabled, so it follows uses
    // spent earlier.
    if(buttonEnabled) {
      SingleTargetMenu.AbilityUses = ActiveGameState.Me.AbilitiesRemaining;
      SingleTargetMenu.Enable();
    }
    else {
      SingleTargetMenu.Disable();
    }
  }

  private void HideDeathNote() {
    if(currentDeathNote_ != null) {
      currentDeathNote_.Close();
      currentDeathNote_ = null;
    }
  }

  /// <summary>
  /// Three overloads: by player, by seat position (indexing ActiveGameState.Players), and by name,
  /// all ending in the same color markup.
  /// </summary>
  private string GetPlayerNameMarkup(Player player) {
    return GetPlayerNameMarkup(player.Name);
  }

  private string GetPlayerNameMarkup(int position) {
    Player player = ActiveGameState.Players[position];
    return GetPlayerNameMarkup(player.Name);
  }

  /// <summary>
  /// ToHtmlStringRGB gives six hex digits without alpha. Example: pure red becomes
  /// "&lt;color=#FF0000&gt;name&lt;/color&gt;".
  /// </summary>
  private string GetPlayerNameMarkup(string playerName) {
    // Convert to HTML color format and get the closing tag
    return string.Format("<color=#{0}>{1}</color>", ColorUtility.ToHtmlStringRGB(PlayerNameColor), playerName);
  }

  /// <summary>
  /// Ability targeting always uses slot 1; null cancels it. Roles in Constant mode lose the
  /// single-target button once a target is set.
  /// </summary>
  private void SelectTarget(Player target) {
    if(target != null) {
      GlobalServiceLocator.GameService.TargetPosition(1, target.Position);
      if(ActiveGameState.Me.CurrentRole.SingleTargetMode == Role.SingleTargetMenuMode.Constant) {
        SingleTargetMenu.Disable();
      }
    }
    else {
      GlobalServiceLocator.GameService.CancelTarget(1);
    }
  }

  /// <summary>
  /// Besides the labels and card, it enables the faction filter tab for any decided faction, with
  /// the faction's icon from the rules. An undecided faction hides the tab.
  /// </summary>
  private void SetRoleDetails(Player player) {
    RoleNameLabel.SetText(player.CurrentRole.Name);
    RoleNameLabel.color = player.CurrentRole.Color;
    RoleCard.SetRoleDetails(player, null);

    GameRules gameRules = GlobalServiceLocator.GameRulesService.GetGameRules();

    if(player.CurrentRole.Faction != GameRules.Faction.UNDECIDED) {
      TargetMenuFilters.SetFactionTabEnabled(true);
      if(gameRules.Factions.ContainsKey(player.CurrentRole.Faction)) {
        string icon = gameRules.Factions[player.CurrentRole.Faction].Icon;
        TargetMenuFilters.SetFactionIcon(FactionIconAtlas.GetSprite(icon));
      }
      else {
        Debug.LogErrorFormat("Faction Icon Not Set for Faction {0}", player.CurrentRole.Faction);
      }
    }
    else {
      TargetMenuFilters.SetFactionTabEnabled(false);
    }
  }

  /// <summary>
  /// Only roles in Toggle mode get a chat line. The key joins role Id, X1 for a first pick or X2
  /// for a change, and a scope suffix. Example: role 3 switching to itself gives
  /// GUI_ROLE_3_TARGETING_X2_SELF.
  /// </summary>
  private void OnTargetSelectionCompleted(Player target, bool hadPreviousTarget) {
    if(ActiveGameState.Me.CurrentRole.SingleTargetMode == Role.SingleTargetMenuMode.Toggle) {
      string message = string.Empty;
      if(target == null) {
        message = l10n("GUI_YOU_CHANGED_MIND");
      }
      else {
        string changed = hadPreviousTarget ? "X2" : "X1";
        string scope = string.Empty;
        if(ActiveGameState.Me == target) {
          scope = "_SELF";
        }
        else if(ActiveGameState.Me.FixedTarget == target) {
          scope = "_FIXED";
        }
        message = l10n(string.Format("GUI_ROLE_{0}_TARGETING_{1}{2}", ActiveGameState.Me.CurrentRole.Id.ToString(), changed, scope))
        .Replace("%target%", target.Name);
      }
      ChatboxController.AddMessage(message);
    }
  }

  //Utils
  private void RefreshTauntMenu(Player target) {
    TauntMenu.TauntList.Clear();
    Dictionary<int, int> inventory = GlobalServiceLocator.UserService.Inventory.GetItems(UserItemType.Taunt);
    if(inventory != null) {
      foreach(KeyValuePair<int, int> kvp in inventory) {
        TauntData taunt = GlobalServiceLocator.TauntService.GetTauntData(kvp.Key);
        if((taunt.IsDayTaunt() && ActiveGameState.IsInTauntableDayPhase()) ||
           (taunt.IsNightTaunt() && ActiveGameState.IsInTauntableNightPhase())) {
          TauntItem item = new TauntItem();
          item.quantity = kvp.Value;
          item.data = taunt;
          item.target = target;
          TauntMenu.TauntList.AddItem(item);
        }
      }
    }
  }

  /// <summary>
  /// Toggle callback: it clicks only when the toggle turns on.
  /// </summary>
  public void HandleClickPlayClickSound(bool isActive) {
    if(isActive) {
      PlaySound("Sound/Common/ClickSound");
    }
  }

  /// <summary>
  /// Removes the GameService handlers that Start added; removing a handler that was never added is
  /// a no-op, so this is also fine if Start did not finish.
  /// </summary>
  private void OnDestroy() {
    if(GlobalServiceLocator.GameService != null) {
      GlobalServiceLocator.GameService.OnGamePhaseChanged -= HandleServerOnGamePhaseChanged;
      GlobalServiceLocator.GameService.OnRoleInfo -= HandleServerOnRoleInfo;
      GlobalServiceLocator.GameService.OnRoleList -= HandleServerOnRoleList;
      GlobalServiceLocator.GameService.OnRoleLotsInfo -= HandleServerOnRoleLotsInfo;
      GlobalServiceLocator.GameService.OnFirstDayTransition -= HandleServerOnFirstDayTransition;
      GlobalServiceLocator.GameService.OnNight -= HandleServerOnNight;
      GlobalServiceLocator.GameService.OnNightTransition -= HandleServerOnNightTransition;
      GlobalServiceLocator.GameService.OnDiscussion -= HandleServerOnDiscussion;
      GlobalServiceLocator.GameService.OnVoting -= HandleServerOnVoting;
      GlobalServiceLocator.GameService.OnDefenseTransition -= HandleServerOnDefenseTransition;
      GlobalServiceLocator.GameService.OnStartDefense -= HandleServerOnStartDefense;
      GlobalServiceLocator.GameService.OnStartJudgement -= HandleServerOnStartJudgement;
      GlobalServiceLocator.GameService.OnGuilty -= HandleServerOnGuilty;
      GlobalServiceLocator.GameService.OnInnocent -= HandleServerOnInnocent;
      GlobalServiceLocator.GameService.OnTellLastWill -= HandleServerTellLastWill;
      GlobalServiceLocator.GameService.OnUserDied -= HandleServerOnUserDied;
      GlobalServiceLocator.GameService.OnBroughtBackToLife -= HandleServerOnBroughtBackToLife;
      GlobalServiceLocator.GameService.OnRoleChanged -= HandleServerOnRoleChanged;
      GlobalServiceLocator.GameService.OnDayTransition -= HandleServerOnDayTransition;
      GlobalServiceLocator.GameService.OnPlayerDied -= HandleServerOnPlayerDied;
      GlobalServiceLocator.GameService.OnCovenGotNecronomicon -= HandleServerOnCovenGotNecronomicon;
      GlobalServiceLocator.GameService.OnPlayerLynched -= HandleServerOnPlayerLynched;
      GlobalServiceLocator.GameService.OnDay -= HandleServerOnDay;
      GlobalServiceLocator.GameService.OnFirstDay -= HandleServerOnFirstDay;
      GlobalServiceLocator.GameService.OnUserVoted -= HandleServerOnUserVoted;
      GlobalServiceLocator.GameService.OnUserCanceledVote -= HandleServerOnUserCanceledVote;
      GlobalServiceLocator.GameService.OnUserChangedVote -= HandleServerOnUserChangedVote;
      GlobalServiceLocator.GameService.OnDeathNote -= HandleServerOnDeathNote;
      GlobalServiceLocator.GameService.OnMayorRevealed -= HandleServerOnMayorRevealed;
      GlobalServiceLocator.GameService.OnFullMoonNight -= HandleServerOnFullMoonNight;
      GlobalServiceLocator.GameService.OnGameOver -= HandleServerOnGameOver;
      GlobalServiceLocator.GameService.OnNecronomiconChangedHands -= HandleServerOnNecronomiconChangedHands;
      GlobalServiceLocator.GameService.OnUserDisconnected -= HandleServerOnUserDisconnected;
      GlobalServiceLocator.GameService.OnJuggernautKills -= HandleServerOnJuggernautKills;
      GlobalServiceLocator.GameService.OnDuelTarget -= HandleServerOnDuelTarget;
      GlobalServiceLocator.GameService.OnPirateDuel -= HandleServerOnPirateDuel;
      GlobalServiceLocator.GameService.OnScrollConsumed -= HandleServerOnScrollConsumed;
      GlobalServiceLocator.GameService.OnResurrection -= HandleServerOnResurrection;
      GlobalServiceLocator.GameService.OnAbilityTargetsChanged -= HandleOnAbilityTargetsChanged;
    }
  }
}
