/*
 * Runs a popup where the user types a new account name, asks the user service whether it is free,
 * and then either submits the change or offers to buy it. Service replies arrive through two
 * events that OnEnable subscribes and OnDisable removes; the handlers update the instruction text,
 * status icons and button states. ShowPopup sets the flags and builds the view. Its
 * SetActive(true) runs OnEnable first, so InvalidateView sees the ownership read there. The chosen
 * name is kept on the user service across a purchase, so showing the popup with isJustPurchased
 * submits that stored name at once.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NameChangePopupController : UIController
{
	/// <summary>
	/// Trimmed text from the input field, or the name pre-filled from the service; used for the
	/// check, the request, the purchase and every %name% substitution.
	/// </summary>
	private string newName_ = string.Empty;

	[Header("UI")]
	public Button checkNameButton;
	public Button actionButton;

	public TextMeshProUGUI actionButtonText;
	public TextMeshProUGUI title;
	public TextMeshProUGUI currentNameText;
	public TextMeshProUGUI instructionText;

	public TMP_InputField nameInputField;

	public GameObject AvailableImage;
	public GameObject UnavailableImage;
	public GameObject ProcessingImage;
	public GameObject CloseButton;

	/// <summary>
	/// Defaults to an empty delegate so Close can invoke it without a null check; assigning a new
	/// handler replaces rather than adds.
	/// </summary>
	public System.Action OnNameChangePopupClose = () => { return; };

	[Header("Pop In")]
	public GameObject DialogPanel;

	private enum InstructionsType
	{
		NameAvailable,
		NameUnavailable,
		NameChangeProcessing
	}

	/// <summary>
	/// Whether the user can submit directly (true) or must buy first (false); decides both button
	/// text and what the action button does.
	/// </summary>
	private bool ownsNameChange_;
	private bool isJustPurchased_;
	private bool isNameChangedRequired_;

	public IEnumerator Start()
	{
		yield return new WaitForServiceInitialization();
	}

	void OnEnable()
	{
		// Without ready services nothing is subscribed; removing a handler that was never added,
		// as OnDisable may do, is harmless for C# events.
		if (!GlobalServiceLocator.IsReady)
		{
			return;
		}

		// Add callbacks for service.

		GlobalServiceLocator.UserService.OnCheckUsernameResult += HandleOnCheckUsernameResult;
		GlobalServiceLocator.UserService.OnNameChangeResult += HandleOnNameChangeResult;

		// Rechecked on every enable; InvalidateView can still force it to true when a change is
		// required.
		ownsNameChange_ = GlobalServiceLocator.UserService.Inventory.OwnsItem(UserItemType.AccountItem, 0);

	}

	void OnDisable()
	{
		// Get rid of active coroutines.
			
		StopAllCoroutines();

		// Cleanup callbacks to service.

		GlobalServiceLocator.UserService.OnNameChangeResult -= HandleOnNameChangeResult;
		GlobalServiceLocator.UserService.OnCheckUsernameResult -= HandleOnCheckUsernameResult;
	}

	void Update ()
	{
		
	}

	public void ShowPopup(bool isJustPurchased = false, bool isNameChangeRequired = false)
	{
		isJustPurchased_ = isJustPurchased;
		isNameChangedRequired_ = isNameChangeRequired;
		gameObject.SetActive(true);
		InvalidateView();
	}

	private void InvalidateView()
	{
		ClearInstructions();

		// A required change hides the close button so the popup cannot be dismissed, and counts as
		// owned so the action submits instead of buying.
		if (isNameChangedRequired_)
		{
			CloseButton.SetActive(false);
			ownsNameChange_ = true;
		}
            
		// Both buttons start disabled; the action button is only enabled later by a successful
		// availability check.
		SetButtonEnabledState(checkNameButton, false);
		title.SetText(ownsNameChange_ ? l10n("GUI_NAME_CHANGE_TITLE") : l10n("GUI_NAME_CHANGE_PURCHASE"));
		SetButtonEnabledState(actionButton, false);

		string actionText = string.Empty;

		if (ownsNameChange_)
		{
			actionText = l10n("GUI_NAME_CHANGE_BUTTON");
		}
		else
		{
			// The price and, on purchase, the product id both come from the Account shop entry
			// with id 0.
			string formattedUSDPrice = GlobalServiceLocator.ShopService.GetCommonData(Shop.CategoryType.Account, 0).USD.ToString();

			actionText = l10n("GUI_NAME_CHANGE_BUY_BUTTON").Replace("%price%", formattedUSDPrice);
		}
            
		actionButtonText.SetText(actionText);

		// Only need to show the name once.

		string currentAccountName = GlobalServiceLocator.UserService.UserInfo.Username;
		string currentName = l10n("GUI_NAME_CHANGE_CURRENTLY").Replace("%name%", currentAccountName);

		currentNameText.SetText(currentName);

		// Pre-fill the new name.

		newName_ = GlobalServiceLocator.UserService.RequestedNewAccountName;
		nameInputField.text = newName_;

		// After a purchase the stored name is submitted straight away without an availability
		// check, and the processing message is shown meanwhile.
		if (isJustPurchased_)
		{
			SetButtonEnabledState(checkNameButton, false);
			SetInstructions(InstructionsType.NameChangeProcessing);
			RequestNameChange(newName_);
		}
		else
		{
			// A name needs at least 3 characters: "Bob" enables the check button, "Bo" does not.
			SetButtonEnabledState(checkNameButton, newName_.Length > 2);
		}
	}

	/// <summary>
	/// Reads the field rather than the parameter and trims it, so "  Al " becomes "Al" (length 2)
	/// and the check stays disabled. Any edit clears the previous result and disables the action
	/// button, so an earlier "available" answer cannot be used for a different name.
	/// </summary>
	public void OnValueChanged(string value)
	{
		ClearInstructions();
		newName_ = nameInputField.text.Trim();
		SetButtonEnabledState(checkNameButton, newName_.Length > 2);
		SetButtonEnabledState(actionButton, false);
	}

	public void OnCheckNameClick()
	{
		PlaySound("Sound/Common/ClickSound");

		SetButtonEnabledState(actionButton, false);

		// The answer arrives later through OnCheckUsernameResult.
		GlobalServiceLocator.UserService.CheckUserNameAvailability(newName_);
	}

	public void OnActionButtonClick()
	{
		PlaySound("Sound/Common/ClickSound");

		if (ownsNameChange_)
		{
			RequestNameChange(newName_);
		}
		else
		{
			var nameChangeItem = GlobalServiceLocator.ShopService.GetCommonData(Shop.CategoryType.Account, 0);
			string productId = nameChangeItem.USDProductId;
			string formattedUSDPrice = nameChangeItem.USD.ToString();

			string diaTitle = l10n("GUI_NAME_CHANGE_PURCHASE");
			string diaText = l10n("GUI_ACCOUNT_NAME_CHANGE_FOR_USD").Replace("%price%", formattedUSDPrice);

			DialogDetails details = new DialogDetails
			{
				title = diaTitle,
				message = diaText,
				iconType = DialogDetails.IconType.QUESTION,
				button1Details = new DialogDetails.ButtonDetails
				{
					label = l10n("GUI_SHOP_BUY_ITEM"),
					id = 3
				},
				button2Details = new DialogDetails.ButtonDetails
				{
					label = l10n("GUI_CANCEL"),
					id = 4
				}   
			};

			// Ids 3 and 4 set above are the values the callback receives. Buy stores the name for
			// use after the purchase, starts it and destroys this popup; every button then closes
			// the dialog.
			DialogController dialog = ShowDialog(details).AutoClose();
			dialog.OnButtonActivated += (int button) =>
			{
				if (button == 3)
				{
					GlobalServiceLocator.UserService.RequestedNewAccountName = newName_;
					GlobalServiceLocator.ShopService.PurchaseStoreProduct(productId, 1);
                    Close();
				}

				dialog.Close();
			};
		}
	}

	private void RequestNameChange(string username)
	{
		// Stored first so HandleOnNameChangeResult and a later reopening can read it back from the
		// service.
		GlobalServiceLocator.UserService.RequestedNewAccountName = username;
		GlobalServiceLocator.UserService.ChangeUserName(username);
	}

	public void OnClickClose()
	{
		PlaySound("Sound/Common/ClickSound");

		Close();
	}

	private void HandleOnCheckUsernameResult(bool isAvailable)
	{
		Debug.LogFormat("Username {0} is available?: {1}", newName_, isAvailable);

		SetInstructions(isAvailable ? InstructionsType.NameAvailable : InstructionsType.NameUnavailable);
		SetButtonEnabledState(actionButton, isAvailable);

		PlaySound(isAvailable ? "Sound/Cauldron/CauldronFanfare" : "Sound/Common/Error");
	}

	private void HandleOnNameChangeResult(NameChangeResultCode result)
	{
		// Closing waits until the end, so the check button is updated before the object is
		// destroyed.
		bool shouldClosePopup = false;

		ClearInstructions();

		switch (result)
		{
			case NameChangeResultCode.DoesNotOwnNameChange:
			{
				string diaText = l10n("GUI_ACCOUNT_NAME_NO_PURCHASE_OR_FLAG");
				PlaySound("Sound/Common/Error");
				ShowDialog(diaText, DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();
				break;
			}
			case NameChangeResultCode.NameUnavailable:
			{
				string diaText = l10n("GUI_ACCOUNT_NAME_CHANGE_FAILED");
				PlaySound("Sound/Common/Error");
				ShowDialog(diaText, DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();
				break;
			}
			case NameChangeResultCode.Success:
			{
				shouldClosePopup = true;
				string diaText = l10n("GUI_ACCOUNT_NAME_SUCCESSFULLY_CHANGED").Replace("%name%", newName_);

				PlaySound("Sound/Cauldron/CauldronFanfare");
				ShowDialog(diaText, DialogDetails.IconType.TICK, DialogDetails.Preset.OK).AutoClose();
				break;
			}
			default:
			{
				Debug.LogErrorFormat("Unhandled NameChangeResult: {0}", result);
				string diaText = l10n("GUI_ACCOUNT_NAME_UNRECOGNIZED_RESPONSE");

				PlaySound("Sound/Common/Error");
				ShowDialog(diaText, DialogDetails.IconType.ERROR, DialogDetails.Preset.OK).AutoClose();
			}
				break;
		}

		// Re-enables checking whenever any requested name is stored, without the 3-character rule
		// used elsewhere; the action button is left as it was.
		SetButtonEnabledState(checkNameButton, GlobalServiceLocator.UserService.RequestedNewAccountName.Length > 0);

		if (shouldClosePopup)
		{
			Close();
		}
	}

	/// <summary>
	/// Picks a localization key and text color for the message type, fills %name% with the current
	/// name, shows the text and turns on only the matching status image.
	/// </summary>
	private void SetInstructions(InstructionsType messageType)
	{
		string message = string.Empty;

		switch (messageType)
		{
			case InstructionsType.NameAvailable:
				if (ownsNameChange_)
				{
					message = "GUI_ACCOUNT_NAME_AVAILABLE_USE";
				}
				else
				{
					message = "GUI_ACCOUNT_NAME_AVAILABLE_BUY";
				}
				instructionText.color = ExtensionMethods.ParseColor("#7FFD96");
				break;
			case InstructionsType.NameUnavailable:
				message = "GUI_ACCOUNT_NAME_NOT_AVAILABLE";
				instructionText.color = Color.red;
				break;
			case InstructionsType.NameChangeProcessing:
				message = "GUI_NAME_CHANGE_SUBMITTING_NAME_CHANGE";
				instructionText.color = Color.white;
				break;
			default:
				Debug.LogWarningFormat("Unrecognized Instructions Type: {0}", messageType);
				break;
		}

		string locString = l10n(message);

		locString = locString.Replace("%name%", newName_);

		instructionText.SetText(locString);
		instructionText.gameObject.SetActive(true);

		AvailableImage.SetActive(messageType == InstructionsType.NameAvailable);
		UnavailableImage.SetActive(messageType == InstructionsType.NameUnavailable);
		ProcessingImage.SetActive(messageType == InstructionsType.NameChangeProcessing);
	}

	private void ClearInstructions()
	{
		instructionText.SetText(string.Empty);
		instructionText.gameObject.SetActive(false);
		AvailableImage.SetActive(false);
		UnavailableImage.SetActive(false);
		ProcessingImage.SetActive(false);
	}

	/// <summary>
	/// Besides interactable, the first child label is tinted white or gray; buttons without one
	/// only change interactable.
	/// </summary>
	private void SetButtonEnabledState(Button button, bool enable)
	{
		button.interactable = enable;

		TextMeshProUGUI tmPro = button.GetComponentInChildren<TextMeshProUGUI>();

		if (tmPro != null)
		{
			tmPro.color = enable ? Color.white : Color.gray;
		}
	}

	private void Close()
	{
		// The callback runs before Destroy so listeners are told while the object still exists.
		OnNameChangePopupClose();
		Destroy(gameObject);
	}
}
