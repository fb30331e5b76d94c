/*
 * Shows a purchase popup for one shop item. SetData fills the labels and enables one purchase
 * button per currency that has both a product id and a price. It also picks a single preview,
 * either an animation, rotating images or XML assets. The Quantity property and the input-field
 * handler keep quantity_ in step with the button prices through UpdateButtonPrices. A purchase
 * click looks up the product id stored for that currency, raises OnPurchaseClicked with it and the
 * quantity, then destroys the popup. SetData must run before any quantity change, because
 * UpdateButtonPrices reads data_.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class PurchaseProductController : UIController
{

    #region MonoBehaviour Inspector Variables

    [Header("Loaders")]
    public LWFLoader LWFContainer;
    public XmlAssetLoader XMLAssetLoader;

    [Header("UI")]
    public TextMeshProUGUI NameLabel;
    public SalemLWF.FitBehavior LWFFitBehavior;
    public Image ItemImage;
    public RectTransform DialogPanel;
    public RectTransform QuantityPanel;
    public TMP_InputField QuantityInput;
    public TextMeshProUGUI OwnedLabel;
    public GameObject ButtonsPanel;
    public TextMeshProUGUI AlreadyOwnedLabel;
    public GameObject ThemeFlag;
    /// <summary>
    /// The owned count, read from the inventory in SetData only when MaxQuantity is above 1.
    /// HandleOnValueChanged subtracts it from MaxQuantity to cap what can still be bought.
    /// </summary>
    public int CurrentQuantity;

    [Header("Popups")]
    public PremiumPopupController premiumPopupPrefab;

    [SerializeField]
    public CurrencyPurchaseButtonDictionary PurchaseButtons;

    #endregion

    /// <summary>
    /// Applied to both axes of the loaded preview animation.
    /// </summary>
    public float ItemScale = 1;
    /// <summary>
    /// Values above 1 show the quantity panel and enable the input cap. At 1 or less the panel is
    /// hidden and the quantity stays at its default unless set through Quantity.
    /// </summary>
    public int MaxQuantity = 1;
    /// <summary>
    /// Listeners receive the product id for the clicked currency and the current quantity.
    /// </summary>
    public PurchaseItemEvent OnPurchaseClicked = new PurchaseItemEvent();

    #region Fields

    private List<string> images_;
    private Shop.CommonItemData data_;
    /// <summary>
    /// Starts at 1 so the buttons show unit prices until the player enters a quantity.
    /// </summary>
    private int quantity_ = 1;
    /// <summary>
    /// The position in images_ of the sprite now shown; RotateImages advances it and wraps it.
    /// </summary>
    private int currentImageIndex_ = 0;

    #endregion

    #region Properties
    public int Quantity
    {
        get
        {
            return quantity_;
        }
        // Every assignment reprices all three buttons. For example, with FreeCurrency 50, setting
        // Quantity to 3 makes the merit points button show 150.
        set
        {
            quantity_ = value;
            UpdateButtonPrices();
        }
    }

    /// <summary>
    /// SetData adds only the currencies whose button it enabled, so HandleClickPurchaseButton
    /// ignores clicks for any currency missing here.
    /// </summary>
    public Dictionary<CurrencyType, string> ProductIds = new Dictionary<CurrencyType, string>();
    #endregion

    public void SetData(Shop.CommonItemData itemData)
    {
        data_ = itemData;

        if (itemData.IsHorizontalLayout)
        {
            // A horizontal layout resizes the dialog to a fixed 1800 by 1200 using its current
            // anchors; otherwise the prefab size stays.
            Vector2 dialogSize = new Vector2(1800, 1200);
            RectTransform rectTransform = DialogPanel.GetComponent<RectTransform>();
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, dialogSize.x);
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, dialogSize.y);
        }

        AlreadyOwnedLabel.gameObject.SetActive(false);
        ThemeFlag.SetActive(data_.IsPack);
        NameLabel.SetText(data_.Name);

        // Merit points use the Free fields and town points the Paid fields, both needing a nonzero
        // amount. USD needs a positive amount.
        if (!string.IsNullOrEmpty(data_.FreeProductId) && data_.FreeCurrency != 0)
        {
            PurchaseButtons[CurrencyType.MeritPoints].gameObject.SetActive(true);
            ProductIds.Add(CurrencyType.MeritPoints, itemData.FreeProductId);
        }
        else
        {
            PurchaseButtons[CurrencyType.MeritPoints].gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(data_.PaidProductId) && data_.PaidCurrency != 0)
        {
            PurchaseButtons[CurrencyType.TownPoints].gameObject.SetActive(true);
            ProductIds.Add(CurrencyType.TownPoints, itemData.PaidProductId);
        }
        else
        {
            PurchaseButtons[CurrencyType.TownPoints].gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(data_.USDProductId) && data_.USD > 0)
        {
            PurchaseButtons[CurrencyType.USD].gameObject.SetActive(true);
            ProductIds.Add(CurrencyType.USD, itemData.USDProductId);
        }
        else
        {
            PurchaseButtons[CurrencyType.USD].gameObject.SetActive(false);
        }

        // Prices are written to all three buttons, including the hidden ones.
        UpdateButtonPrices();

        if (MaxQuantity > 1)
        {
            // The owned label fills %x% with the owned count and %y% with the maximum; owning 2 of
            // a maximum of 5 gives 2 and 5.
            UserItemType userItemType = GlobalServiceLocator.UserService.ConvertShopCategoryTypeToUserItemType(data_.ItemCategoryType);

            CurrentQuantity = GlobalServiceLocator.UserService.Inventory.GetOwnedCountOfItem(userItemType, data_.id);
            QuantityPanel.gameObject.SetActive(true);
            OwnedLabel.SetText(l10n("GUI_SHOP_OWNED_XOF_Y").Replace("%x%", CurrentQuantity.ToString()).Replace("%y%", MaxQuantity.ToString()));
        }
        else
        {
            QuantityPanel.gameObject.SetActive(false);
        }

        // All three preview hosts are hidden first so that at most one is shown. They are tried in
        // order: preview animation, then images, then XML assets.
        LWFContainer.gameObject.SetActive(false);
        ItemImage.gameObject.SetActive(false);
        XMLAssetLoader.gameObject.SetActive(false);

        if (!string.IsNullOrEmpty(itemData.PreviewLWFName))
        {
            LWFContainer.gameObject.SetActive(true);

            LWFContainer.Load(itemData.LWFName + "/" + itemData.LWFAnimation, LWFObject.RendererType.UI, true, true, true);
            LWFContainer.LWF.FitToTransform = LWFContainer.GetComponent<RectTransform>();
            LWFContainer.LWF.FitToTransformBehavior = LWFFitBehavior;
            LWFContainer.LWF.Scale(ItemScale, ItemScale);
        }
        else if (itemData.Images.Count > 0)
        {
            ItemImage.gameObject.SetActive(true);
            ItemImage.type = Image.Type.Simple;
            ItemImage.preserveAspect = true;
            images_ = itemData.Images;
            LWFContainer.gameObject.SetActive(false);
            ItemImage.gameObject.SetActive(true);
            // The first image loads asynchronously. Rotation starts only after it arrives, and
            // only when there is more than one image.
            CreateSprite(itemData.Images[0]).Then(sprite =>
            {
                ItemImage.sprite = sprite;

                if (itemData.Images.Count > 1)
                {
                    StartCoroutine(RotateImages());
                }
            });
        }
        else if (itemData.XMLAssetList != null)
        {
            // Asset activation events go to HandleXmlAssetActivation, which handles the premium
            // popup action.
            XMLAssetLoader.OnActivate.AddListener(HandleXmlAssetActivation);

            XMLAssetLoader.gameObject.SetActive(true);
            // Runs after every load and every failure but acts only once loaded plus failed equals
            // the total. For example, with a total of 3, 2 loaded and 1 failed, the assets are
            // shown, so one failure does not keep the rest hidden.
            UnityAction<XmlAssetLoader.XmlAssetEventData> showWhenAllDone = (XmlAssetLoader.XmlAssetEventData eventData) =>
            {
                if (XMLAssetLoader.LoadedCount + XMLAssetLoader.FailedCount == XMLAssetLoader.TotalCount)
                {
                    XMLAssetLoader.ShowAllAssets();
                    // When set, the loader sizes and places each element and the panel pivots at
                    // its top left. Otherwise the panel stretches over its parent with zero
                    // offsets.
                    if (itemData.ApplyXmlSizeAndPositioning)
                    {
                        XMLAssetLoader.ScaleAndPositionElements();

                        RectTransform xmlAssetsPanel = XMLAssetLoader.gameObject.GetComponent<RectTransform>();
                        xmlAssetsPanel.SetPivot(ExtensionMethods.PivotPresets.TopLeft);
                    }
                    else
                    {
                        RectTransform rt = XMLAssetLoader.GetComponent<RectTransform>();
                        rt.SetAnchor(ExtensionMethods.AnchorPresets.StretchAll);
                        rt.offsetMin = new Vector2(0,0);
                        rt.offsetMax = new Vector2(0,0);
                        rt.SetPivot(ExtensionMethods.PivotPresets.TopLeft);
                    }
                }
            };
            XMLAssetLoader.OnLoad.AddListener(showWhenAllDone);
            XMLAssetLoader.OnFail.AddListener(showWhenAllDone);

            XMLAssetLoader.Load(itemData.XMLAssetList);
        }

        // Reaching the ownership limit hides the purchase buttons and shows the already-owned
        // label instead.
        if (IsMaxOwned())
        {
            SetMaxOwned(true);
        }
    }

    /// <summary>
    /// Every 3 seconds the index advances and wraps; with 3 images it goes 0, 1, 2, 0. The loop has
    /// no exit and ends when Unity stops the coroutine, for example when the popup's GameObject is
    /// destroyed.
    /// </summary>
    private IEnumerator RotateImages()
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
                currentImageIndex_ += 1;
            }
             
            CreateSprite(images_[currentImageIndex_]).Then(sprite =>
            { 
                ItemImage.sprite = sprite;
            });
        }
    }

    /// <summary>
    /// The int from the button is cast to CurrencyType. The popup closes only when a product id was
    /// registered for that currency.
    /// </summary>
    public void HandleClickPurchaseButton(int currencyType)
    {
        PlaySound("Sound/Common/ClickSound");

        if (ProductIds.ContainsKey((CurrencyType)currencyType))
        {
            OnPurchaseClicked.Invoke(ProductIds[(CurrencyType)currencyType], quantity_);
            Close();
        }
    }

    public void HandleClickClose()
    {
        PlaySound("Sound/Common/ClickSound");
        Close();
    }

    /// <summary>
    /// Destroys the whole popup GameObject, not just this component.
    /// </summary>
    public void Close()
    {
        GameObject.Destroy(gameObject);
    }

    public void HandleOnValueChanged(string value)
    {
        // Text that does not parse, including an empty field, counts as 1.
        int enteredQuantity = 1;
        if (!int.TryParse(value, out enteredQuantity))
        {
            enteredQuantity = 1;
        }

        if (enteredQuantity >= 0)
        {
            //If there is a max quantity that can be owned or bought and the quantity entered goes over that value
            if (MaxQuantity > 1 && (enteredQuantity + CurrentQuantity) > MaxQuantity)
            {
                QuantityInput.text = (MaxQuantity - CurrentQuantity).ToString();
            }
            else
            {
                // An entry of 0 is accepted here and sets every price to 0.
                Quantity = enteredQuantity;
            }
        }
        else if (enteredQuantity < 0)
        {
            //user tried to put in a negative number, restore to 1
            enteredQuantity = 1;
            // A negative entry such as -3 sets Quantity to 1 and rewrites the field to "1".
            Quantity = enteredQuantity;
            QuantityInput.text = enteredQuantity.ToString();
        }
    }

    private void UpdateButtonPrices()
    {
        // Each button shows its unit price times quantity_; for example, a PaidCurrency of 150 at
        // quantity 2 shows 300.
        PurchaseButtons[CurrencyType.MeritPoints].Price = data_.FreeCurrency * quantity_;
        PurchaseButtons[CurrencyType.TownPoints].Price = data_.PaidCurrency * quantity_;
        PurchaseButtons[CurrencyType.USD].Price = data_.USD * quantity_;
    }

    private void SetMaxOwned(bool isMaxOwned)
    {
        AlreadyOwnedLabel.gameObject.SetActive(isMaxOwned);
        ButtonsPanel.SetActive(!isMaxOwned);
    }

    private bool IsMaxOwned()
    {
        // The shop service supplies the item's category, which the user service then checks for
        // the ownership limit.
        Shop.Category dataCategory = GlobalServiceLocator.ShopService.GetCategory(data_.ItemCategoryType);
        return GlobalServiceLocator.UserService.IsMaxOwned(dataCategory, data_.ItemCategoryType, data_.id);
    }

    public void HandleXmlAssetActivation(XmlAssetLoader.XmlAssetEventData eventData)
    {
        string callbackType = eventData.assetEvent.action;
        string data = eventData.assetEvent.data;

        UnityEngine.Debug.LogFormat("Purchase Product Popup : Handle event '{0}'", callbackType);

        // Only "openPremiumPopup" is handled. It opens the premium popup under the enclosing
        // canvas and closes this one. Other actions are logged and ignored.
        switch (callbackType)
        {
            case "openPremiumPopup":
                PlaySound("Sound/Common/ClickSound");
                Canvas canvas = this.GetComponentInParent<Canvas>();

                if (canvas != null)
                {
                    PremiumPopupController premiumPopup = CreatePrefab<PremiumPopupController>(premiumPopupPrefab, canvas.GetComponent<RectTransform>());
                    premiumPopup.ShowPopup(false);

                    Close();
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
