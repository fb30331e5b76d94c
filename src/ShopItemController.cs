using Shop;
using UnityEngine;
using static SalemLWF;
using TMPro;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// controller to manipulate the shop item page
/// </summary>
public class ShopItemController : UIController
{
    public TextMeshProUGUI Name;
    public GameObject TPPanel;
    public GameObject MPPanel;
    public GameObject ProgressPanel;
    public GameObject USDPanel;
    public TextMeshProUGUI TPCost;
    public TextMeshProUGUI MPCost;
    public TextMeshProUGUI USDCost;
    public GameObject CostPanel;
    public TextMeshProUGUI AlreadyOwnedLabel;
    public TextMeshProUGUI UseLabel;
    public TextMeshProUGUI LoadingText;
    public TextMeshProUGUI Progress;
    public GameObject ThemeFlag;

    [Header("LWF")]
    public RectTransform LWFContainer;
    public FitBehavior LWFFitBehavior;

    [Header("Image")]
    public UnityEngine.UI.Image ItemImage;

    [Header("XML")]
    public GameObject XMLAssetContainer;
    public ShopXmlAssetLoader ShopXmlLoaderPrefab;

    [Header("Popup Prefabs")]
    public PremiumPopupController premiumPopupPrefab;

    private GameObject LWF;

    private ShopXmlAssetLoader loader_;

    private int currentImageIndex_;

    private List<string> images_;

    private string loading;

    public virtual void Show()
    {
        Debug.LogFormat("Showing ShopItem.");
        TPPanel.SetActive(true);
        MPPanel.SetActive(true);
        USDPanel.SetActive(true);
        ProgressPanel.SetActive(true);
        Name.gameObject.SetActive(true);
        AlreadyOwnedLabel.gameObject.SetActive(false);
        UseLabel.gameObject.SetActive(false);
        ThemeFlag.SetActive(false);

        loading = l10n("GUI_LOADING") + "...";
        LoadingText.SetText(loading);

        if (this.LWF != null)
        {
            this.LWF.gameObject.SetActive(true);
        }

        ItemImage.gameObject.SetActive(true);
        XMLAssetContainer.gameObject.SetActive(true);
    }


    public virtual void Hide()
    {
        Debug.LogFormat("Hiding ShopItem.");
        TPPanel.SetActive(false);
        MPPanel.SetActive(false);
        USDPanel.SetActive(false);
        ProgressPanel.SetActive(false);
        Name.gameObject.SetActive(false);
        AlreadyOwnedLabel.gameObject.SetActive(false);
        UseLabel.gameObject.SetActive(false);
        ThemeFlag.SetActive(false);

        if (this.LWF != null)
        {
            this.LWF.gameObject.SetActive(false);
        }

        ItemImage.gameObject.SetActive(false);
        XMLAssetContainer.gameObject.SetActive(false);
    }


