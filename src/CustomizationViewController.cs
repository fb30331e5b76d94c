/*
 * Builds and refreshes a layered preview of the user's background, house, character, pet and three
 * scrolls, and lets the user change them through popups. Start waits for services, caches the
 * selections and the customization service, then creates each layer. The background must come
 * first because the house is inserted just above it. Each Update method destroys or reuses its
 * GameObject, loads the item's PreviewFile, and finishes layout in the loader's promise callback
 * once the asset is ready. Popups report back through events that re-run the matching Update
 * method, and OnDisable saves selections that differ from the remote copy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CustomizationViewController : HomeViewController
{
    [Header("Customization Scene")]
	public RectTransform backgroundTransform;
	public CustomizationProfilePopupController profilePopupInstance;
	public CustomizationMenuListController customizationMenuListController;
	public TMPro.TMP_InputField nameInput;
    public Button accountButton;
    public Button scrollsEditButton;
	public Button[] scrollButtons;
	
    [Header("Popup Prefabs")]
    public CustomizationSelectionPopupController customizationSelectionPopupPrefab;
	public CustomizationScrollPopupController customizationScrollPopupPrefab;

	private UserSelections selections_;
	private ICustomizationService customizationService_;
    
    private GameObject backgroundObject;
    /// <summary>
    /// One slot per scroll position, indexed 0 to 2 to match selections_.scrolls and scrollButtons.
    /// Entries are reused rather than recreated.
    /// </summary>
    private GameObject[] scrollObjects = new GameObject[3];
    private GameObject houseObject;
    private GameObject characterObject;
    private GameObject petObject;

    /// <summary>
    /// Reference size used to turn item offsets into anchors. The width is replaced by Screen.width
    /// each time the view is shown; the height stays at 485.
    /// </summary>
    private float Flash_Section_Width = 1000f;
    private float Flash_Section_Height = 485f;

    public IEnumerator Start ()
    {
        // Selections and the customization service are read only after this wait, so no Update
        // method may run earlier.
        yield return new WaitForServiceInitialization();
        
        selections_ = GlobalServiceLocator.UserService.Selections;
        customizationService_ = GlobalServiceLocator.CustomizationService;

        // UpdateHouse reads backgroundObject's sibling index, so the background has to exist
        // before the house.
        UpdateBackground();
        UpdateHouse();
        UpdateCharacter();
        UpdatePet();

        UpdateScroll(0);
        UpdateScroll(1);
        UpdateScroll(2);

		UpdateName();
	}

	public override void SetActive (bool show)
	{
		base.SetActive(show);

		if (show)
		{
			Flash_Section_Width = Screen.width;
		}
	}

	// Flush changes to the server if the user exits the scene without refressing 
	void OnDisable ()
	{
		// OnEndEdit writes only the local selections, so an edited name reaches the server through
		// this save when the view is disabled.
		if(GlobalServiceLocator.UserService.Selections != GlobalServiceLocator.UserService.RemoteSelections)
		{
			 GlobalServiceLocator.UserService.SaveSelections();
		}
	}

    // Personalization Preview 

    private void UpdateBackground()
    {
        int backgroundID = selections_.background;
        CustomizationBackgroundData backgroundData = customizationService_.GetBackgroundData(backgroundID);

        if (backgroundObject != null)
        {
            Destroy(backgroundObject);
        }

        backgroundObject = CreateCanvasImage(backgroundData.PreviewFile, backgroundTransform);
        // Kept as the first child so every other preview layer draws on top of it.
        backgroundObject.transform.SetAsFirstSibling();

        // Layout waits for the image to load. The callback then stretches it over the whole parent
        // with zero offsets and resets its tint to white.
        backgroundObject.GetComponent<ImageLoader>().GetPromise().Then(() =>
        {
            RectTransform backgroundTransform = backgroundObject.GetComponent<RectTransform>();
            backgroundTransform.anchorMin = Vector2.zero;
            backgroundTransform.offsetMax = backgroundTransform.offsetMin = Vector2.zero;
            backgroundTransform.anchorMax = Vector2.one;

            backgroundTransform.GetComponent<Image>().color = Color.white;
        });
    }

    private void UpdateCharacter()
    {
        if (characterObject != null)
        {
            Destroy(characterObject);
        }

        int characterID = selections_.character;
        CustomizationCharacterData characterData = customizationService_.GetCharacterData(characterID);

        characterObject = CreateCanvasSalemLWF(characterData.PreviewFile, backgroundTransform, true, true);
        var salemLwf = characterObject.GetComponent<SalemLWF>();
        characterObject.GetComponent<LWFLoader>().GetPromise().Then(() =>
        {
            Rect r = backgroundTransform.rect;
            // Scales the asset from its authored height to the current panel. With ScaleY 1 and a
            // panel 970 high, scalar is 1 / 485 * 970 = 2.
            float scalar = characterData.ScaleY / Flash_Section_Height * r.height;

            RectTransform rt = salemLwf.GetComponent<RectTransform>();
            rt.localScale = new Vector3(scalar, scalar, 1f);

            // The character offsets are from the bottom of the edge of the center divider, and are in x and y from that point. 
            float x = (Flash_Section_Width / 2f + characterData.PreviewOffsetX);
            float y = characterData.PreviewOffsetY;
            // Example with width 1000: PreviewOffsetX 100 gives x = 600 and anchor x 0.6.
            // PreviewOffsetY 97 gives anchor y 1 - 97/485 = 0.8, measured down from the top. Both
            // anchors share that point, and the zeroed position puts the object exactly on it.
            Vector2 offset = new Vector2(x / Flash_Section_Width, 1f - (y / Flash_Section_Height));
            rt.anchorMin = offset;
            rt.anchorMax = offset;

            rt.anchoredPosition = Vector2.zero;

            // Ensure the pet is always drawn in front of the character
            if (petObject != null)
            {
                int petChildIndex = petObject.transform.GetSiblingIndex();
                int characterChildIndex = characterObject.transform.GetSiblingIndex();
                        
                // Later siblings draw on top. If the pet sits before the character, moving the
                // character down one index pushes the pet after it. For example, pet 2 and
                // character 3 become character 2 and pet 3.
                if (petChildIndex < characterChildIndex)
                {
                    characterObject.transform.SetSiblingIndex(characterChildIndex - 1);
                }
            }
        });
    }

    private void UpdatePet()
    {
        if (petObject != null)
        {
            Destroy(petObject);
        }

        int petID = selections_.pet;
        CustomizationPetData petData = customizationService_.GetPetData(petID);

        // Uses the same scale and anchor math as the character but never reorders itself; only
        // UpdateCharacter's callback adjusts the pet and character pair.
        petObject = CreateCanvasSalemLWF(petData.PreviewFile, backgroundTransform, true, true);
        var salemLwf = petObject.GetComponent<SalemLWF>();
        petObject.GetComponent<LWFLoader>().GetPromise().Then(() =>
        {
            Rect r = backgroundTransform.rect;
            float scalar = petData.ScaleY / Flash_Section_Height * r.height;

            RectTransform rt = salemLwf.GetComponent<RectTransform>();
            rt.localScale = new Vector3(scalar, scalar, 1f);

            // The pet offsets are from the bottom of the edge of the character divider, and are in x and y from that point. 
            float x = (Flash_Section_Width / 2f + petData.PreviewOffsetX);
            float y = petData.PreviewOffsetY;
            Vector2 offset = new Vector2(x / Flash_Section_Width, 1f - (y / Flash_Section_Height));
            rt.anchorMin = offset;
            rt.anchorMax = offset;

            rt.anchoredPosition = Vector2.zero;
        });
    }

    private void UpdateHouse()
    {
        int houseID = selections_.house;
        CustomizationHouseData houseData = customizationService_.GetHouseData(houseID);

		Debug.LogFormat("House preview file is: {0}", houseData.PreviewFile);
        
        if (houseObject != null)
        {
            Destroy(houseObject);
        }

        houseObject = CreateCanvasImage(houseData.PreviewFile, backgroundTransform);
        // Needs backgroundObject to exist. The house is placed directly above the background, so
        // it draws behind layers that come after it.
        houseObject.transform.SetSiblingIndex(backgroundObject.transform.GetSiblingIndex() + 1);

		houseObject.GetComponent<ImageLoader>().GetPromise().Then(() => 
		{
			Image houseImage = houseObject.GetComponent<Image>();
			RectTransform houseRectangle = houseImage.rectTransform;
            houseImage.preserveAspect = true;
            
			// set anchor and pivot to bottom center
			houseRectangle.SetAnchor(ExtensionMethods.AnchorPresets.HorizStretchBottom, 0f, 0f);
			houseRectangle.SetPivot(ExtensionMethods.PivotPresets.BottomCenter);
            // Stretches along the bottom edge with a fixed height of 800 units. preserveAspect
            // keeps the image from being distorted inside that box.
            houseRectangle.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f);

            // Magic numbers to position the image relative to the canvas height. 
            var canvasScaler = GetComponentInParent<CanvasScaler>();
            if (canvasScaler != null)
            {
                float canvasScaleFactor = canvasScaler.GetComponent<RectTransform>().localScale.y;
                // Converts screen pixels to canvas units. At 1080 pixels and scale 1, canvasHeight
                // is 1080 and yPos is about -317.6, with a fixed x of 50.
                float canvasHeight = Screen.height / canvasScaleFactor;
                float yPos = (canvasHeight / 3.4f) * -1;
				float xPos = 50;
                houseRectangle.localPosition = new Vector3(xPos, yPos);
			}
			else
			{
				Debug.LogErrorFormat("Unable to retrieve CanvasScaler to position house: {0}", houseData.id);
			}
		});
    }

    private void UpdateScroll(int scrollNumber)
    {
        int currentScroll = selections_.scrolls[scrollNumber];
        // -2 marks an empty slot. Its button is hidden, and no image is created or reloaded, so
        // any earlier image stays under the hidden button.
        if (currentScroll == -2) //None.
        {
            scrollButtons[scrollNumber].gameObject.SetActive(false);
            return;
        }
        scrollButtons[scrollNumber].gameObject.SetActive(true);

        CustomizationScrollData scrollData = customizationService_.GetScrollData(currentScroll);
        
		Debug.LogFormat("Scroll preview file is: {0}", scrollData.PreviewFile);
        
        GameObject scrollObject = scrollObjects[scrollNumber];
        // The first use creates the image under the slot's button. Later calls load the new file
        // into the same ImageLoader.
        if (scrollObject == null)
        {
            scrollObject = CreateCanvasImage(scrollData.PreviewFile, scrollButtons[scrollNumber].gameObject.GetComponent<RectTransform>());
            scrollObjects[scrollNumber] = scrollObject;
        }
        else
        {
            scrollObject.GetComponent<ImageLoader>().Load(scrollData.PreviewFile);
        }

        // Fills the button with zero offsets while keeping the image's aspect ratio.
        scrollObject.GetComponent<ImageLoader>().GetPromise().Then(() =>
        {
            var image = scrollObject.GetComponent<Image>();
            image.preserveAspect = true;

            RectTransform rectTransform = image.rectTransform;
            rectTransform.anchorMin = new Vector2(0f, 0f);
            rectTransform.anchorMax = new Vector2(1f, 1f);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);

            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
		});
    }
	
	private void UpdateName()
	{
		nameInput.text = selections_.inGameName;
	}

	// Customizers
	public void OnScrollSelectionPopupClosed()
	{
		// The close event carries no slot index, so all three slots are refreshed.
		UpdateScroll(0);
		UpdateScroll(1);
		UpdateScroll(2);
	}

	public void OnSelectCustomizationType(Customization.CustomizationType type)
	{
		// The popup is parented to the nearest parent Canvas. Without one, nothing opens and only
		// a warning is logged.
		Canvas targetCanvas = GetComponentInParent<Canvas>();
		if (targetCanvas != null)
		{
			CustomizationSelectionPopupController popup =
				CreatePrefab(customizationSelectionPopupPrefab, targetCanvas.GetComponent<RectTransform>());
			popup.OnSelectCustomizationItem += OnCustomizationItemSelected;
			popup.ShowPopup(type);
		}
		else
		{
			Debug.LogWarning("Unable to find target canvas to parent to customizationSelectionPopupPrefab.");
		}
	}
	
	public void OnCustomizationItemSelected(Customization.CustomizationType type, int id)
	{
	    // Each Update method re-reads selections_; the id is only passed on to the menu list.
	    // Types not listed here update only the menu list.
	    switch (type)
	    {
	        case Customization.CustomizationType.Background:
                UpdateBackground();
	            break;
            case Customization.CustomizationType.Character:
                UpdateCharacter();
	            break;
            case Customization.CustomizationType.House:
                UpdateHouse();
	            break;
            case Customization.CustomizationType.Pet:
                UpdatePet();
	            break;
	    }

		customizationMenuListController.OnCustomizationItemSelected(type, id);
	}

	public void OnClickScrollsEditButton ()
	{
	    PlaySound("Sound/Common/ClickSound");

		Canvas targetCanvas = GetComponentInParent<Canvas>();
		if (targetCanvas != null)
		{
			CustomizationScrollPopupController popup =
				CreatePrefab(customizationScrollPopupPrefab, targetCanvas.GetComponent<RectTransform>());
			popup.OnScrollSelectionPopupClose += OnScrollSelectionPopupClosed;
			popup.ShowPopup();
		}
		else
		{
			Debug.LogWarning("Unable to find target canvas to parent to customizationScrollPopupPrefab.");
		}
	}

	public void OnClickProfileButton()
	{
	    PlaySound("Sound/Common/ClickSound");

		profilePopupInstance.ShowPopup();
	}

	public void OnEndEdit (string text)
	{
		// Stored locally only; it is sent when OnDisable finds the selections differ from the
		// remote copy.
		selections_.inGameName = text;
	}
}
