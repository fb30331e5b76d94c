/*
 * Shows the referral reward popup. Load hides every container, then uses the numeric awardType to
 * show a town-point award, an item award, or both. Item awards look up fixed shop entries and
 * display a preview animation or the first image, hiding the loading text when the asynchronous
 * load finishes. The unlocked label comes from a localized template whose %item% is filled with
 * either the point text or the item name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ReferAFriendPopupController : UIController
{
    
    #region Game Object Containers
    [Header("Game Object Containers")]
    public GameObject TownPointContainer;
    public GameObject ItemContainer;
    public GameObject UnlockedContainer;
    public GameObject LoadingTextContainer;
    public GameObject PlusSignContainer;
    #endregion

    #region Text Labels
    [Header("Text Labels")]
    public TextMeshProUGUI TownPointAwardText;
    public TextMeshProUGUI UnlockedText;
    #endregion

    #region LWF
    [Header("LWF")]
    public RectTransform LWFContainer;
    public SalemLWF.FitBehavior LWFFitBehavior;
    #endregion

    #region Image
    [Header("Image")]
    public Image ItemImage;
    #endregion

    /// <summary>
    /// Holds the GameObject created for the preview animation under LWFContainer.
    /// </summary>
    private GameObject LWF; 

    /// <summary>
    /// These values differ from the awardType ints passed to Load, which maps them explicitly; for
    /// example, 2 maps to GrimLobbyIcon.
    /// </summary>
    private enum AwardType
    {
        GrimLobbyIcon = 1,
        FishPet = 2,
        GrimReaperSkin = 3,
    }

    private void Start()
    {
    }

    public void Load(int awardType, int townpointsAwarded)
    { 
        TownPointContainer.SetActive(false);
        ItemContainer.SetActive(false);
        UnlockedContainer.SetActive(false);
        LoadingTextContainer.SetActive(false);
        
        // Types 1 and 8 award points only, 2 to 4 award points then an item, and 5 to 7 award an
        // item only. Any other value logs a warning and leaves everything hidden. Because
        // LoadAward runs after DisplayCurrencyAwarded, it turns the plus sign back on and its item
        // name replaces the point text in the unlocked label.
        switch (awardType)
        {
            case 1: 
            case 8:
                DisplayCurrencyAwarded(townpointsAwarded);
                break;
            case 2: 
                DisplayCurrencyAwarded(townpointsAwarded);
                LoadAward(AwardType.GrimLobbyIcon);
                break;
            case 3:
                DisplayCurrencyAwarded(townpointsAwarded);
                LoadAward(AwardType.FishPet);
                break;
            case 4:
                DisplayCurrencyAwarded(townpointsAwarded);
                LoadAward(AwardType.GrimReaperSkin);
                break;
            case 5:
                LoadAward(AwardType.GrimReaperSkin);
                break;
            case 6:
                LoadAward(AwardType.FishPet);
                break;
            case 7:
                LoadAward(AwardType.GrimLobbyIcon);
                break;
            default:
                UnityEngine.Debug.LogWarningFormat("Unrecognized awardType: {0}", awardType);
                break;
        }
    }

    private void DisplayCurrencyAwarded(int currencyAwarded)
    {
        PlusSignContainer.SetActive(false);
        TownPointContainer.SetActive(true);
        TownPointAwardText.SetText(currencyAwarded.ToString());
        
        UnlockedContainer.SetActive(true);
        string unlockedText = l10n("GUI_RAFUNLOCKED");
        // An award of 500 puts "500" into %amount%, and that text is then placed into the %item%
        // slot of the unlocked template.
        string townPointText = l10n("GUI_RAFTOWN_POINTS_AWARD").Replace("%amount%", currencyAwarded.ToString());
        UnlockedText.SetText(unlockedText.Replace("%item%", townPointText));
    }

    private void LoadAward(AwardType award)
    {
        LoadingTextContainer.SetActive(true);
        Shop.CommonItemData itemData = null;

        // Each award reads one fixed shop category and item id; any other value leaves itemData
        // null.
        if (award == AwardType.GrimLobbyIcon)
        {
            itemData = GlobalServiceLocator.ShopService.GetCommonData(Shop.CategoryType.LobbyIcon, 9);
        }
        else if (award == AwardType.FishPet)
        {
            itemData = GlobalServiceLocator.ShopService.GetCommonData(Shop.CategoryType.Pet, 23);
        }
        else if (award == AwardType.GrimReaperSkin)
        {
            itemData = GlobalServiceLocator.ShopService.GetCommonData(Shop.CategoryType.Character, 34);
        }

        ItemContainer.SetActive(true);
        LWFContainer.gameObject.SetActive(false);
        ItemImage.gameObject.SetActive(false);

        if (itemData != null && !string.IsNullOrEmpty(itemData.PreviewLWFName))
        {
            LWFContainer.gameObject.SetActive(true);

            // The inspector value is replaced by the item's own preview fit behavior.
            LWFFitBehavior = itemData.PreviewFitBehavior;
            LWF = new GameObject(itemData.Name, typeof(RectTransform));
            LWF.GetComponent<RectTransform>().SetParent(LWFContainer, false);

            LWFLoader loader = LWF.AddComponent<LWFLoader>();

            loader.Load(itemData.PreviewLWFName + "/" + itemData.PreviewLWFAnimation, LWFObject.RendererType.UI, true, true, true);
            // The fit target and behavior are applied, and the loading text hidden, only once the
            // loader's promise resolves.
            loader.GetPromise().Then(() =>
            {
                loader.LWF.FitToTransformBehavior = LWFFitBehavior;
                loader.LWF.FitToTransform = LWFContainer;
                LoadingTextContainer.SetActive(false);
            });
        }
        else if (itemData.Images.Count > 0)
        {
            // The image stays fully transparent until the sprite arrives, then turns white so the
            // sprite shows at full colour.
            ItemImage.color = new Color(1,1,1,0);
            ItemImage.gameObject.SetActive(true);
            CreateSprite(itemData.Images[0]).Then(sprite =>
            {
                ItemImage.sprite = sprite;
                ItemImage.preserveAspect = true;
                ItemImage.color = Color.white;
                LoadingTextContainer.SetActive(false);
            });
        }

        // Shown here and hidden by DisplayCurrencyAwarded, so it is visible whenever an item award
        // is displayed.
        PlusSignContainer.SetActive(true);
        
        UnlockedContainer.SetActive(true);
        string unlockedText = l10n("GUI_RAFUNLOCKED");
        string itemText = itemData.Name;
        UnlockedText.SetText(unlockedText.Replace("%item%", itemText));
    }

    private void Close()
    {
        GameObject.Destroy(gameObject);
    }

    public void OnClickClose()
    {
        PlaySound("Sound/Common/ClickSound");
        Close();
    }
}
