using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// The Promotion Popup allows us to utilize Xml Assets and Animations in order to make the
/// creation of popups easier and more variable
/// This object is a game specific extension of the generic PromotionBase
///
/// Flow for getting a promotional item:
/// We receive a 'GetPromotions' message from the server, which tells us what deals should be shown when.
/// once we are ready to show one we can, Application State will send us a show promotion message
/// which will, given the promo id sent, locate and instance a prefab that contains a PromotionBase UI Controller
///
/// Inside the promo popup, promo values are calculated, and the Promotion is loaded, once it is all
/// loaded we do text replacements and trigger animations
/// The Promotion is animated, and provides us with events that we can wire through and pass to
/// server, in this way we can leverage the server API to make modifications to promotions without requiring
/// and update to clients
///
/// Items in the Promotion, are provided by the ProductItem, which are represented by the Item.xml
/// ProductItem Id is passed in PromotionInfo, and once we receive it we can load it correctly from the XML.
///
/// You could also leverage this to create promotions off of store data, Food Packs, Coin Packs, etc.
/// </summary>
[RequireComponent(typeof(XmlAssetLoader))]
public class PromotionPopup : UIController
{
    public PreloadBar preloadBar;

    // Promotion Data
    protected IPromotionService.PromotionDetails promoDetails;
    protected IPromotionService.PromotionInfo promoInfo;
    protected PromotionXml promoXml;

    // Xml Assets
    private XmlAssetLoader xmlAssetLoader_ = null;

    private float originalCountdownTime = 0.0f;
    private float totalCountdownTime = 0.0f;

    protected XmlAssetLoader xmlAssetLoader
    {
        get
        {
            if (xmlAssetLoader_ == null)
            {
                xmlAssetLoader_ = GetComponent<XmlAssetLoader>();
            }
            return xmlAssetLoader_;
        }
    }

    /// <summary>
    /// The Promo and Promo Details tell us what Promotion config to load, and
    /// we can call XmlAssetLoader utilities here to help with text replacement
    /// etc.
    /// </summary>
    /// <param name="details"></param>
    public void ShowPromotion(IPromotionService.PromotionDetails details)
    {
        promoDetails = details;
        promoInfo = GlobalServiceLocator.PromotionsService.GetPromotionInfo(details.PromotionId);

        // As soon as we get that we can do calculations
        originalCountdownTime = promoDetails.DurationSeconds;

        preloadBar.gameObject.SetActive(true);
        preloadBar.SetProgress(0, 1f, false);

        // We then load our promotion
        // Alternatively we could load a set of xml's, in order to do split tests on the promotion pop up
        GetText(promoInfo.file).Then((string str) =>
        {
            HandleXmlLoaded(str);
        });

        GlobalServiceLocator.ShopService.OnProductPurchaseResult += HandleOnProductPurchaseResult;
    }
    private void OnDestroy()
    {
        GlobalServiceLocator.ShopService.OnProductPurchaseResult -= HandleOnProductPurchaseResult;
    }

    #region Xml Load Events
    /// <summary>
    /// Since the Xml is loading a set of LWFs / etc We can track the count of loaded assets, or
    /// other events that are triggered such as animations on individual assets etc.
    /// Typically in implementing you want to subcribe to the Fail and Load calls, for more complicated
    /// implementations you may want to use the Activation event when handling specific calls
    /// </summary>
    /// <param name="loadEventData"></param>
    private void HandleOnLoad(XmlAssetLoader.XmlAssetEventData loadEventData)
    {
        HandleAssetProgress();
    }
    private void HandleOnFail(XmlAssetLoader.XmlAssetEventData loadEventData)
    {
        HandleAssetProgress();
    }

    private void HandleAssetProgress()
    {
        Debug.LogFormat("Loaded {0} of {1} assets ({2} Failed)", xmlAssetLoader.LoadedCount,
            xmlAssetLoader.TotalCount, xmlAssetLoader.FailedCount);

        if (xmlAssetLoader.LoadedCount + xmlAssetLoader.FailedCount == xmlAssetLoader.TotalCount)
        {
            //Update tokens that we want to replace.
            xmlAssetLoader.UpdateTextToken("{TIME_SHORT}", TimeUtils.ConvertToHMS(promoDetails.DurationSeconds), false);
            xmlAssetLoader.UpdateTextToken("{PRICE}", StringUtils.GetCurrencyString(promoXml.usd, promoDetails.Discount), false);
            xmlAssetLoader.UpdateTextToken("{FULL_PRICE}", StringUtils.GetCurrencyString(promoXml.usd), false);
            xmlAssetLoader.UpdateTextToken("{DISCOUNT_PERCENT}", StringUtils.ToPercent(promoDetails.Discount), false);

            totalCountdownTime = originalCountdownTime;

            // will invoke all animations attached to asset events ('start' param of assetEvent)
            xmlAssetLoader.ShowAllAssets();
            preloadBar.gameObject.SetActive(false);

            // Scale and position our assets
            // This specific call normalizes Width across resolutions
            // and then scales lwf's and images of lbs that exceed.
            // Then it can stack elements according to their bounds
            // The method has some configurable params for clarity here we are just passing Spacing to items
            xmlAssetLoader.ScaleAndPositionElements(0.9f);
        }
        preloadBar.SetProgress(xmlAssetLoader.LoadedCount, xmlAssetLoader.TotalCount, true);
    }
    #endregion Xml Load Events

