/*
 * List row for one player in the second-target list. It shows the player's name and tints the
 * background with SelectedColor while the row is selected, restoring the color captured in Start
 * otherwise. On click it plays a sound and raises item activation.
 */
using TMPro;
using UE = UnityEngine;
using UnityEngine.UI;

public class SecondaryTargetListItem : ListItem<Player>
{
    public TextMeshProUGUI PlayerNameLabel;
    public UE.UI.Button button;
    public UE.UI.Image buttonBackground;

    public UE.Color SelectedColor;

    private UE.Color defaultColor_;

    void Start()
    {
        defaultColor_ = buttonBackground.color;
        if (button != null)
        {
            button.onClick.AddListener(() =>
            {
                PlaySound("Sound/Common/ClickSound");
                RaiseOnItemActivated();
            });
        }
    }

    protected override void OnSelectedStateChanged()
    {
        if (selected_)
        {
            buttonBackground.color = SelectedColor;
        }
        else
        {
            buttonBackground.color = defaultColor_;
        }
    }

    protected override void OnDataSet(Player data)
    {
        PlayerNameLabel.SetText(data.Name);
    }
}
