/*
 * Shows a purchase popup with three offers (premium, coven, and both) and chooses web or mobile
 * labels, shop ids and preview asset by platform. It then prices and enables each buy button from
 * the user's premium and coven state. ShowPopup must run before any click, because the buy
 * handlers read the platform flag it sets. Each buy handler takes the store product id from the
 * same shop entry used for the price, buys quantity 1 and destroys the popup. Two preview
 * animations are loaded into their containers, and the dialog panel pops in through a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PremiumPopupController : UIController
{
	#region Static Constants
	private const int SHOP_WEB_PREMIUM_ID = 1;
	private const int SHOP_MOBILE_PREMIUM_ID = 5;
	private const int SHOP_COVEN_ID = 2;
	private const int SHOP_WEB_COMBO_ID = 4;
	private const int SHOP_MOBILE_COMBO_ID = 6;
	private const int WEB_ASSET_ID = 48;
	private const int MOBILE_ASSET_ID = 57;
	#endregion

	#region Inspector variables
	[Header("Dialog Panel")]
	public GameObject DialogPanel;

	[Header("Premium Panel")]
	public TextMeshProUGUI PremiumPanelHeaderLabel;
	public Button PremiumBuyButton;
	public TextMeshProUGUI PremiumBuyButtonText;
	public TextMeshProUGUI BlurbLabel;
	public TextMeshProUGUI StackLabel;

	private GameObject lwfObjectPremium;

	[Header("Coven Panel")]
	public Button CovenBuyButton;
	public TextMeshProUGUI CovenBuyButtonText;

	[Header("Both Panel")]
	public TextMeshProUGUI ComboPanelHeaderLabel;
	public Button ComboBuyButton;
	public TextMeshProUGUI ComboBuyButtonText;

	private GameObject LwfObjectCombo;

	[Header("LWF")]
	public RectTransform LWFContainerPremium;
	public RectTransform LWFContainerCombo;
		
	[Header("Other")]
	public Button CloseButton;

	#endregion

	#region Private Members
	private bool isMobile_;
	#endregion

	#region MonoBehaviour
	public IEnumerator Start()
	{
		yield return new WaitForServiceInitialization();
	}

	#endregion

	#region Enable/Disable
	void OnEnable()
	{
	}

	void OnDisable()
	{
	}
	#endregion Enable/Disable

	#region Show Popup
	public void ShowPopup(bool forceShowMobile = false)
	{
		// Passing true forces the mobile variant; false defers to the platform check.
		isMobile_ = forceShowMobile ? true : GlobalServiceLocator.ApplicationService.IsMobilePlatform;

		gameObject.SetActive(true);

		string premiumHeaderLabel = isMobile_ ? l10n("ITEM_99_5") : l10n("ITEM_99_1");
		PremiumPanelHeaderLabel.SetText(premiumHeaderLabel);

		string bothHeaderLabel = isMobile_ ? l10n("ITEM_99_6") : l10n("ITEM_99_4");
		ComboPanelHeaderLabel.SetText(bothHeaderLabel);

		string blurbText = isMobile_ ? l10n("GUI_PAYPAL_PREMIUM_MOBILE_PREMIUM_LIST") : l10n("GUI_PAYPAL_PREMIUM_WEB_PREMIUM_LIST");
		BlurbLabel.SetText(blurbText);

		string stackText = isMobile_ ? l10n("GUI_PREMIUM_UPGRADE_POPUP_MOBILE_STACKING") : l10n("GUI_PREMIUM_UPGRADE_POPUP_WEB_STACKING");
		StackLabel.SetText(stackText);

		// Passing the previous object lets LoadLWF destroy it, so calling ShowPopup again replaces
		// the previews instead of stacking them.
		lwfObjectPremium = LoadLWF(lwfObjectPremium, LWFContainerPremium);
		LwfObjectCombo = LoadLWF(LwfObjectCombo, LWFContainerCombo);

		// For premium variants choose appropriate check function and product id
		// 
		// NOTE: Assumes when user is an appropriate premium the combo
		// will not be purchased either (i.e. does not set it false when premium purchase is clicked)
		bool userIsPremium = isMobile_ ? GlobalServiceLocator.UserService.IsMobilePremiumUser() : GlobalServiceLocator.UserService.IsWebPremiumUser();
		bool userOwnsCoven = GlobalServiceLocator.UserService.AccountFlags.OwnsCoven;

		// premium purchase
		string premiumStr = string.Empty;

		if (userIsPremium)
		{
			premiumStr = l10n("GUI_PAYPAL_PREMIUM_BUY_BUTTON_OWNED");
		}
		else
		{
			int premiumId = isMobile_ ? SHOP_MOBILE_PREMIUM_ID : SHOP_WEB_PREMIUM_ID;
			string formattedUSDPrice = GlobalServiceLocator.ShopService.GetCommonData(Shop.CategoryType.Account, premiumId).USD.ToString();

			premiumStr = l10n("GUI_PAYPAL_PREMIUM_BUY_BUTTON").Replace("%price%", formattedUSDPrice);
		}

		PremiumBuyButtonText.SetText(premiumStr);
		PremiumBuyButton.interactable = userIsPremium ? false : true;

		// coven purchase
		string covenStr = string.Empty;
		// Coven is buyable only for a premium user who lacks it. Owning coven shows "owned",
		// premium without coven shows the price, and having neither shows the locked label; only
		// the middle case is interactable.
		bool buyCoven = (!userOwnsCoven && userIsPremium) ? true : false;

		if (userOwnsCoven)
		{
			covenStr = l10n("GUI_PAYPAL_PREMIUM_BUY_BUTTON_OWNED");
		}
		else if (userIsPremium)
		{
			string formattedUSDPrice = GlobalServiceLocator.ShopService.GetCommonData(Shop.CategoryType.Account, SHOP_COVEN_ID).USD.ToString();

			covenStr = l10n("GUI_PAYPAL_PREMIUM_BUY_BUTTON").Replace("%price%", formattedUSDPrice);
		}
		else
		{
			covenStr = l10n("GUI_PAYPAL_PREMIUM_BUY_BUTTON_LOCKED");
		}

		CovenBuyButtonText.SetText(covenStr);
		CovenBuyButton.interactable = buyCoven;

		// premium + coven purchase
		string comboStr = string.Empty;
		// The combo is enabled only when the user owns neither part. Text reads "owned" only when
		// both are owned, so a premium user without coven sees a price on a disabled button.
		bool buyCombo = (userOwnsCoven || userIsPremium) ? false : true;

		if (userOwnsCoven && userIsPremium)
		{
			comboStr = l10n("GUI_PAYPAL_PREMIUM_BUY_BUTTON_OWNED");
		}
		else
		{
			int comboId = isMobile_ ? SHOP_MOBILE_COMBO_ID : SHOP_WEB_COMBO_ID;
			string formattedUSDPrice = GlobalServiceLocator.ShopService.GetCommonData(Shop.CategoryType.Account, comboId).USD.ToString();

			comboStr = l10n("GUI_PAYPAL_PREMIUM_BUY_BUTTON").Replace("%price%", formattedUSDPrice);
		}

		ComboBuyButtonText.SetText(comboStr);
		ComboBuyButton.interactable = buyCombo;
		StartCoroutine(PopInPrefab(DialogPanel.transform));
	}
	#endregion

	#region Click Handlers
	/// <summary>
	/// Chooses the asset id by platform, gets its animation name from the pet service and destroys
	/// any previous object. An empty name returns null, which clears the caller's field.
	/// </summary>
	UnityEngine.GameObject LoadLWF(UnityEngine.GameObject lwfObject, UnityEngine.RectTransform container)
	{
		int id = (isMobile_ ? MOBILE_ASSET_ID : WEB_ASSET_ID);
        PetData purchasePet = GlobalServiceLocator.PetService.GetPetData(id, 2);
        string LWFName = purchasePet.LWFName;

		if (lwfObject != null)
		{
			Destroy(lwfObject);
		}

		if (!string.IsNullOrEmpty(LWFName))
		{
			// Builds the object from the name plus "/TopRightIdle" inside the container. It is
			// fitted and shown here only if it carries a SalemLWF component; otherwise it is
			// returned as created.
			lwfObject = CreateCanvasSalemLWF(LWFName + "/TopRightIdle", container, true, false);

			SalemLWF lwf = lwfObject.GetComponent<SalemLWF>();
			if (lwf != null)
			{
				lwf.FitToTransform = container;
				lwf.FitToTransformBehavior = SalemLWF.FitBehavior.Fit;
				// Once loading resolves, the object is turned 180 degrees around Y, which mirrors
				// it, and then activated.
				lwfObject.GetComponent<LWFLoader>().GetPromise().Then(() =>
				{
					lwfObject.transform.rotation = Quaternion.Euler(0, 180, 0);
					lwfObject.SetActive(true);
				});
			}
			return lwfObject;
		}
		return null;
	}

	public void HandleCloseButtonClick()
	{
		PlaySound("Sound/Common/ClickSound");
		Destroy(gameObject);
	}

	public void HandleBuyPremiumClick()
	{
		PlaySound("Sound/Common/ClickSound");
		int premiumId = isMobile_ ? SHOP_MOBILE_PREMIUM_ID : SHOP_WEB_PREMIUM_ID;
		string productId = GlobalServiceLocator.ShopService.GetCommonData(Shop.CategoryType.Account, premiumId).USDProductId;
		GlobalServiceLocator.ShopService.PurchaseStoreProduct(productId, 1);
		Destroy(gameObject);
	}

	public void HandleBuyCovenClick()
	{
		PlaySound("Sound/Common/ClickSound");
		string productId = GlobalServiceLocator.ShopService.GetCommonData(Shop.CategoryType.Account, SHOP_COVEN_ID).USDProductId;
		GlobalServiceLocator.ShopService.PurchaseStoreProduct(productId, 1);
		Destroy(gameObject);
	}

	public void HandleBuyBothClick()
	{
		PlaySound("Sound/Common/ClickSound");
		int comboId = isMobile_ ? SHOP_MOBILE_COMBO_ID : SHOP_WEB_COMBO_ID;
		string productId = GlobalServiceLocator.ShopService.GetCommonData(Shop.CategoryType.Account, comboId).USDProductId;
		GlobalServiceLocator.ShopService.PurchaseStoreProduct(productId, 1);
		Destroy(gameObject);
	}
	#endregion

	#region Coroutines
	/// <summary>
	/// Does nothing for a null panel. Otherwise it replaces any existing pop controller with a
	/// fresh one and plays the sound only if one is named. It waits for the tween-in, then adds an
	/// end delay only when delayTimeAtEnd is not NaN, which is the default.
	/// </summary>
	public IEnumerator PopInPrefab(Transform panel, float lerpTime = 0.2f, float delayTimeAtEnd = float.NaN, string sound = "")
	{
		if (panel != null)
		{
			CauldronBalloonPopController popController = null;

			if (panel.gameObject.GetComponent<CauldronBalloonPopController>() == null)
			{
				popController = panel.gameObject.AddComponent<CauldronBalloonPopController>();
			}
			else
			{
				CauldronBalloonPopController objectToRemove = panel.gameObject.GetComponent<CauldronBalloonPopController>();
				Destroy(objectToRemove);
				popController = panel.gameObject.AddComponent<CauldronBalloonPopController>();
			}

			panel.gameObject.SetActive(true);

			if (sound.Length > 0)
			{
				Debug.LogFormat("Playing sound {0}", sound);
				PlaySound(sound);
			}

			yield return popController.StartCoroutine(popController.TweenIn(panel.name, lerpTime));

			if (!float.IsNaN(delayTimeAtEnd))
			{
				yield return StartCoroutine(popController.TweenDelay(delayTimeAtEnd));
			}
		}
	}
	#endregion
}
