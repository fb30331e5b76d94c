/*
 * Renders one shop row: the name, the owned count, a buy button, and a preview that is either an
 * LWF animation or a sprite. OnDataSet fills in text and colors from the user's inventory and the
 * category cap, then prepares the preview without loading it. Loading waits until the row is seen:
 * Update tests the row's position against the viewport and calls OnVisible, which starts one load
 * per bound item, guarded by isLoadStarted. The buy button opens a purchase dialog, and the
 * dialog's purchase callback forwards to the shop service.
 */
using System;
using UnityEngine;
using RSG;
using UnityEngine.UI;
using UnityEngine.Events;


public class CustomizationProfileShopListItem : ListItem<Shop.CommonItemData>
{
    [Header("Text")]
    public TMPro.TextMeshProUGUI nameText;
    public TMPro.TextMeshProUGUI quantityText;

    //lwf
    [Header("LWF")] public RectTransform LWFContainer;
    public SalemLWF.FitBehavior LWFFitBehavior;
    /// <summary>
    /// Child object created for each LWF preview; when a new item is bound it is destroyed and
    /// replaced, not reused.
    /// </summary>
    GameObject LWF;
    LWFLoader loader;
    /// <summary>
    /// Resource path for the pending load: either the first image, or the LWF name and animation
    /// joined by a slash.
    /// </summary>
    string file;

    [Header("Image")] public Image ItemImage;
    
    [Header("Purchase")]
    public PurchaseProductController purchasePrefab;

    [Header("Other")] public Text buyButtonLabel;
    public Button buyButton;
    bool isVisible = false;
    /// <summary>
    /// Set once a load begins; Update and OnVisible check it so that each bound preview is
    /// requested only once.
    /// </summary>
    bool isLoadStarted = false;
    [HideInInspector] public Shop.CommonItemData data_;
    RectTransform viewport;
    RectTransform cellRect;
    private int numOwned;


    protected override void OnDataSet(Shop.CommonItemData data)
    {
        data_ = data;

        Color colorGold = ExtensionMethods.ParseColor ("#FDBF2DFF");
    
        // The cell's grandparent serves as the viewport for the visibility test in Update.
        viewport = transform.parent.parent.GetComponent<RectTransform>();
        cellRect = GetComponent<RectTransform>();

        if (data_ != null)
        {
            name = data_.Name;
            nameText.SetText(data_.Name);

            LWFContainer.gameObject.SetActive(false);
            ItemImage.gameObject.SetActive(false);
        
            switch (data_.ItemCategoryType)
            {
                case Shop.CategoryType.Scroll:
                    numOwned = GlobalServiceLocator.UserService.Inventory.GetOwnedCountOfItem(UserItemType.Scroll, data_.id);
                    break;
                case Shop.CategoryType.Taunt:
                    numOwned = GlobalServiceLocator.UserService.Inventory.GetOwnedCountOfItem(UserItemType.Taunt, data_.id);
                    break;
                default:
                    Debug.LogWarningFormat ("Unrecognized category type: {0}", data_.ItemCategoryType);
                    break;
            }
        
            int maxQuantity = GlobalServiceLocator.ShopService.GetCategory(data_.ItemCategoryType).MaxQuantity;
            bool hasItem = numOwned > 0;
            // A MaxQuantity of 0 or less means there is no cap. With a cap of 3, owning 3 marks
            // the row as maxed (green count, gray label, disabled button), owning 1 gives a yellow
            // count and owning 0 gives a red one.
            bool canNotPurchase = maxQuantity > 0 ? numOwned >= maxQuantity : false;
        
            nameText.color = hasItem ? colorGold : Color.white;
        
            quantityText.SetText (string.Format("{0}",numOwned));
            quantityText.color = canNotPurchase ? Color.green : (hasItem ? Color.yellow : Color.red);
        
            buyButtonLabel.text = canNotPurchase ? l10n("GUI_SHOP_ITEM_MAXED") : l10n("GUI_SHOP_BUY_ITEM");
            buyButtonLabel.color = canNotPurchase ? Color.gray : Color.white;
            buyButton.interactable = !canNotPurchase;
        
            if (isLwfPreview())
            {
                SetLwf();
            }
            else
            {
                SetImage();
            }
        }
    }

    /// <summary>
    /// True exactly when PreviewLWFName is non-empty.
    /// </summary>
    bool isLwfPreview()
    {
        bool isLWFPreview = false;
        if (!String.IsNullOrEmpty(data_.PreviewLWFName))
        {
            isLWFPreview = data_.PreviewLWFName.Length > 0;
        }
        return isLWFPreview;
    }

