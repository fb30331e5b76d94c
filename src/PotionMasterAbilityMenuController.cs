/*
 * Lets the player pick one of three potions for a chosen target. SetTarget stores the target and
 * preselects the first ready potion, and Show refreshes the cooldown displays from the player's
 * state. Confirming sends the choice to the game service, posts a chat line, raises the confirm
 * event and hides the menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PotionMasterAbilityMenuController : AuxAbilityMenuController {
  public Image HealPotion;
  public TextMeshProUGUI HealCounterLabel;
  public Button HealButton;

  public Image AttackPotion;
  public TextMeshProUGUI AttackCounterLabel;
  public Button AttackButton;

  public Image InvestigatePotion;
  public TextMeshProUGUI InvestigateCounterLabel;
  public Button InvestigateButton;

  public TextMeshProUGUI TargetingLabel;
  public TextMeshProUGUI ActionLabel;

  public Button ConfirmButton;
  public TextMeshProUGUI ConfirmButtonLabel;

  private string targetName_;
  private string targetAction_;
  private Player target_;

  private PotionMasterPotionType selectedPotionType_;

  public void Awake() {
    HasCustomChatFeedback = true;
  }

  public override void SetTarget(Player target) {
    target_ = target;
    SetTargetName(target.Name);
    // Potions are checked in the order heal, attack, investigate. If all three are cooling down,
    // nothing is preselected and the confirm button keeps its earlier state.
    if (ActiveGameState.Me.HealPotionCooldown == 0) {
      HandlePotionSelected(1);
    } else if (ActiveGameState.Me.AttackPotionCooldown == 0) {
      HandlePotionSelected(2);
    } else if (ActiveGameState.Me.InvestigatePotionCooldown == 0) {
      HandlePotionSelected(3);
    }
  }

  public void SetPotionCooldowns(int healPotion, int attackPotion, int investigatePotion) {
    // A cooldown of c fills (3-c)/3, so c = 1 gives 0.667 and the label "2/3"; only c = 0 enables
    // the button.
    HealPotion.fillAmount = (3 - healPotion) / 3.0f;
    AttackPotion.fillAmount = (3 - attackPotion) / 3.0f;
    InvestigatePotion.fillAmount = (3- investigatePotion) / 3.0f;

    HealCounterLabel.SetText(string.Format("{0}/{1}", 3 - healPotion, 3));
    AttackCounterLabel.SetText(string.Format("{0}/{1}", 3 - attackPotion, 3));
    InvestigateCounterLabel.SetText(string.Format("{0}/{1}", 3 - investigatePotion, 3));

    HealButton.interactable = healPotion == 0;
    AttackButton.interactable = attackPotion == 0;
    InvestigateButton.interactable = investigatePotion == 0;
  }

  public void SetTargetName(string name) {
    targetName_ = name;
    TargetingLabel.SetText(l10n("GUI_POTION_MASTER_SUBHEADER").Replace("%name%", name));
  }

  public void HandlePotionSelected(int potion) {
    // The int is cast to the enum without checks, and a value matching no case keeps the previous
    // action text.
    selectedPotionType_ = (PotionMasterPotionType)potion;
    
    switch(selectedPotionType_) {
    case PotionMasterPotionType.Heal:
      targetAction_ = l10n("GUI_POTION_MASTER_HEAL");
      break;
    case PotionMasterPotionType.Attack:
      targetAction_ = l10n("GUI_POTION_MASTER_KILL");
      break;
    case PotionMasterPotionType.Investigate:
      targetAction_ = l10n("GUI_POTION_MASTER_REVEAL");
      break;
    }

    ConfirmButton.interactable = true;
    ConfirmButtonLabel.color = Color.white;
    ConfirmButtonLabel.SetText(targetAction_);
    // Uses targetName_, so SetTargetName must run first, as it does in SetTarget.
    ActionLabel.SetText(targetAction_ + " " + targetName_);
  }

  public void HandleClickConfirm() {
    // The choice goes to the game service before the chat line and the confirm event. Each potion
    // has its own chat key, with %target% set to the target's name.
    GlobalServiceLocator.GameService.ChoosePotion(selectedPotionType_);
    switch(selectedPotionType_) {
    case PotionMasterPotionType.Heal:
      RaiseChatFeedback(l10n("GUI_ROLE_57_TARGETING_X1").Replace("%target%", targetName_));
      break;
    case PotionMasterPotionType.Attack:
      RaiseChatFeedback(l10n("GUI_ROLE_57_TARGETING_X1_ALT2").Replace("%target%", targetName_));
      break;
    case PotionMasterPotionType.Investigate:
      RaiseChatFeedback(l10n("GUI_ROLE_57_TARGETING_X1_ALT1").Replace("%target%", targetName_));
      break;
    }
    RaiseOnConfirmed(target_);
    Hide();
  }

  public void HandleClickCancel() {
    RaiseOnCanceled();
    Hide();
  }

  public override void Show() {
    base.Show();
    SetPotionCooldowns(ActiveGameState.Me.HealPotionCooldown, ActiveGameState.Me.AttackPotionCooldown, ActiveGameState.Me.InvestigatePotionCooldown);
  }

  
}
