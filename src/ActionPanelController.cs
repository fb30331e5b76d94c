/*
 * Drives a per-target action panel: SetTarget stores the player and game state to act on,
 * UpdatePanel works out which of nine action buttons apply to that target and shows or hides them,
 * and the button handlers turn clicks into TargetEvent notifications for OnTargetEvent
 * subscribers. Awake pairs each ActionButtons value with its Button before any update. UpdatePanel
 * then fills ButtonStates for every one of those keys before walking the pairs, so the two
 * dictionaries must keep the same key set. SetTarget has to run before UpdatePanel or any handler,
 * since both dereference the stored target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.U2D;

public abstract class ActionPanelController : UIController
{
    /**
     * Availabe action type
     */
    public enum ActionButtons
    {
        Vote,
        CancelVote,
        Ability,
        CancelAbility,
        Taunt,
        LastWill,
        DeathNote,
        Whisper,
        Report
    }

    /**
     * Display State of individual action buttons. Implementation specific
     */
    [HideInInspector] public Dictionary<ActionButtons, bool> ButtonStates = new Dictionary<ActionPanelController.ActionButtons, bool>();

    /**
     * Action Buttons
     */
    public Button VoteButton;
    public Button CancelVoteButton;
    public Button AbilityButton;
    public Button CancelAbilityButton;
    public Button TauntButton;
    public Button LastWillButton;
    public Button DeathNoteButton;
    public Button WhisperButton;
    public Button ReportButton;

    // sprite atlas
    public SpriteAtlas RoleIconSpriteAtlas;

    // icon
    public Image AbilityIcon;
    public Image CancelAbilityIcon;

    /**
     * Target
     */
    protected Target target_;

    /**
     * Mapping of Action Buttons to action widget
     */
    protected Dictionary<ActionButtons, Button> actionButtons_ = new Dictionary<ActionButtons, Button>();

    /**
     * When user interacts with the actions buttons in this panel
     */
    public event Action<TargetEvent> OnTargetEvent;
    /// <summary>
    /// Invokes OnTargetEvent with no null check, so at least one subscriber must be attached before
    /// any button handler fires.
    /// </summary>
    protected void RaiseOnTargetEvent(TargetEvent evt)
    {
        OnTargetEvent(evt);
    }

    void Awake ()
    {
        // Each enum value is mapped to its inspector-assigned button; UpdatePanel's final loop
        // looks up a state for every entry here, so a new ActionButtons value needs both an entry
        // here and a state assignment in UpdatePanel, or that lookup throws.
        actionButtons_[ActionButtons.Ability]       = AbilityButton;
        actionButtons_[ActionButtons.CancelAbility] = CancelAbilityButton;
        actionButtons_[ActionButtons.Vote]          = VoteButton;
        actionButtons_[ActionButtons.CancelVote]    = CancelVoteButton;
        actionButtons_[ActionButtons.Taunt]         = TauntButton;
        actionButtons_[ActionButtons.LastWill]      = LastWillButton;
        actionButtons_[ActionButtons.DeathNote]     = DeathNoteButton;
        actionButtons_[ActionButtons.Whisper]       = WhisperButton;
        actionButtons_[ActionButtons.Report]        = ReportButton;
    }

    /**
     * Set the current user target
     */
    public void SetTarget(Target target)
    {
        // Only stores the reference; nothing on screen changes until UpdatePanel is called.
        target_ = target;
    }
    
    public void HandleToggleAbilityAction()
    {
        // Every handler sends the current target's player with the literal 1 and the event type
        // matching its button.
        RaiseOnTargetEvent(new TargetEvent(TargetEventType.Ability, 1, target_.Player));
    }

    public void HandleToggleCancelAbilityAction()
    {
        RaiseOnTargetEvent(new TargetEvent(TargetEventType.CancelAbility, 1, target_.Player));
    }

    public void HandleToggleVoteAction()
    {
        RaiseOnTargetEvent(new TargetEvent(TargetEventType.Vote, 1, target_.Player));
    }

    public void HandleToggleCancelVoteAction()
    {
        RaiseOnTargetEvent(new TargetEvent(TargetEventType.CancelVote, 1, target_.Player));
    }

    public void HandleClickTauntAction()
    {
        RaiseOnTargetEvent(new TargetEvent(TargetEventType.Taunt, 1, target_.Player));
    }

    public void HandleClickLastWillAction()
    {
        RaiseOnTargetEvent(new TargetEvent(TargetEventType.LastWill, 1, target_.Player));
    }

    public void HandleClickDeathNoteAction()
    {
        RaiseOnTargetEvent(new TargetEvent(TargetEventType.DeathNote, 1, target_.Player));
    }

    public void HandleClickWhisperAction()
    {
        RaiseOnTargetEvent(new TargetEvent(TargetEventType.Whisper, 1, target_.Player));
    }

    public void HandleClickReportAction()
    {
        RaiseOnTargetEvent(new TargetEvent(TargetEventType.Report, 1, target_.Player));
    }

    /**
     * Update states of ButtonState according to gameState-player relationship
     */
    public void UpdatePanel()
    {
        // Ability and CancelAbility share the CanTarget test and split on whether slot 0 is
        // already selected, so when targeting is allowed exactly one of the pair shows, and
        // otherwise neither does.
        ButtonStates[ActionButtons.Ability]       = target_.GameState.Me.CanTarget(target_.GameState, target_.Player) && !target_.IsSelectedForAbility(0);
        ButtonStates[ActionButtons.CancelAbility] = target_.GameState.Me.CanTarget(target_.GameState, target_.Player) && target_.IsSelectedForAbility(0);
        // Taunt is hidden only when the target is both Dead and Burried: a dead player without
        // Burried gives !true || !false = true, so the button still shows.
        ButtonStates[ActionButtons.Taunt]         = target_.GameState.IsInTauntablePhase() && (!target_.Player.Tags.IsSet(PlayerTag.Dead) || !target_.Player.Tags.IsSet(PlayerTag.Burried));
        // Vote and CancelVote split on IsVotedAgainst the same way as the ability pair, but also
        // require the Voting phase.
        ButtonStates[ActionButtons.Vote]          = target_.GameState.CurrentPhase == GameState.Phase.Voting && target_.GameState.Me.CanVoteFor(target_.GameState, target_.Player) && !target_.IsVotedAgainst();
        ButtonStates[ActionButtons.CancelVote]    = target_.GameState.CurrentPhase == GameState.Phase.Voting && target_.GameState.Me.CanVoteFor(target_.GameState, target_.Player) && target_.IsVotedAgainst();
        // LastWill needs a dead target not tagged Cleaned or Stoned; DeathNote needs a dead target
        // with a non-empty note.
        ButtonStates[ActionButtons.LastWill]      = !target_.Player.IsAlive && !target_.Player.Tags.IsSet(PlayerTag.Cleaned) && !target_.Player.Tags.IsSet(PlayerTag.Stoned);
        ButtonStates[ActionButtons.DeathNote]     = !target_.Player.IsAlive && !string.IsNullOrEmpty(target_.Player.DeathNote);
        // Whisper requires the day ability phase, neither side Revealed, both alive, and a target
        // other than the local player.
        ButtonStates[ActionButtons.Whisper]       = target_.GameState.InDayAbilityPhase() && !target_.Player.Tags.IsSet(PlayerTag.Revealed) && !target_.GameState.Me.Tags.IsSet(PlayerTag.Revealed) && target_.Player.IsAlive && target_.GameState.Me.IsAlive && target_.Player != target_.GameState.Me;
        // Report is hidden whenever the target shares the local player's position, which includes
        // targeting oneself.
        ButtonStates[ActionButtons.Report]        = target_.GameState.Me.Position != target_.Player.Position;

        // handle client-side localization of ability name
        string targetLocKey = string.Format("GUI_ROLE_ABILITY_VERB_{0}", target_.GameState.Me.CurrentRole.Id);

        // A fixed target takes priority and its _FIXED key is used without an existence check; the
        // _SELF key is used only when targeting oneself and the key exists, e.g. role Id 5 on self
        // gives GUI_ROLE_ABILITY_VERB_5_SELF if defined, else GUI_ROLE_ABILITY_VERB_5.
        if (target_.GameState.Me.FixedTarget != null)
        {
            targetLocKey = string.Format("GUI_ROLE_ABILITY_VERB_{0}_FIXED", target_.GameState.Me.CurrentRole.Id);
        }
        else if (target_.Player == target_.GameState.Me)
        {
            var key = string.Format("GUI_ROLE_ABILITY_VERB_{0}_SELF", target_.GameState.Me.CurrentRole.Id);
            if (GlobalServiceLocator.LocalizationService.StringExists(key))
            {
                targetLocKey = key;
            }
        }

        // The true argument includes inactive children, so the label is found even while the
        // button is hidden from a previous update.
        AbilityButton.GetComponentInChildren<TextMeshProUGUI>(true).SetText(l10n(targetLocKey));
        CancelAbilityButton.GetComponentInChildren<TextMeshProUGUI>(true).SetText(l10n("GUI_CANCEL"));

        // handle client-side target code
        string targetKey = "target1";
        // The icon key follows the same precedence as the label: targetfixed, then targetself if
        // the role defines it, else target1.
        if (target_.GameState.Me.FixedTarget != null)
        {
            targetKey = "targetfixed";
        }
        else if (target_.GameState.Me == target_.Player && target_.GameState.Me.CurrentRole.Icons.ContainsKey("targetself"))
        {
            targetKey = "targetself";
        }
        // If the role has no icon under the chosen key, both icons keep the sprite they already
        // had; when one is found, ability and cancel share it.
        if (target_.GameState.Me.CurrentRole.Icons.ContainsKey(targetKey))
        {
            var icon = RoleIconSpriteAtlas.GetSprite(target_.GameState.Me.CurrentRole.Icons[targetKey]);
            AbilityIcon.sprite = icon;
            CancelAbilityIcon.sprite = icon;
        }

        foreach (KeyValuePair<ActionButtons, Button> el in actionButtons_)
        {
            // Visibility is applied last, after labels and icons are set, from the states computed
            // above.
            el.Value.gameObject.SetActive(ButtonStates[el.Key]);
        }
    }
}
