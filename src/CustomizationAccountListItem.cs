/*
 * Fills one account-flag row, showing the flag's localized name and a buy button that is disabled
 * and greyed when the flag is owned. A click on the button branches on the flag Id cached by
 * OnDataSet, opening either the premium popup or an XML asset popup parented under the nearest
 * parent Canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Controls processes for customization account list item elements.
/// </summary>
public class CustomizationAccountListItem : ListItem<UserAccountFlag>
{
    public TextMeshProUGUI nameText;
    public Text buyButtonLabel;

    public Button buyButton;

    [Header("Popup Prefabs")]
    public XmlAssetPopup xmlAssetPopupPrefab;
    public PremiumPopupController premiumPopupPrefab;

    /// <summary>
    /// Set by OnDataSet and read by OnBuyButtonClicked to choose which popup to open.
    /// </summary>
    private UserAccountFlag data_;

    /// <summary>
    /// Processes list item element after data is set.
    /// </summary>
    protected override void OnDataSet(UserAccountFlag data)
    {
        data_ = data;

        bool isOwned = data.IsOwned;
        buyButtonLabel.text = isOwned ? l10n("GUI_SHOP_ITEM_OWNED") : l10n("GUI_SHOP_BUY_ITEM");
        buyButtonLabel.color = isOwned ? Color.gray : Color.white;
        buyButton.interactable = !isOwned;

        // The name key is built from the flag Id; Id 3, for example, looks up ITEM_99_3.
        nameText.SetText(l10n("ITEM_99_" + data.Id));

        // Owned flags get this gold name colour alongside the disabled buy button; unowned ones
        // stay white.
        Color gold = ("#FDBF2DFF").ParseColor();
        nameText.color = isOwned ? gold : Color.white;
    }

    /// <summary>
    /// Callback handler for buy button click.
    /// </summary>
    public void OnBuyButtonClicked()
    {
        // OnDataSet disables the button for owned flags; Ids without a case only log a warning and
        // open nothing.
        switch (data_.Id)
        {
            case 1:
            case 2:
            case 5:
                PlaySound("Sound/Common/ClickSound");
                ShowPremiumPopup();
                break;
            case 3:// Steam User
                PlaySound("Sound/Common/ClickSound");
                ShowSteamPopup();
                break;
            default:
                Debug.LogWarningFormat("Unrecognized UserAccountFlag: {0}", data_.Id);
                break;
        }
    }

    private void ShowPremiumPopup()
    {
        Canvas canvas = GetComponentInParent<Canvas>();
        if (canvas != null)
        {
            // The popup is parented to the Canvas's RectTransform rather than inside this list
            // item.
            PremiumPopupController premiumPopup = CreatePrefab(premiumPopupPrefab, canvas.GetComponent<RectTransform>());
            premiumPopup.ShowPopup(false);
        }
        else
        {
            Debug.LogWarning("Unable to find target canvas to parent to premiumPopupPrefab.");
        }
    }

    private void ShowSteamPopup()
    {
        string steamXmlData = "XMLData/XMLAssetPopups/SteamPromo.xml";
        Canvas canvas = GetComponentInParent<Canvas>();
        if (canvas != null)
        {
            XmlAssetPopup xmlPopup = CreatePrefab(xmlAssetPopupPrefab, canvas.GetComponent<RectTransform>());
            xmlPopup.ShowPopup(steamXmlData, null, null);
            // The action handler is attached after ShowPopup; close and navigateToUrl destroy the
            // popup, while unrecognized actions leave it open.
            xmlPopup.OnXmlAssetAction += (action, info) =>
            {
                switch (action)
                {
                    case "close":
                        PlaySound("Sound/Common/ClickSound");
                        Destroy(xmlPopup.gameObject);
                        break;
                    case "navigateToUrl":
                        PlaySound("Sound/Common/ClickSound");
                        NavigateToUrl(info);
                        Destroy(xmlPopup.gameObject);
                        break;
                    default:
                        Debug.LogWarningFormat("Unrecognized action: {0}", action);
                        break;
                }
            };
        }
    }

    private void NavigateToUrl(string url)
    {
        // Null or empty URLs are ignored, so the popup still closes without opening anything.
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }
}