    /// <summary>
    /// Load the given shop item
    /// </summary>
    public void Load(CommonItemData data)
    {
        Debug.LogFormat("Initializing load of {0}.", data.Name);
        StopAllCoroutines();

        LoadingText.gameObject.SetActive(true);
        Name.SetText(data.Name);

        bool skip = IsItemReadyForUse(data);

        if (skip)
        {
            // turn off the cost panels
            MPPanel.SetActive(false);
            TPPanel.SetActive(false);
            USDPanel.SetActive(false);
            CostPanel.SetActive(false);

            // turn on the use panel
            UseLabel.gameObject.SetActive(true);
        }
        else
        {
            UseLabel.gameObject.SetActive(false);

            // some packs actually have free currency from themed downloads, they are still packs because they also have 
            // the theme in XML form, but because of this, the groupings get a little screwy, so we pull the currency from
            // the associated theme (parent) pack in this case.
            if (data.IsPack && data.id != data.PackId)
            {
                CommonItemData packData = GlobalServiceLocator.ShopService.GetCommonData(CategoryType.Pack, data.PackId);

                if (packData != null)
                {
                    MPPanel.SetActive(packData.FreeCurrency > 0 && !string.IsNullOrEmpty(packData.FreeProductId));
                    MPCost.SetText(packData.FreeCurrency.ToString());

                    TPPanel.SetActive(packData.PaidCurrency > 0 && !string.IsNullOrEmpty(packData.PaidProductId));
                    TPCost.SetText(packData.PaidCurrency.ToString());

                    USDPanel.SetActive(packData.USD > 0 && !string.IsNullOrEmpty(packData.USDProductId));
                    USDCost.SetText(packData.USD.ToString());
                }
                else
                {
                    // this should not really happen, if it does, it means the shop data loaded is inconsistent with the xml files
                    Debug.LogErrorFormat("Unable to retrieve parent theme pack data for shop item id: {0}", data.id);
                }
            }
            else
            {
                MPPanel.SetActive(data.FreeCurrency > 0 && !string.IsNullOrEmpty(data.FreeProductId));
                MPCost.SetText(data.FreeCurrency.ToString());

                TPPanel.SetActive(data.PaidCurrency > 0 && !string.IsNullOrEmpty(data.PaidProductId));
                TPCost.SetText(data.PaidCurrency.ToString());

                USDPanel.SetActive(data.USD > 0 && !string.IsNullOrEmpty(data.USDProductId));
                USDCost.SetText(data.USD.ToString());
            }
        }

        ProgressPanel.SetActive(false);
        AlreadyOwnedLabel.gameObject.SetActive(false);

        // the theme flag is only shown for packs
        ThemeFlag.SetActive(data.IsPack);

        if (data.IsReferAFriend)
        {
            bool isMaxOwned = IsMaxOwned(data);

            if (!isMaxOwned)
            {
                int required = data.ReferralsNeeded;
                int have = GlobalServiceLocator.UserService.Statistics.FriendsReferred;

                const string SHOP_RAFITEM_INFO = "GUI_SHOP_RAFITEM_INFO";
                string info = l10n(SHOP_RAFITEM_INFO);

                // display in the form "You've referred x of y friends"
                string message = $"{info} {have.ToString()}/{required.ToString()}";

                Progress.SetText(message);
                ProgressPanel.SetActive(true);
            }
        }
        else if (data.PromotionalItemType == (int)UserItemType.Premium360 ||
        data.PromotionalItemType == (int)UserItemType.PremiumOneTime)
        {
            string text = l10n("GUI_SHOP_PREMIUM");
            Progress.SetText(text);
            ProgressPanel.SetActive(true);
        }
        else if (data.PromotionalItemType == (int)UserItemType.Steam)
        {
            string text = l10n("GUI_SHOP_STEAM_POWERED");
            Progress.SetText(text);
            ProgressPanel.SetActive(true);
        }

        // kill any existing xml loaders
        if (LWF != null)
        {
            Destroy(LWF);
        }

        if (loader_ != null)
        {
            Debug.Log("Removing loader.");
            loader_.Remove();
        }

        // disable everything, and enable what we need below
        LWFContainer.gameObject.SetActive(false);
        ItemImage.gameObject.SetActive(false);
        XMLAssetContainer.SetActive(false);

        // set up LWF here, only requires animation
        if (!string.IsNullOrEmpty(data.PreviewLWFName))
        {
            LWFFitBehavior = data.PreviewFitBehavior;

            LWFContainer.gameObject.SetActive(true);

            // mimicking how we do asset bundle loaded objects elsewhere
            LWF = new GameObject(data.Name, typeof(RectTransform));
            LWF.GetComponent<RectTransform>().SetParent(LWFContainer, false);

            // we just default to using UI layer
            const LWFObject.RendererType RENDERED_TYPE = LWFObject.RendererType.UI;

            // we default to loop animation == true and play on init == true
            LWFLoader loader = LWF.AddComponent<LWFLoader>();
            loader.Load(data.PreviewLWFName + "/" + data.PreviewLWFAnimation, RENDERED_TYPE, true, true, true);

            // post set up to enable fit transform tracking
            loader.GetPromise().Then(() =>
            {
                loader.LWF.FitToTransformBehavior = LWFFitBehavior;
                loader.LWF.FitToTransform = LWFContainer;
                LoadingText.gameObject.SetActive(false);
            });
        }
        else if (data.Images.Count > 0)
        {
            // fade out the item image in preparation
            ItemImage.color = new Color(1f, 1f, 1f, 0f);

            images_ = data.Images;
            currentImageIndex_ = 0;
            ItemImage.gameObject.SetActive(true);

            // load only the first image for now, start rotation if there are more
            CreateSprite(data.Images[0]).Then((sprite) =>
            {
                ItemImage.sprite = sprite;
                ItemImage.preserveAspect = true;
                ItemImage.color = Color.white;
                LoadingText.gameObject.SetActive(false);

                if (data.Images.Count > 1)
                {
                    StartCoroutine(RotateImages());
                }
            });
        }
        else if (data.XMLAssetList != null)
        {
            // spawn our asset loader
            loader_ = Instantiate(ShopXmlLoaderPrefab) as ShopXmlAssetLoader;
            XMLAssetContainer.SetActive(true);

            if (loader_ != null)
            {
                // get the reference transform for the loader from our instance and use it as its new parent
                loader_.loader.referenceTransform = XMLAssetContainer.GetComponent<RectTransform>();
                loader_.GetComponent<RectTransform>().SetParent(loader_.loader.referenceTransform, false);

                // add the custom load event
                loader_.loader.OnActivate.AddListener(HandleXmlAssetActivation);
                loader_.gameObject.SetActive(true);

                // load the asset and apply default sizing and position logic if specified
                loader_.Load(data.XMLAssetList, data.ApplyXmlSizeAndPositioning);

                // get the main container and set the alignment so everything starts from the top left
                RectTransform assetListT = loader_.gameObject.GetComponent<RectTransform>();
                assetListT.SetPivot(ExtensionMethods.PivotPresets.TopLeft);

                LoadingText.gameObject.SetActive(false);
            }
        }

        if (!skip)
        {
            SetMaxOwned(IsMaxOwned(data));
        }
    }

