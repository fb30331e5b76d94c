/*
 * Shows one game type as a row whose game modes expand beneath it while it is selected. On
 * selection it creates a GameModeListItem for each mode that matches the item's Brand and is among
 * the user's active modes, skipping ranked lobbies while in a party. Each mode's activation is
 * forwarded through OnGameModeSelected, and deselection destroys those rows. Brand must be set
 * before selection, because both the filtering and the selected label color read it.
 */
using System;
using BMG;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameTypeListItem : ListItem<GameType>
{
    public GameObject GameModeContainer;
    public GameModeListItem GameModeListItemPrefab;
    public TextMeshProUGUI GameTypeNameLabel;
    public Button button;
    public TintController Tinter;

    /// <summary>
    /// Both actions start as empty lambdas so they can be invoked without a null check.
    /// </summary>
    public Action<GameType> OnGameTypeSelected = (a) => {};
    public Action<GameMode> OnGameModeSelected = (a) => {};

    private PermissionLevel brand_;

    public PermissionLevel Brand
    {
        get { return brand_; }

        set { brand_ = value; }
    }

    void Start()
    {
        if (button != null)
        {
            // Clicking the row's own button plays the click sound and raises the base class's
            // item-activated event.
            button.onClick.AddListener(() => {
                this.PlaySound("Sound/Common/ClickSound");

                this.RaiseOnItemActivated();
            });
        }
    }

    protected override void OnSelectedStateChanged()
    {
        if (Selected)
        {
            ShowChildren();
        }
        else
        {
            HideChildren();
        }

        SetSelectedButtonTextColor();
    }

    private void SetSelectedButtonTextColor()
    {
        if (Selected)
        {
            if (GameTypeNameLabel != null)
            {
                GameTypeNameLabel.color = Tinter.GetBrandTextColor(this.brand_);
            }
        }
    else
        {
            if (GameTypeNameLabel != null)
            {
                GameTypeNameLabel.color = Color.white;
            }
        }
    }

    protected override void OnDataSet(GameType data)
    {
        GameTypeNameLabel.SetText(data.Name);
    }

    private void ShowChildren()
    {
        foreach (var gameMode in Data.GameModes)
        {
            if (gameMode.PermissionLevel == brand_ && GlobalServiceLocator.UserService.ActiveGameModes.Contains(gameMode.Id))
            {
                // Party members are not allowed to create or join ranked games.
                if (GlobalServiceLocator.FriendService.InParty &&
                    gameMode.LobbyType == LobbyType.Ranked)
                {
                    continue;
                }

                var item = Instantiate(GameModeListItemPrefab);
                item.SetData(gameMode);

                // Passing false for worldPositionStays keeps the prefab's local layout inside the
                // container.
                item.GetComponent<RectTransform>().SetParent(GameModeContainer.transform, false);

                // The handler ignores its argument and forwards the captured gameMode. Since
                // foreach gives each iteration its own variable, every row reports its own mode.
                item.OnItemActivated += (mode) => {
                    OnGameModeSelected(gameMode);
                };
            }
        }
    }

    private void HideChildren()
    {
        // Unity's Destroy takes effect at the end of the frame, so the children can be destroyed
        // while the loop walks the container's transform.
        foreach (RectTransform child in GameModeContainer.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
