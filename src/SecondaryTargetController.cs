/*
 * Second-target picker for abilities that take two targets. SetTarget stores the first target and
 * fills a list with each player the local player can target. It also sets the labels and the
 * ability icon and posts a chat line for the first pick. Selection changes in the list set the
 * second target and enable or disable the confirm button. Confirming sends the second target's
 * position to the game service as target 2, posts a chat line and raises confirmation with the
 * first target. Closing, or confirming with nothing selected, raises cancellation, and both paths
 * hide the drawer.
 */
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UE = UnityEngine;

public class SecondaryTargetController : AuxAbilityMenuController
{
    public TextMeshProUGUI ActionDescriptionLabel;
    public SecondaryTargetListController ListController;
    public Button ConfirmButton;
    public TextMeshProUGUI ConfirmButtonLabel;
    public Color ConfirmButtonDisabledColor;

    [Header("Ability Icon")]
    public UE.U2D.SpriteAtlas AbilityIconSpriteAtlas;
    public Image AbilityIcon;

    protected Player firstTarget_;
    protected Player secondTarget_;

    /// <summary>
    /// Label color set in the inspector; Awake captures it and it is restored whenever the confirm
    /// button becomes active.
    /// </summary>
    private Color confirmButtonActiveColor_;

    private void Awake()
    {
        HasCustomChatFeedback = true;

        confirmButtonActiveColor_ = ConfirmButtonLabel.color;
    }

    public override void Show()
    {
        // isShown keeps Show and Hide from calling the Drawer twice in a row.
        if (!isShown)
        {
            var drawer = GetComponent<Drawer>();
            drawer.Show();
            isShown = true;
        }
    }

    public override void Hide()
    {
        if (isShown)
        {
            var drawer = GetComponent<Drawer>();
            drawer.Hide();
            isShown = false;
        }
    }

    public override void SetTarget(Player player)
    {
        firstTarget_ = player;
        // The second target and the list are cleared, so each call starts a fresh selection.
        secondTarget_ = null;

        ListController.Clear();
        // Removing the handler before adding it keeps a single subscription across repeated
        // SetTarget calls.
        ListController.OnSelectionChanged -= HandlePlayerSelectionChanged;
        ListController.OnSelectionChanged += HandlePlayerSelectionChanged;
        foreach (Player p in ActiveGameState.Players)
        {
            if (ActiveGameState.Me.CanTarget(ActiveGameState, p))
            {
                ListController.AddItem(p);
            }
        }

        ConfirmButtonLabel.SetText(l10n("GUI_ROLE_ABILITY_VERB_" + ActiveGameState.Me.CurrentRole.Id));

        // Key has the form GUI_ROLE_<role id>_SECOND_TARGET_TITLE. The label is hidden when the
        // key is missing, and %player% is replaced with the first target's name.
        var descriptionKey = "GUI_ROLE_" + GlobalServiceLocator.GameService.ActiveGameState.Me.CurrentRole.Id + "_SECOND_TARGET_TITLE";
        var descriptionExists = GlobalServiceLocator.LocalizationService.StringExists(descriptionKey);

        if (descriptionExists)
        {
            ActionDescriptionLabel.gameObject.SetActive(true);
            ActionDescriptionLabel.SetText(l10n(descriptionKey).Replace("%player%", firstTarget_.Name));
        }
        else
        {
            ActionDescriptionLabel.gameObject.SetActive(false);
        }

        // The icon comes from the role's "target2" entry and is hidden when the role has none.
        if(ActiveGameState.Me.CurrentRole.Icons.ContainsKey("target2"))
        {
            AbilityIcon.gameObject.SetActive(true);
            AbilityIcon.sprite = AbilityIconSpriteAtlas.GetSprite(ActiveGameState.Me.CurrentRole.Icons["target2"]);
        }
        else
        {
            AbilityIcon.gameObject.SetActive(false);
        }

        // Nothing is selected yet, so confirm stays disabled until the list reports a selection.
        SetConfirmButtonActive(false);

        RaiseFirstTargetChatMessage();
    }

    public virtual void RaiseFirstTargetChatMessage()
    {
        StringBuilder message = new StringBuilder();
        // For example, role Id 7 with no previous target reads GUI_ROLE_7_TARGETING_X1, and
        // HadPreviousTarget switches the suffix to X2.
        message.Append(l10n(string.Format("GUI_ROLE_{0}_TARGETING_X{1}", ActiveGameState.Me.CurrentRole.Id, HadPreviousTarget ? "2" : "1")))
               .Replace("%target%", firstTarget_.Name);
        RaiseChatFeedback(message.ToString());
    }

    public virtual void RaiseSecondTargetChatMessage()
    {
        StringBuilder message = new StringBuilder();
        // Appends _SELF when the second target is at the local player's position, giving for
        // example GUI_ROLE_7_TARGETING_X1_TARGET2_SELF.
        message.Append(l10n(string.Format("GUI_ROLE_{0}_TARGETING_X{1}_TARGET2{2}", ActiveGameState.Me.CurrentRole.Id, HadPreviousTarget ? "2" : "1",
                                          ActiveGameState.Me.Position == secondTarget_.Position ? "_SELF" : string.Empty))).Replace("%target%", secondTarget_.Name);
        RaiseChatFeedback(message.ToString());
    }

    private void HandlePlayerSelectionChanged()
    {
        // Only the first selected entry becomes the second target.
        if (ListController.GetSelectionData().Count > 0)
        {
            secondTarget_ = ListController.GetSelectionData()[0];
            SetConfirmButtonActive(true);
        }
        else
        {
            secondTarget_ = null;
            SetConfirmButtonActive(false);
        }
    }

    private void HandlePlayerSelected(ListItem<Player> selectedItem)
    {
        secondTarget_ = selectedItem.Data;
    }

    public void HandleClose()
    {
        RaiseOnCanceled();

        Hide();
    }

    public virtual void HandleConfirm()
    {
        if (secondTarget_ != null)
        {
            // The 2 is the target slot; the first target is not sent again here.
            GlobalServiceLocator.GameService.TargetPosition(2, secondTarget_.Position);
            RaiseSecondTargetChatMessage();
            RaiseOnConfirmed(firstTarget_);
        }
        else
        {
            RaiseOnCanceled();
        }

        Hide();
    }

    private void SetConfirmButtonActive(bool isActive)
    {
        if (isActive)
        {
            ConfirmButton.interactable = true;
            ConfirmButtonLabel.color = confirmButtonActiveColor_;
        }
        else
        {
            ConfirmButton.interactable = false;
            ConfirmButtonLabel.color = ConfirmButtonDisabledColor;
        }
    }
}