    IEnumerator RotateImages()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);
            if (currentImageIndex_ == images_.Count - 1)
            {
                currentImageIndex_ = 0;
            }
            else
            {
                currentImageIndex_++;
            }

            CreateSprite(images_[currentImageIndex_]).Then((sprite) =>
            {
                ItemImage.sprite = sprite;
            });
        }
    }


    /// <summary>
    /// Returns true if the given shop item is already owned
    /// </summary>
    bool IsItemReadyForUse(CommonItemData data)
    {
        bool ret = false;

        if (data.ItemCategoryType == CategoryType.Account)
        {
            if (data.id == (int)AccountPackId.ThemeA)
            {
                ret = GlobalServiceLocator.UserService.Inventory.OwnsItem(UserItemType.AccountItem, (int)AccountPackId.ThemeA);
            }
        }

        return ret;
    }


    /// <summary>
    /// Returns true if user has already maxed out on this item
    /// </summary>
    bool IsMaxOwned(CommonItemData data)
    {
        Category category = GlobalServiceLocator.ShopService.GetCategory(data.ItemCategoryType);

        return GlobalServiceLocator.UserService.IsMaxOwned(category, data.ItemCategoryType, data.id);
    }


    /// <summary>
    /// Set the already owned label or show the cost panel based on the given isMaxOwned status.
    /// </summary>
    void SetMaxOwned(bool isMaxOwned)
    {
        AlreadyOwnedLabel.gameObject.SetActive(isMaxOwned);
        CostPanel.SetActive(!isMaxOwned);
    }


    /// <summary>
    /// Function that handles the response to asset events. 
    /// Allows us to add custom logic that we need per component
    /// </summary>
    public void HandleXmlAssetActivation(XmlAssetLoader.XmlAssetEventData eventData)
    {
        string action = eventData.assetEvent.action;
        string data = eventData.assetEvent.data;
        Debug.LogFormat("Shop : Handle event '{0}'", action);

        // each action should be defined in the xml file
        switch (action)
        {
            case ("openPremiumPopup"):
                Canvas c = GetComponentInParent<Canvas>();
                if (c != null)
                {
                    PlaySound("Sound/Common/ClickSound");
                    PremiumPopupController controller = CreatePrefab(premiumPopupPrefab, c.GetComponent<RectTransform>());
                    controller.ShowPopup(false);
                }
                else
                {
                    Debug.LogWarning("Unable to find target canvas to parent to premiumPopupPrefab.");
                }
                break;
            default:
                break;
        }
    }
}
