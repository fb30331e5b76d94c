/*
 * Builds a menu for choosing another player after the player's first ability target. Start waits
 * for services, destroys the menu when no target has been chosen, then fills the labels and
 * creates one button per player the player can target. A button click only records that player's
 * position. Confirming sends the position, closing cancels, and both destroy the menu.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TransporterAbilityMenuController : AuxAbilityMenuController
{
    public Button PlayerButtonPrefab;
    public GameObject PlayerButtonContainer;
    public TextMeshProUGUI Title;
    public TextMeshProUGUI AbilityLabel;

    private int? selectedPosition_;
    

    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
		
        GameState GameState = GlobalServiceLocator.GameService.ActiveGameState;

        // AbilityTargets[0] is read below, so the menu needs at least one target.
        if (GameState.Me.AbilityTargets.Count < 1)
        {
            Destroy(gameObject);
            yield break;
        }

        string abilityName = l10n("GUI_ROLE_" + GameState.Me.CurrentRole.Id + "_ABILITY_NAME");
        // An empty localization for the role falls back to a generic night or day label.
        if (string.IsNullOrEmpty(abilityName))
        {
            if (GameState.InNightAbilityPhase())
            {
                abilityName = l10n("GUI_NIGHT_ABILITY");

            }
            else
            {
				abilityName = l10n("GUI_DAY_ABILITY");
            }
        }
        
        AbilityLabel.SetText(abilityName);

        string title = l10n("GUI_ROLE_" + GameState.Me.CurrentRole.Id + "_SECOND_TARGET_TITLE");
        title = title.Replace("%player%", GameState.Me.AbilityTargets[0].Name);
        Title.SetText(title);
        
        foreach (var player in GameState.Players)
        {
            if (GameState.Me.CanTarget(GameState, player))
            {
            
                var buttonObject = Instantiate<Button>(PlayerButtonPrefab);
                buttonObject.gameObject.transform.SetParent(PlayerButtonContainer.transform, false);
                var text = buttonObject.gameObject.GetComponentInChildren<TextMeshProUGUI>();
                text.SetText(player.Name);
                // Copied per iteration so that each button's lambda keeps its own player's
                // position.
                var playerPosition = player.Position;
                buttonObject.onClick.AddListener(() => {
                    selectedPosition_ = playerPosition;
                });
            }
        }
    }

    public override void SetTarget(Player target)
    {
    }

    public void HandleConfirmClicked()
    {
        // Without a choice, confirm just closes the menu.
        if (selectedPosition_ != null)
        {
            GlobalServiceLocator.GameService.TargetPosition(2, selectedPosition_.Value);
        }
        
        Destroy(gameObject);
    }

    public void HandleCloseClicked()
    {
        GlobalServiceLocator.GameService.CancelTarget(1);
        Destroy(gameObject);
    }
	
}
