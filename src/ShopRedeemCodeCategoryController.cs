using UnityEngine;
using System.Collections;
using TMPro;
using Shop;
using System.Collections.Generic;

public class ShopRedeemCodeCategoryController : ShopCategoryController
{
    public TMP_InputField RedeemCode;

    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        GlobalServiceLocator.UserService.OnRedeemSucceeded += HandleServerOnRedeemSucceeded;

        // skip pagination logic -- this category has only one page
        this.TotalPages = 1;
    }


    public void HandleSubmitRedeemCode()
    {
        PlaySound("Sound/Common/ClickSound");

        // pretty basic input validation -- make sure the input is exactly 20 chars long after trimming
        if (RedeemCode.text.Trim().Length == 20)
        {
            GlobalServiceLocator.ShopService.Redeem(RedeemCode.text.Trim());
        }
        else
        {
            // keep it vague for user so the don't try to exploit this
            DialogController popup = ShowDialog(l10n("GUI_REDEEM_CODE_LENGTH"), DialogDetails.IconType.ERROR, DialogDetails.Preset.OK);
            popup.AutoClose();
        }
    }


    void HandleServerOnRedeemSucceeded(int itemType, int itemId, List<string> additionalValues)
    {
        RedeemCode.text = string.Empty;
    }


    void OnDestroy()
    {
        GlobalServiceLocator.UserService.OnRedeemSucceeded -= HandleServerOnRedeemSucceeded;
    }

    protected override void LoadPage(int page)
    { 
        // do nothing, method must be overridden because it is abstract
    }

    protected override void ApplyFilter()
    {  
        // do nothing, method must be overridden because it is abstract
    }

    public override void Load(Category category, int page = 1)
    {
        // do nothing, method must be overridden because it is abstract
    }

    public override void LayoutGrid()
    {
        // do nothing, method must be overridden because it is abstract
    }
}
