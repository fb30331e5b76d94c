using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// Manages customization user profile popup. Handles purchasing, purchasing result, enable and disabling of appropriate UI
/// elements such as overlay and popup panels.
/// </summary>
public class CustomizationProfilePopupController : UIController
{
    public TextMeshProUGUI userName;
    public GameObject nameChangeFeatherButton;

    [Header("Purchase")]
    public GameObject nameChangeBuyButtonPanel;
    public PurchaseProductController purchasePrefab;

    [Header("Popup Prefabs")]
    public NameChangePopupController nameChangePrefab;

    private ICustomizationService customizationService_;
    private IUserService userService_;

    private const int NAME_CHANGE_ID = 0;

    /// <summary>
    /// Waits for appropriate services then initialize the GUI.
    /// </summary>
    public IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
        customizationService_ = GlobalServiceLocator.CustomizationService;
        userService_ = GlobalServiceLocator.UserService;

        GlobalServiceLocator.ShopService.OnProductPurchaseResult += HandleOnProductPurchaseResult;
        GlobalServiceLocator.UserService.OnNameChangeResult += HandleOnNameChangeResult;

        InvalidateView();
    }

    /// <summary>
    /// Watches for enabling to initialize the GUI only if we already initialized GUI before.
    /// </summary>
    private void OnEnable()
    {
        if (customizationService_ != null && userService_ != null)
        {
            InvalidateView();
        }
    }

    /// <summary>
    /// Watches for destroying the object to remove all ties with the event managers.
    /// </summary>
    private void OnDestroy()
    {
        GlobalServiceLocator.UserService.OnNameChangeResult -= HandleOnNameChangeResult;
        GlobalServiceLocator.ShopService.OnProductPurchaseResult -= HandleOnProductPurchaseResult;
    }

    void Update()
    {

    }

    public void ShowPopup()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Handles setting feather button toggling and display the current user information.
    /// </summary>
    private void InvalidateView()
    {
        // set feather button toggles
        bool canChangeName = GlobalServiceLocator.UserService.Inventory.OwnsItem(UserItemType.AccountItem, NAME_CHANGE_ID);
        nameChangeFeatherButton.SetActive(canChangeName);
        nameChangeBuyButtonPanel.SetActive(!canChangeName);

        // set current user info
        string name = userService_.UserInfo.Username;
        userName.SetText(name);
    }

    /// <summary>
    /// Called when the name change button is clicked. Opens the name change popup.
    /// </summary>
    public void OnClickOpenNameChangeButton()
    {
        PlaySound("Sound/Common/ClickSound");
        // open name change popup
        Canvas canvas = GetComponentInParent<Canvas>();
        if (canvas != null)
        {
            // instantiate
            NameChangePopupController nameChangePopupController = CreatePrefab(nameChangePrefab, canvas.GetComponent<RectTransform>());
            if (nameChangePopupController != null)
            {
                nameChangePopupController.ShowPopup(false, false);
            }
            else
            {
                Debug.LogError("Unable to instantiate Name Change Popup.");
            }
        }
    }

    public void OnClickClose()
    {
        PlaySound("Sound/Common/ClickSound");
        Close();
    }

    /// <summary>
    /// Closes the purchase popup on an eligible purchase and refreshes the view when the name change was bought.
    /// </summary>
    private void HandleOnProductPurchaseResult(ProductPurchaseResult result)
    {
        Canvas canvas = GetComponentInParent<Canvas>();
        if (canvas != null)
        {
            PurchaseProductController purchaseController = canvas.GetComponentInChildren<PurchaseProductController>();
            if (purchaseController != null && result.Code == ProductPurchaseResult.ResultCode.Eligible)
            {
                purchaseController.Close();
            }
        }

        if (result.Code == ProductPurchaseResult.ResultCode.Eligible)
        {
            foreach (ProductItem item in result.Items)
            {
                if (item.Type == 23 && item.Id == NAME_CHANGE_ID)
                {
                    InvalidateView();
                }
            }
        }
    }

    /// <summary>
    /// Listens for name change response messages from the servers and refreshes the view on success.
    /// </summary>
    private void HandleOnNameChangeResult(NameChangeResultCode resultCode)
    {
        if (resultCode == NameChangeResultCode.Success)
        {
            InvalidateView();
        }
    }

    private void Close()
    {
        gameObject.SetActive(false);
    }
}
