/*
 * One row of the target menu. It shows the player's name, 1-based seat, role name and color, vote
 * count, vote toggle and tag icons, plus a selection icon when the player is the local player's
 * first ability target. When an ActionPanelPrefab is given, Start creates an action panel for the
 * row and forwards its target events, and the row's button is interactable only while that panel
 * has an enabled button. Setting data stores the target and redraws the row, and UpdateItem can be
 * called again to redraw it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UE = UnityEngine;

[System.Serializable]
public class PlayerTagIconDictionary : SerializableDictionary<PlayerTag, GameObject> { }

public class TargetMenuItemController : ListItem<Target>
{
    [Header("Interaction")]
    public Button ActivationButton;
    public Image SelectionIcon;
    public GameObject CounterPanel;
    public TextMeshProUGUI CounterLabel;
    public Image MainPanelImage;
    public Image SelectedImage;
    public UE.U2D.SpriteAtlas RoleIconAtlas;
    public Toggle VotedFor;

    [Header("List Item Info")]
    public TextMeshProUGUI PlayerNameLabel;
    public TextMeshProUGUI RoleNameLabel;
    public TextMeshProUGUI PositionLabel;
    public PlayerTagIconDictionary TagIcons;

    [Header("ActionPanelController")]
    public GameObject ActionPanelContainer;
    public ActionPanelController ActionPanelPrefab;

    [HideInInspector]
    public ActionPanelController ActionPanel;

    private Target targetInfo_;

    [HideInInspector]
    public System.Action<TargetEvent> OnTargetEvent = (TargetEvent e) => { };

    public void Start()
    {
        // Start reads targetInfo_, so data must be set before Start runs.
        if (ActionPanelPrefab != null)
        {
            ActionPanel = Instantiate(ActionPanelPrefab);
            ActionPanel.SetTarget(targetInfo_);
            ActionPanel.GetComponent<RectTransform>().SetParent(ActionPanelContainer.transform, false);
            // Adds the delegate held in OnTargetEvent at this moment; handlers added to this item
            // later do not reach the panel.
            ActionPanel.OnTargetEvent += OnTargetEvent;
            ActionPanel.gameObject.SetActive(true);
        }

        ActivationButton.onClick.AddListener(() =>
        {
            PlaySound("Sound/Common/ClickSound");
            RaiseOnItemActivated();
        });
    }

    public void UpdateItem()
    {
        var targetKey = "target1";

        // Icon key precedence is "targetfixed" when the local player has a fixed target, then
        // "targetself" when this row is the local player and the role has that icon, and otherwise
        // "target1". If the role has no icon for the chosen key, the previous sprite stays.
        if(targetInfo_.GameState.Me.FixedTarget != null)
        {
            targetKey = "targetfixed";
        }
        else if(targetInfo_.Player == targetInfo_.GameState.Me && targetInfo_.GameState.Me.CurrentRole.Icons.ContainsKey("targetself"))
        {
            targetKey = "targetself";
        }

        if (targetInfo_.GameState.Me.CurrentRole.Icons.ContainsKey(targetKey))
        {
            var targetIcon = RoleIconAtlas.GetSprite(targetInfo_.GameState.Me.CurrentRole.Icons[targetKey]);
            SelectionIcon.sprite = targetIcon;
        }

        PlayerNameLabel.SetText(targetInfo_.Player.Name);
        // Positions are 0-based, so position 0 shows as 1.
        PositionLabel.SetText((targetInfo_.Player.Position +1).ToString());

        if (targetInfo_.Player.CurrentRole != null)
        {
            RoleNameLabel.SetText(targetInfo_.Player.CurrentRole.Name);
            RoleNameLabel.color = targetInfo_.Player.CurrentRole.Color;
        }
        else
        {
            RoleNameLabel.SetText(string.Empty);
        }

        if (!targetInfo_.Player.IsAlive)
        {
            PlayerNameLabel.color = Color.gray;
        }

        if (ActionPanel != null)
        {
            ActionPanel.UpdatePanel();

            // The row can be activated only when at least one panel button is enabled.
            ActivationButton.interactable = ActionPanel.ButtonStates.ContainsValue(true);
        }

        // Only target slot 0 is checked, so picks in later slots show no icon.
        SelectionIcon.gameObject.SetActive(targetInfo_.IsSelectedForAbility(0));

        CounterLabel.SetText(targetInfo_.Player.VoteCount.ToString());
        if(targetInfo_.Player.VoteCount > 0)
        {
            CounterPanel.SetActive(true);
        }
        else
        {
            CounterPanel.SetActive(false);
        }

        VotedFor.isOn = targetInfo_.GameState.Me.VoteTarget == targetInfo_.Player;

        foreach (var tagIconEntry in TagIcons)
        {
            tagIconEntry.Value.SetActive(targetInfo_.Player.Tags.IsSet(tagIconEntry.Key));
        }
    }

    protected override void OnSelectedStateChanged()
    {
        ActionPanelContainer.SetActive(Selected);
        SelectedImage.enabled = Selected;

        if (Selected)
        {
            PlayerNameLabel.fontStyle = FontStyles.Underline;
        }
        else
        {
            PlayerNameLabel.fontStyle = FontStyles.Normal;
        }
    }

    protected override void OnDataSet(Target targetInfo)
    {
        targetInfo_ = targetInfo;
        UpdateItem();
    }
}
