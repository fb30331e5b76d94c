/*
 * Lets the player edit a forged will for a chosen target. SetTarget prefills the field from
 * ActiveGameState.ForgedWill, and HandleClose sends the edited text to the game service, confirms
 * with the stored player and hides the menu. The isShown checks keep Show and Hide from firing the
 * shared "Next" trigger twice in a row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ForgerAbilityController : AuxAbilityMenuController
{
    public Button CloseButton;
    public TMP_InputField ForgedWillInput;
    public TextMeshProUGUI PlayerNameLabel;

    protected Animator animator_;

    private Player selectedPlayer_;

    void Awake()
    {
        animator_ = gameObject.GetComponent<Animator>();
    }

    public override void Show()
    {
        if (!isShown)
        {
            isShown = true;
            animator_.SetTrigger("Next");
        }
    }

    public override void Hide()
    {
        if (isShown)
        {
            animator_.SetTrigger("Next");
            isShown = false;
        }
    }

    public override void SetTarget(Player player)
    {
        PlayerNameLabel.SetText(player.Name);
        ForgedWillInput.text = ActiveGameState.ForgedWill;
        selectedPlayer_ = player;
    }

    public void HandleClose()
    {
        GlobalServiceLocator.GameService.SetForgedWill(ForgedWillInput.text);

        // selectedPlayer_ is only set by SetTarget, so it stays null if that was never called.
        RaiseOnConfirmed(selectedPlayer_);
        Hide();
    }
}
