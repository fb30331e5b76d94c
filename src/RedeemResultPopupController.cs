/*
 * Shows the outcome of redeeming a code as an auto-closing dialog. One overload maps a failure
 * RedeemResult to a localized error message. The other shows a fixed congratulations title and
 * success message with the purchase sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class RedeemResultPopupController : UIController {

    #region Unity Members

    IEnumerator Start() {
        yield return new WaitForServiceInitialization();
    }

    #endregion

    #region Show Popup Methods

    public void ShowPopup(RedeemResult result) {
        // Get failure message for result
        string message = string.Empty;

        // AlreadyUsed and Failed each have their own message. Any other value falls back to the
        // generic error text and logs a warning.
        switch (result) {
            case RedeemResult.AlreadyUsed:
                message = l10n("GUI_REDEEM_CODE_ALREADY_USED");
                break;
            case RedeemResult.Failed:
                message = l10n("GUI_REDEEM_CODE_INCORRECT");
                break;
            default:
                message = l10n("GUI_ERROR");
                Debug.LogWarningFormat("Unrecognized RedeemResult received: {0}", result);
                break;
        }

        PlaySound("Sound/Common/Error");
        ShowDialog(message, DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();
    }

    public void ShowPopup(int itemType, int itemId, List<string> additionalValues) {
        string title = l10n("GUI_CONGRATULATIONS");
        string message = l10n("GUI_REDEEM_CODE_SUCCESS");

        PlaySound("Sound/Home/PurchaseSound");
        ShowDialog(title, message, DialogDetails.IconType.DEFAULT, DialogDetails.Preset.OK).AutoClose();
    }

    #endregion
}
