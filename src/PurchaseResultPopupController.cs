/*
 * Turns a ProductPurchaseResult into player feedback. Success codes pick a localized message by
 * result category or item type and show an auto-closing dialog. Insufficient funds either opens a
 * paid-currency purchase popup for the shortfall or shows an error dialog. The other listed
 * failure codes go to ShowFailurePopup. The optional item data and quantity are only needed for
 * named messages and for working out the shortfall.
 */
using UnityEngine;


public class PurchaseResultPopupController : UIController {
    #region Fields
    public NameChangePopupController nameChangePrefab;
    public PurchasePaidCurrencyPopupController PurchasePaidCurrencyPrefab;

    /// <summary>
    /// Checked against the item id together with item type 23 to decide whether to open the name
    /// change popup.
    /// </summary>
    const int NAME_CHANGE_ID = 0;
    #endregion

    void Start() {
    }

    #region Show Popup Methods

    /// <summary>
    /// A result code not named in this switch produces no sound and no dialog.
    /// </summary>
    public void ShowPopup(ProductPurchaseResult result, Shop.CommonItemData data = null, int quantity = 1) {
        bool showDialog = true;

        string title = string.Empty;
        string message = string.Empty;

        switch (result.Code) {
            case ProductPurchaseResult.ResultCode.Eligible:
                title = l10n("GUI_CONGRATULATIONS");

                switch (result.Category) {
                    case ProductPurchaseResult.ResultCategory.Promotion:
                        message = l10n("GUI_SUCCESS_PURCHASE_PROMOTION");
                        break;
                    case ProductPurchaseResult.ResultCategory.Pack:
                        message = l10n(string.Format("GUI_SUCCESS_PURCHASE_{0}", 5));
                        break;
                    case ProductPurchaseResult.ResultCategory.Currency:
                        // With item data, %quantity% becomes PaidCurrencyValue in bold yellow.
                        // Without it, the generic success message is used.
                        if (data != null) {
                            message = l10n("GUI_SUCCESS_PURCHASE_CURRENCY").Replace("%quantity%", string.Format("<b><color=yellow>{0}</color></b>", data.PaidCurrencyValue));
                        }
                        else
                            message = l10n("GUI_SUCCESS_PURCHASE_0");

                        break;
                    default:
                        // We shouldn't have to worry about multiple itemType results, but just to be safe we'll iterate over them and show whatever has the highest priority message
                        foreach (ProductItem item in result.Items) {
                            if (item.Type == 23 && item.Id == NAME_CHANGE_ID) {
                                // The dialog is suppressed and the name change popup opens under
                                // the enclosing canvas instead.
                                showDialog = false;
                                PlaySound("Sound/Home/PurchaseSound");
                                Canvas canvas = this.GetComponentInParent<Canvas>();
                                if (canvas != null) {
                                    NameChangePopupController popup = CreatePrefab<NameChangePopupController>(nameChangePrefab, canvas.GetComponent<RectTransform>());
                                    if (popup != null) {
                                        popup.ShowPopup(true, false);
                                    }
                                    else {
                                        Debug.LogError("Unable to instantiate Name Change Popup.");
                                    }
                                }
                                else {
                                    Debug.LogError("Unable to instantiate Name Change Popup. Target Canvas is null.");
                                }
                                break;
                            }
                            else if (item.Type == 16 || item.Type == 25) {
                                // The %quantity% value is the per-item quantity times the purchase
                                // quantity; for example, 100 times 2 shows 200.
                                message = l10n(string.Format("GUI_SUCCESS_PURCHASE_{0}", item.Type)).Replace("%quantity%", (item.Quantity * result.Quantity).ToString());
                                break;
                            }
                            else if (item.Type == 1
                                        || item.Type == 2
                                        || item.Type == 3
                                        || item.Type == 4
                                        || item.Type == 8
                                        || item.Type == 9
                                        || item.Type == 98) {
                                //Use the item name in the message when available
                                if (data != null && !string.IsNullOrEmpty(data.Name))
                                    message = l10n("GUI_SUCCESS_PURCHASE_BY_NAME").Replace("%name%", string.Format("<b><color=yellow>{0}</color></b>", data.Name));
                                else
                                    message = l10n(string.Format("GUI_SUCCESS_PURCHASE_{0}", item.Type));
                                break;
                            }
                            else if (item.Type == 26) {
                                // Dont show a dialog for instant win items
                                showDialog = false;
                            }
                            else {
                                message = l10n("GUI_SUCCESS_PURCHASE_0");
                            }
                        }
                        break;

                }

                // The purchase sound plays for every Eligible result, even when showDialog is
                // false.
                PlaySound("Sound/Home/PurchaseSound");

                if (showDialog)
                    ShowDialog(title, message, DialogDetails.IconType.DEFAULT, DialogDetails.Preset.OK).AutoClose();
                break;

            case ProductPurchaseResult.ResultCode.InsufficientFunds:
                PlaySound("Sound/Common/Error");

                if (data != null) {
                    // Totals are the per-unit prices times the quantity; for example, a
                    // PaidCurrency of 150 at quantity 2 gives a town total of 300.
                    int merit = data.FreeCurrency * quantity;
                    int town = data.PaidCurrency * quantity;

                    // Town points are checked before merit points, so an item priced in both takes
                    // the paid-currency popup path.
                    if (town > 0) {
                        int townPoints = GlobalServiceLocator.UserService.UserInfo.CurrencyTotal[CurrencyType.TownPoints];
                        // The shortfall passed to the popup is the total minus the balance; for
                        // example, 300 minus a balance of 120 gives 180.
                        int value = town - townPoints;

                        // The canvas is searched for among this object's children here, not its
                        // parents.
                        Canvas canvas = this.GetComponentInChildren<Canvas>();
                        if (canvas != null) {
                            PurchasePaidCurrencyPopupController popup = CreatePrefab<PurchasePaidCurrencyPopupController>(PurchasePaidCurrencyPrefab, canvas.GetComponent<RectTransform>());
                            if (popup != null) {
                                popup.ShowPopup(value);
                            }
                            else {
                                Debug.LogError("Unable to instantiate Purchase Paid Currency Popup.");
                            }
                        }
                        else {
                            Debug.LogError("Unable to instantiate Purchase Paid Currency Popup. Target Canvas is null.");
                        }
                    }
                    else if (merit > 0) {
                        string customTitle = l10n("GUI_NOT_ENOUGH_MERIT_POINTS");
                        string customMessage = l10n("GUI_NOT_ENOUGH_MERIT_POINTS_EXT");

                        ShowFailurePopup(result, customTitle, customMessage);
                    }
                    else {
                        ShowFailurePopup(result);
                    }

                }
                else {
                    ShowFailurePopup(result);
                }
                break;

            case ProductPurchaseResult.ResultCode.AlreadyOwned:
            case ProductPurchaseResult.ResultCode.UnknownProduct:
            case ProductPurchaseResult.ResultCode._UNUSED_InvalidPrice:
            case ProductPurchaseResult.ResultCode.MaxQuantity:
            case ProductPurchaseResult.ResultCode.NotAvailable:
                ShowFailurePopup(result);
                break;
        }
    }

    /// <summary>
    /// Empty strings count as absent. The default message key is built from the numeric result
    /// code.
    /// </summary>
    private void ShowFailurePopup(ProductPurchaseResult result, string title = "", string message = "") {
        if (string.IsNullOrEmpty(title))
            title = l10n("GUI_ERROR");

        if (string.IsNullOrEmpty(message))
            message = l10n(string.Format("GUI_FAILURE_PURCHASE_{0}", (int)result.Code));

        PlaySound("Sound/Common/Error");
        ShowDialog(title, message, DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();
    }

    #endregion
}
