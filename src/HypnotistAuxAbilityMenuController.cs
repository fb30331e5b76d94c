/*
 * Menu for picking a hypnotist option for a target player. Once services are ready, it adds one
 * list entry per configured value, localized with "GAME_" plus the value, so 3 gives "GAME_3".
 * SetTarget remembers the player. Okay sends the first selected value and reports the target as
 * confirmed, while Close reports cancellation; both hide the menu.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HypnotistAuxAbilityMenuController : AuxAbilityMenuController
{
    public int[] Choices;

    public HypnotistChoiceListController ChoiceContainer;
    public HypnotistChoiceListItem ChoicePrefab;

    private Player selectedPlayer_;

    private IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        foreach (var choice in Choices)
        {
            ChoiceContainer.AddItem(new HypnotistChoice(choice, l10n("GAME_" + choice)));
        }
    }

    public void HandleClose()
    {
        RaiseOnCanceled();
        Hide();
    }

    public void HandleOkay()
    {
        // With nothing selected, Okay just hides the menu without sending a choice or raising
        // confirmation.
        if (ChoiceContainer.SelectedIndexes.Count > 0)
        {
            GlobalServiceLocator.GameService.SetHypnotistChoice(
                ChoiceContainer.GetSelectionData()[0].Value);
            RaiseOnConfirmed(selectedPlayer_);
        }
        Hide();
    }

    public override void SetTarget(Player player)
    {
        selectedPlayer_ = player;
    }
}
