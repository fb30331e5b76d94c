/*
 * One game mode under a game type in the mode selection lists: shows the mode's label and
 * reports a press on its button through OnItemActivated.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameModeListItem : ListItem<GameMode>
{
    public TextMeshProUGUI GameModeNameLabel;
    public Button button;

    void Start()
    {
        if (button != null)
        {
            button.onClick.AddListener(HandleClick);
        }
    }

    public void HandleClick()
    {
        PlaySound("Sound/Common/ClickSound");

        RaiseOnItemActivated();
    }

    protected override void OnDataSet(GameMode data)
    {
        if (GameModeNameLabel != null)
        {
            GameModeNameLabel.SetText(data.Label);
        }
    }
}
