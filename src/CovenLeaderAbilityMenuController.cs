/*
 * Builds the first-target chat feedback: the key uses X2 after a previous target, gains _ALT1
 * under Necronomicon, and %target% becomes the target's name.
 */
using UnityEngine;

public class CovenLeaderAbilityMenuController : SecondaryTargetController
{
    public override void RaiseFirstTargetChatMessage()
    {
        string targetMessage = l10n(string.Format("GUI_ROLE_{0}_TARGETING_X{1}{2}", ActiveGameState.Me.CurrentRole.Id, HadPreviousTarget ? 2 : 1, ActiveGameState.Me.Tags.IsSet(PlayerTag.Necronomicon) ? "_ALT1" : string.Empty)).Replace("%target%", firstTarget_.Name);
        RaiseChatFeedback(targetMessage);
    }
}
