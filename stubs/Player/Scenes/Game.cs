// Stand-in for the Game scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		private const string LastWill = "new {CloseButton.onClick += @.Close, SendToChatButton.onClick += @.HandleClickSendToChat}";

		public static readonly string[] GameValues =
		{
			// The role wheel's slot of the chosen role, with its labels.
			"GameSceneUIController.RoleRevealPanel.WaterWheelController.SelectedRoleSlot = new",
			// Every role's target rows hold the default action panel: its buttons (each with its label) call the panel's
			// handlers. The role list's row is a text.
			"GameSceneUIController.RoleActionPanelConfig = new {ActionPanelPrefabs: [], ActionPanelDefaultPrefab: prefab ActionPanel <BasicActionPanelController> {" +
				"AbilityButton.onClick += @.HandleToggleAbilityAction, CancelAbilityButton.onClick += @.HandleToggleCancelAbilityAction, " +
				"VoteButton.onClick += @.HandleToggleVoteAction, CancelVoteButton.onClick += @.HandleToggleCancelVoteAction, " +
				"TauntButton.onClick += @.HandleClickTauntAction, LastWillButton.onClick += @.HandleClickLastWillAction, " +
				"DeathNoteButton.onClick += @.HandleClickDeathNoteAction, WhisperButton.onClick += @.HandleClickWhisperAction, " +
				"ReportButton.onClick += @.HandleClickReportAction}}",
			"GameSceneUIController.RoleListItemPrefab = prefab <TextMeshProUGUI>",
			"GameSceneUIController.LeaveGameButton.onClick += @GameSceneUIController.HandleLeaveGame",

			// The three last wills, whose buttons close the will or send it to the chat.
			"GameSceneUIController.WhoDiedLastWill = " + LastWill,
			"GameSceneUIController.MyLastWill = " + LastWill,
			"GameSceneUIController.OtherLastWill = " + LastWill,

			// The target menu's tabs, one on at a time, each filtering the rows.
			"GameSceneUIController.TargetMenuFilters.ToggleGroup = new",
			"GameSceneUIController.TargetMenuFilters.AllToggle.group = @GameSceneUIController/TargetMenuFilters",
			"GameSceneUIController.TargetMenuFilters.GraveyardToggle.group = @GameSceneUIController/TargetMenuFilters",
			"GameSceneUIController.TargetMenuFilters.FactionToggle.group = @GameSceneUIController/TargetMenuFilters",
			"GameSceneUIController.TargetMenuFilters.TargetToggle.group = @GameSceneUIController/TargetMenuFilters",
			"GameSceneUIController.TargetMenuFilters.AllToggle.onValueChanged += @TargetMenuListController.FilterByAlive",
			"GameSceneUIController.TargetMenuFilters.GraveyardToggle.onValueChanged += @TargetMenuListController.FilterByDead",
			"GameSceneUIController.TargetMenuFilters.FactionToggle.onValueChanged += @TargetMenuListController.FilterByFaction",
			"GameSceneUIController.TargetMenuFilters.TargetToggle.onValueChanged += @TargetMenuListController.FilterTargetable",

			// The chat box and the chat log: their line and the styles that the game's lines name ("" is the default).
			"GameSceneUIController.ChatboxController.ListItemRenderers = [prefab ChatLine]",
			"GameSceneUIController.ChatboxController.ChatStyles = {\"\": new, notice: new, dead_chat: new, whisper_from: new, system: new, moderator: new}",
			"ModeratorChatListener.ModeratorChatStyle = moderator",
			"GameSceneChatListener.chatLog.ListItemRenderers = [prefab ChatLine]",
			"GameSceneChatListener.chatLog.ChatStyles = {\"\": new, notice: new, dead_chat: new, whisper_from: new}",

			// The death panel, with an icon per killer; its animator shows it, so that a lynched player's role is revealed
			// on it without a death notice.
			"GameSceneUIController.WhoDiedAndHowPanel.RoleIcons = [new, new, new]",

			// A death note for each note type; its Close button closes it and sends its text.
			"GameSceneUIController.DeathNotePrefabs = {Default: prefab DeathNote <DeathNoteController> {CloseButton.onClick += @.Close}, " +
				"Jailor: prefab JailorDeathNote <JailorDeathNoteController> {ReasonToggles: [new, new, new], CloseButton.onClick += @.Close}}",

			// The roles' extra menus, by the name that the game rules give them; a menu that its controller shows by
			// activating it is inactive until then. Their buttons pick a potion, confirm the second target or close the forged will.
			"GameSceneUIController.AuxAbilityMenus = {" +
				"Transporter: prefab TransporterMenu <TransporterAbilityMenuController> {active: false}, " +
				"Forger: prefab ForgerMenu <ForgerAbilityController, Animator> {CloseButton.onClick += @.HandleClose}, " +
				"Hypnotist: prefab HypnotistMenu <HypnotistAuxAbilityMenuController> {active: false, Choices: [1, 3, 4, 9]}, " +
				"CovenLeader: prefab CovenLeaderMenu <CovenLeaderAbilityMenuController, Drawer> {active: false, ConfirmButton.onClick += @.HandleConfirm}, " +
				"PotionMaster: prefab PotionMasterMenu <PotionMasterAbilityMenuController> {active: false, HealButton.onClick += @.HandlePotionSelected(1), " +
					"AttackButton.onClick += @.HandlePotionSelected(2), InvestigateButton.onClick += @.HandlePotionSelected(3), ConfirmButton.onClick += @.HandleClickConfirm}, " +
				"Necromancer: prefab NecromancerMenu <NecromancerAbilityMenuController, Drawer> {active: false, ConfirmButton.onClick += @.HandleConfirm}}",

			// The taunt menu slides on its own drawer and lists the taunts owned; the characters' name plate sorts in a group.
			"GameSceneUIController.TauntMenu = new <TauntMenuController, Drawer> {Drawer: @., TauntList: new TauntList}",
			"GameSceneWorldController.CharacterNameLabel.SortingGroup = new",

			// The pirate's duel menus: three weapons (attack) or defences, each a button that picks it, shown plain or chosen,
			// with its result; a button confirms the choice.
			"GameSceneUIController.PirateAttackPrefab = prefab <PirateMenuController, Confirm/Button> {Options: [new Rapier <Button> {onClick += @..HandleSelection(1)}, " +
				"new Scimitar <Button> {onClick += @..HandleSelection(2)}, new Pistol <Button> {onClick += @..HandleSelection(3)}], " +
				"SelectedOptions: [new, new, new], Results: [new, new, new], ActiveResults: [new, new, new], Confirm.Button.onClick += @.HandleConfirm}",
			"GameSceneUIController.PirateDefensePrefab = prefab <PirateMenuController, Confirm/Button> {Options: [new SideStep <Button> {onClick += @..HandleSelection(1)}, " +
				"new Backpedal <Button> {onClick += @..HandleSelection(2)}, new Chainmail <Button> {onClick += @..HandleSelection(3)}], " +
				"SelectedOptions: [new, new, new], Results: [new, new, new], ActiveResults: [new, new, new], Confirm.Button.onClick += @.HandleConfirm}",
		};
	}
}
