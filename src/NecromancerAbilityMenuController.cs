/*
 * Builds the localized chat lines shown after each target pick in this ability menu: it assembles
 * a string key from the game state, localizes it and fills its placeholders.
 */
using TMPro;
using UnityEngine;

public class NecromancerAbilityMenuController : SecondaryTargetController {
  public override void RaiseFirstTargetChatMessage() {
    // Key example: role 59 picking itself with no previous target gives
    // GUI_ROLE_59_TARGETING_X1_SELF, and %target% becomes the target's name.
    var message = l10n(string.Format("GUI_ROLE_{0}_TARGETING_X{1}{2}", ActiveGameState.Me.CurrentRole.Id, HadPreviousTarget ? "2" : "1", ActiveGameState.Me.Position == firstTarget_.Position ? "_SELF" : string.Empty)).Replace("%target%", firstTarget_.Name);
    RaiseChatFeedback(message);
  }

  public override void RaiseSecondTargetChatMessage() {
    var message = string.Empty;
    var monstertype = string.Empty;
    var targetmessages = string.Empty;
    var targetCount = HadPreviousTarget ? "X2" : "X1";
    var verb = string.Empty;
    // The monster word and the verb depend on whether the player picked themselves as the first
    // target.
    if (ActiveGameState.Me == firstTarget_) {
      monstertype = l10n("GUI_GHOUL");
      verb = l10n("GUI_ROLE_ABILITY_VERB_59_GHOUL");
    } else {
      monstertype = l10n("GUI_ZOMBIE");
      verb = l10n("GUI_ROLE_ABILITY_VERB_" + firstTarget_.CurrentRole.Id);
    }
    if (ActiveGameState.Me == secondTarget_) {
      targetmessages = "_SELF";
    } else {
      targetmessages = string.Empty;
    }
    message = l10n(string.Format("GUI_ROLE_59_TARGETING_{0}_TARGET2{1}", targetCount, targetmessages)).Replace("%monstertype%", monstertype).Replace("%actiontype%", verb).Replace("%target%", secondTarget_.Name);
    RaiseChatFeedback(message);
  }
}