    void SetImage()
    {
        if (data_ != null && data_.Images[0] != null)
        {
            file = data_.Images[0];
        
            // The image starts fully transparent and is made opaque in OnVisible, either when the
            // sprite arrives or when it is already loaded.
            ItemImage.color = new Color(1f, 1f, 1f, 0);
            ItemImage.gameObject.SetActive(true);
            ItemImage.type = Image.Type.Simple;
            ItemImage.preserveAspect = true;

            if (isVisible)
            {
                OnVisible();
            }
        }
    }

    void SetLwf()
    {
        if (data_ != null && data_.PreviewLWFName != null)
        {
            file = data_.PreviewLWFName + "/" + data_.PreviewLWFAnimation;

            LWFContainer.gameObject.SetActive(true);
            // The previous preview object is destroyed and isLoadStarted is reset, so the new file
            // gets loaded.
            if (LWF != null)
            {
                UnityEngine.Object.Destroy(LWF);
                isLoadStarted = false;
            }
            LWF = new GameObject("LWF", typeof (RectTransform));
            LWF.GetComponent<RectTransform>().SetParent(LWFContainer, false);
            loader = LWF.AddComponent<LWFLoader>();

            if (isVisible)
            {
                OnVisible();
            }
        }
    }

    void OnVisible()
    {
        Debug.LogFormat("Entered OnBecameVisible for {0}. LoadStarted: {1} | IsVisible: {2}", file, isLoadStarted, isVisible);
        if (!isVisible)
        {
            isVisible = true;
        }

        // The flag is set before the asynchronous load starts, so repeated visibility checks don't
        // begin a second one.
        if (!isLoadStarted && isVisible)
        {
            if (isLwfPreview())
            {
                isLoadStarted = true;

                loader.Load(file, LWFObject.RendererType.Interactive, true, false, true);
                // Fitting is applied only after the promise resolves, once loader.LWF exists.
                loader.GetPromise().Then(() =>
                {
                    loader.LWF.FitToTransformBehavior = LWFFitBehavior;
                    loader.LWF.FitToTransform = LWFContainer;
                });
            }
            else
            {
                isLoadStarted = true;
                var promise = CreateSprite(file);
                promise.Then((sprite) =>
                {
                    ItemImage.sprite = sprite;
                    ItemImage.color = Color.white;
                });
            }
        }
        else if(isVisible && !isLwfPreview())
        {
            ItemImage.color = Color.white;
        }
    }

    void Update()
    {
        // Runs only until the row is first seen or a load starts. The local isVisible shadows the
        // field; it tests the cell's pivot and a point 100 units above it, so a row whose pivot
        // lies just below the viewport still counts as visible.
        if (isLoadStarted == false && isVisible == false && null != viewport)
        {
            Rect viewportRect = viewport.GetWorldRect (Vector2.one);
            Vector3 itemCenter = cellRect.position;
            var isVisible = viewportRect.Contains (itemCenter) ||
                        viewportRect.Contains (new Vector2 (itemCenter.x, itemCenter.y + 100));
            
            if (isVisible)
            {
                OnVisible ();
            }
        }
    }

    public void HandleOnButtonClick()
    {
        PlaySound("Sound/Common/ClickSound");
        ShowPurchasePrefab();
    }

    private void ShowPurchasePrefab()
    {
        // The dialog is parented to the nearest Canvas and receives the category's fit, scale and
        // cap, plus the owned count from the last OnDataSet.
        Shop.Category category = GlobalServiceLocator.ShopService.GetCategory(data_.ItemCategoryType);
        var canvas = GetComponentInParent<Canvas>();
        
        var prefab = UnityEngine.Object.Instantiate(purchasePrefab);
        prefab.GetComponent<RectTransform>().SetParent(canvas.transform, false);
        prefab.LWFFitBehavior = category.PreviewFitBehavior;
        prefab.MaxQuantity = category.MaxQuantity;
        prefab.ItemScale = category.ItemScale;
        prefab.CurrentQuantity = numOwned;
        prefab.SetData(data_);
        prefab.OnPurchaseClicked.AddListener(HandlePurchaseClicked);
    }

    /// <summary>
    /// Forwards the request to the shop service; the outcome comes back through its
    /// OnProductPurchaseResult event.
    /// </summary>
    public void HandlePurchaseClicked(string productId, int quantity)
    {
        GlobalServiceLocator.ShopService.PurchaseStoreProduct(productId, quantity);
    }
}