    void Update()
    {
        if ((totalCountdownTime > 0f) && (xmlAssetLoader != null) && (xmlAssetLoader.LoadedCount == xmlAssetLoader.TotalCount))
        {
            int currentTime = (int) totalCountdownTime;
            totalCountdownTime -= Time.deltaTime;
            int newTime = (int) totalCountdownTime;

            if(newTime < 1)
            {
                // the offer has run out
                totalCountdownTime = 0.0f;
                xmlAssetLoader.UpdateTextToken("{TIME_SHORT}", l10n("GUI_OFFER_EXPIRED"), true);
            }
            else if(currentTime != newTime)
            {
                xmlAssetLoader.UpdateTextToken("{TIME_SHORT}", TimeUtils.ConvertToHMS(newTime), true);
            }
        }
    }

    #region Xml Asset Events
    /// <summary>
    /// You can leverage the Xml Asset magic to handle events like closing or navigating, here we subscribe
    /// to events that come from xml and are acted on. A simple switch implementation will be better designed for client side.
    /// Client side may want to send analytics for viewing promotions, this would be a great place to do it.
    /// </summary>
    /// <param name="eventData"></param>
    private void HandleXmlAssetActivation(XmlAssetLoader.XmlAssetEventData eventData)
    {
        string action = eventData.assetEvent.action;

        if (action == "close")
        {
            PlaySound("Sound/Common/ClickSound");
            Close();
        }
        else if (action == "buy")
        {
            PlaySound("Sound/Common/ClickSound");

            // test expired!
            if (totalCountdownTime < 1.0f)
            {
                Debug.Log("Offer Expired! Cannot purchase.");
                PlaySound("Sound/Common/Error");
                string title = l10n("GUI_FLUMMERY");
                string message = l10n("GUI_OFFER_HAS_EXPIRED");
                ShowDialog(title, message, DialogDetails.IconType.DEFAULT, DialogDetails.Preset.OK).AutoClose();
            }
            else
            {
                Debug.Log("Handle Purchase");
                GlobalServiceLocator.ShopService.PurchasePromo(promoDetails.ProductId, 1);
            }
        }
    }
    #endregion Xml Asset Events

    /// <summary>
    /// Once we load the promo XML asset, we can deserialize that text into a serializable object, Most of
    /// the tedious work here is handled by the XmlAssetLoader.Load method in order to better share the
    /// class among promotions.
    /// </summary>
    /// <param name="str"></param>
    private void HandleXmlLoaded(string str)
    {
        Debug.LogFormat("[Promotion Popup Init] - {0} - Completed", promoInfo.file);

        // Setup our xml document
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(str);
        GlobalServiceLocator.LocalizationService.LocalizeXML(doc);

        promoXml = doc.Deserialize<PromotionXml>();


        // Bind to our asset loader events and handle everything according to the set of labs, images etc.
        xmlAssetLoader.OnLoad.AddListener(HandleOnLoad);
        xmlAssetLoader.OnFail.AddListener(HandleOnFail);
        xmlAssetLoader.OnActivate.AddListener(HandleXmlAssetActivation);
        xmlAssetLoader.Load(promoXml);
    }

    private void HandleOnProductPurchaseResult(ProductPurchaseResult result)
    {
        switch (result.Code)
        {
            case ProductPurchaseResult.ResultCode.Eligible:

                // Here we handle someone getting the package of reward they desired.
                if (result.Source == ProductPurchaseResult.ResultSource.Promo)
                {
                    // If we have purchased this deal we don't want to show it again
                    Close();
                }
                else
                {
                    // any item with itemId will count
                    foreach (ProductItem item in result.Items)
                    {
                        if (item.Type == 98 /* ItemCell */)
                        {
                            Close();
                            break;
                        }
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Close this UIController's LWF, user should be directed to another screen.
    /// </summary>
    public void Close()
    {
        Destroy(gameObject);
    }


    /// <summary>
    /// Our server will send us some Json containing Details containing a set of promotion metadata. There will be
    /// a path to each xml file which we then can load, this xml will be a set of assets as well as metadata like our USD price etc.
    /// </summary>
    [XmlRoot("Promotion")]
    public class PromotionXml : XmlAsset.AssetList
    {
        [XmlElement("id")]
        public int id { get; set; }

        [XmlElement("USD")]
        public float usd { get; set; }

        [XmlElement("Name")]
        public string name { get; set; }
    }
}
