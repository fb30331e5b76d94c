/*
 * Runs a paged carousel of promotional tiles. It takes the last tile definition with the
 * configured id from the live-tiles service, drops tiles whose filter tag is not produced by the
 * user's special events and entitlements, and builds one pip toggle per tile. Pips drive what is
 * displayed: turning a pip on calls ShowLiveTile, which replaces the XML loader and sets
 * currentPage. The auto-advance timer and the arrow buttons act only by turning pips on. Tile
 * actions can open a URL, a premium popup or a shop purchase dialog, and an Eligible purchase
 * result closes that dialog.
 */
using System.Collections;
using Client;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using LWF;
using UnityEngine.UI;
using Object = System.Object;
using UnityEngine.Events;
using UnityEngine.U2D;

public class LiveTilesController : UIController
{

    /// <summary>
    /// LiveTileDefinitionId selects the definition to show; when several definitions share the id,
    /// the last one in the list is used.
    /// </summary>
    [Header("Live Tiles")] 
    public string LiveTileDefinitionId;
    public RectTransform LiveTileContainer;
    public LiveTilesXmlLoader LiveTilesXmlLoaderPrefab;
    public Image ExternalBackgroundImage;
    /// <summary>
    /// Holds the external background sprites, looked up by each tile's ExternalBackground name.
    /// </summary>
    public SpriteAtlas imageAtlas;

    [Header("Paging")] 
    public RectTransform PagingContainer;
    public RectTransform PipContainer;
    /// <summary>
    /// One pip is created per tile when there are two or more tiles, and all pips share
    /// PipContainer's ToggleGroup.
    /// </summary>
    public ToggleCustomClick PipPrefab;
    public Button PipLeft;
    public Button PipRight;

    [Header("Purchase")] 
    public PurchaseProductController purchasePrefab;

    [Header("Popups")] 
    public PremiumPopupController premiumPopupPrefab;

	/// <summary>
	/// Holds the loader for the tile now on screen; each ShowLiveTile call removes it and creates a
	/// new one.
	/// </summary>
	private LiveTilesXmlLoader loader_ = null;
	private LiveTilesData liveTilesData_;
	private List<ToggleCustomClick> pips_ = new List<ToggleCustomClick>();
	/// <summary>
	/// currentPage is one-based, while tile and pip indices are zero-based, so page 2 is tile 1 and
	/// pips_[1].
	/// </summary>
	private int currentPage = 1;
	private int totalPages = 0;
	/// <summary>
	/// These are white at alpha 0 and alpha 1; the arrow buttons are faded out rather than
	/// deactivated.
	/// </summary>
	private static readonly Color TRANSPARENT = new Color(1, 1, 1, 0);
	private static readonly Color OPAQUE = new Color(1, 1, 1, 1);
	/// <summary>
	/// The time a tile is shown when it gives no duration above 0.1 seconds.
	/// </summary>
	private const float displayTimeSeconds = 8f;
	/// <summary>
	/// Any manual navigation sets this to end the auto-advance chain; it is cleared only when
	/// InitializeTiles runs with both data sets received.
	/// </summary>
	private bool stopLooping = false;

	// Use this for initialization
	public IEnumerator Start () {
		yield return new WaitForServiceInitialization();
	}

	private void OnEnable()
	{
		// OnEnable runs before Start's coroutine, so if services are not ready yet, nothing is
		// built or subscribed until the object is enabled again.
		if (!GlobalServiceLocator.IsReady) return;

		// Tiles are built here and rebuilt whenever special events or account flags change,
		// because both feed the filter list.
		InitializeTiles();

		GlobalServiceLocator.ApplicationService.OnActiveSpecialEvents += HandleOnActiveSpecialEvents;
		GlobalServiceLocator.UserService.OnAccountFlagsChanged += HandleOnAccountFlagsChanged;
		GlobalServiceLocator.ShopService.OnProductPurchaseResult += HandleOnProductPurchaseResult;
	}

	private void OnDisable()
	{
		GlobalServiceLocator.ApplicationService.OnActiveSpecialEvents -= HandleOnActiveSpecialEvents;
		GlobalServiceLocator.UserService.OnAccountFlagsChanged -= HandleOnAccountFlagsChanged;
	    GlobalServiceLocator.ShopService.OnProductPurchaseResult -= HandleOnProductPurchaseResult;
	}

	void Update()
	{
	}

	public void HandleOnActiveSpecialEvents(List<SpecialEvent> specialEvents)
	{
		InitializeTiles();
	}

	private void HandleOnAccountFlagsChanged(UserAccountFlags flags)
	{
		InitializeTiles();
	}

	private void InitializeTiles()
	{
		// Both special events and account flags must have arrived, since filters come from both;
		// otherwise nothing happens, and a later event handler calls this again.
		if (GlobalServiceLocator.ApplicationService.IsSpecialEventsReceived && GlobalServiceLocator.UserService.IsAccountFlagsReceived)
		{
		    stopLooping = false;
			List<SpecialEvent> specialEvents = GlobalServiceLocator.ApplicationService.GetSpecialEvents();

			// These are filter tags that unlock tiles: each special event's non-empty Data string,
			// plus tags derived from platform and ownership.
			List<string> filters = new List<string>();

			foreach (SpecialEvent item in specialEvents)
			{
				if (!string.IsNullOrEmpty(item.Data))
				{
					filters.Add(item.Data);
				}
			}

			// Add additional filters
			if (!GlobalServiceLocator.ApplicationService.IsMobilePlatform
			    && GlobalServiceLocator.UserService.Config.Platform != Platform.STEAM
			    && !GlobalServiceLocator.UserService.IsWebPremiumUser())
			{
				// For example, a desktop user on a non-Steam platform without web premium gets
				// needs_web_premium, so tiles tagged with it are kept for that user.
				filters.Add("needs_web_premium");
			}

			if (GlobalServiceLocator.ApplicationService.IsMobilePlatform && !GlobalServiceLocator.UserService.IsMobilePremiumUser()) filters.Add("needs_mobile_premium");
			if (!GlobalServiceLocator.ApplicationService.IsMobilePlatform && !GlobalServiceLocator.UserService.AccountFlags.OwnsCoven) filters.Add("needs_coven");
			if (!GlobalServiceLocator.ApplicationService.IsMobilePlatform && !GlobalServiceLocator.UserService.AccountFlags.OwnsSteam) filters.Add("show_steam");
			
			// new filters
			if (!GlobalServiceLocator.ApplicationService.IsMobilePlatform && GlobalServiceLocator.UserService.Config.Platform != Platform.STEAM)
			{
				// The tag is added when either Coven or web premium is missing, so only owners of
				// both stop getting these tiles.
				if (!GlobalServiceLocator.UserService.AccountFlags.OwnsCoven || !GlobalServiceLocator.UserService.AccountFlags.OwnsWebPremium)
				{
					filters.Add("needs_web_premium_or_coven");
				}
			}
			if (GlobalServiceLocator.ApplicationService.IsMobilePlatform && GlobalServiceLocator.UserService.Config.Platform != Platform.STEAM)
			{
				if (!GlobalServiceLocator.UserService.AccountFlags.OwnsCoven || !GlobalServiceLocator.UserService.AccountFlags.OwnsMobilePremium)
				{
					filters.Add("needs_mobile_premium_or_coven");
				}
			}

            // Filtering runs on every rebuild, so the page count can change and the pips are then
            // rebuilt.
            liveTilesData_ = GetFilteredData(filters);
			if (liveTilesData_ != null)
			{
				totalPages = GetLiveTileCount();
                if (totalPages > 0)
                {
                    // HandleOnPageCountChanged rebuilds the pips, then HandleOnPageChanged turns
                    // on the pip for currentPage, whose listener calls ShowLiveTile. With a single
                    // tile there are no pips, so HandleOnPageCountChanged shows tile 0 itself.
                    HandleOnPageCountChanged(totalPages);
                    HandleOnPageChanged(currentPage);
                    // The first timer step waits for tile 0's duration.
                    float durationSeconds = GetLiveTileDuration(0);
                    StartLooping(durationSeconds);
                }
			}
		}
	}

    public void ShowLiveTile(int tileIndex)
	{
        // The background is hidden first so that a previous tile's background doesn't stay up when
        // the new tile has none or its sprite is missing from the atlas.
        ExternalBackgroundImage.gameObject.SetActive(false);
        
		if (loader_ != null)
		{
			// Only one loader exists at a time: the old one is destroyed before the new one is
			// created.
			loader_.Remove ();
		}

		if (LiveTileContainer != null)
		{
			loader_ = Instantiate (LiveTilesXmlLoaderPrefab);
			if (loader_ != null)
			{
				loader_.loader.referenceTransform = LiveTileContainer;
				loader_.GetComponent<RectTransform>().SetParent (LiveTileContainer, false);
				// Actions from the tile's XML assets reach HandleXmlAssetActivation through this
				// listener.
				loader_.loader.OnActivate.AddListener (HandleXmlAssetActivation);
			    loader_.gameObject.SetActive(true);

			    // Converts the zero-based index to a one-based page (tile 0 is page 1) and
			    // refreshes the pips and arrows.
			    currentPage = tileIndex + 1;
			    HandleOnPageChanged(currentPage);

				// get liveTile reference
				LiveTile liveTile = loader_.LoadLiveTile (liveTilesData_, LiveTileDefinitionId, tileIndex);
				if (liveTile != null && !string.IsNullOrEmpty(liveTile.ExternalBackground))
				{
					Sprite externalBackground = imageAtlas.GetSprite(liveTile.ExternalBackground);
					if (externalBackground != null)
					{
						ExternalBackgroundImage.sprite = externalBackground;
						ExternalBackgroundImage.gameObject.SetActive(true);
					}
				}

                loader_.gameObject.SetActive(true);
			}
			else
			{
				Debug.LogWarning ("Unable to instantiate LiveTileXmlLoader.");
			}
		}
		else
		{
			Debug.LogWarning ("Unable to get reference to LiveTileContainer gameObject.");
		}
	}

	// create LiveTilesData based on 0 to n filters passed in
	private LiveTilesData GetFilteredData(List<string> filters)
	{
		LiveTilesData rawData = GlobalServiceLocator.LiveTilesService.GetLiveTilesData();
		if (rawData != null)
		{
			LiveTilesData returnData = new LiveTilesData ();
			// The result holds only this one definition, the last one whose id matches.
			LiveTileDefinition lastDefinition = rawData.liveTileDefinitions.FindLast (
				(LiveTileDefinition f) => {
					return f.id == LiveTileDefinitionId;
				});

			if (lastDefinition != null)
			{
				returnData.liveTileDefinitions = new List<LiveTileDefinition> (0);
				returnData.liveTileDefinitions.Add (lastDefinition);

				// Tiles without a Filter always stay; a tile tagged needs_coven, for example,
				// stays only if needs_coven is in filters.
				returnData.liveTileDefinitions [0].liveTiles.RemoveAll ((LiveTile data) => {
					return !string.IsNullOrEmpty (data.Filter) && !filters.Contains (data.Filter);
				});
			};

			return returnData;
		}

		// Null when the service has no data, which leaves InitializeTiles with no pages.
		return null;
	}

	// get current count of LiveTiles being managed by LiveTilesController
	private int GetLiveTileCount()
	{
		// Returns zero when there is no data or no definition; InitializeTiles then skips the pips
		// and the timer.
		if (liveTilesData_ != null && liveTilesData_.liveTileDefinitions.Count > 0)
		{
			return liveTilesData_.liveTileDefinitions [0].liveTiles.Count;
		}

		return 0;
	}

	// fires when the current page changes
    protected void HandleOnPageChanged(int page)
    {
    	// toggle visible state of pips
    	if (pips_.Count > 1)
    	{
    		// Pips are zero-based, so page 3 turns on pips_[2], and the ToggleGroup turns the
    		// others off; with one or no pip, nothing is toggled.
    		pips_[page-1].isOn = true;
    	}

	    if (totalPages > 1)
	    {
		    // toggle the left and right buttons
		    PipLeft.image.color = (page > 1) ? OPAQUE : TRANSPARENT;
		    // On page 1 of 3 the left arrow is faded and disabled and the right arrow is shown; on
		    // page 3 it is the reverse.
		    PipRight.image.color = (page < totalPages) ? OPAQUE : TRANSPARENT;
		    PipLeft.interactable = (page > 1);
		    PipRight.interactable = (page < totalPages);
	    }
	    else
	    {
		    // hide paging buttons permanently
		    PipLeft.image.color = TRANSPARENT;
		    PipRight.image.color = TRANSPARENT;
		    PipLeft.interactable = false;
		    PipRight.interactable = false;
	    }
    }    

    // fires when the total Live Tiles changes.  Needed to new pip graphics
    protected void HandleOnPageCountChanged(int count)
    {
    	// first clear any existing pips
    	foreach (Transform child in PipContainer)
    	{
    		// Destroy takes effect at the end of the frame, but pips_ is cleared at once, so only
    		// the new pips are indexed.
    		GameObject.Destroy(child.gameObject);
    	}
    	pips_.Clear();

    	// Pips appear only for two or more tiles.
    	if (count > 1)
    	{
    		for (int i = 0; i < count; i++)
    		{
    			var pip = Instantiate(PipPrefab);
    			pip.GetComponent<RectTransform> ().SetParent (PipContainer, false);
                pip.group = PipContainer.GetComponent<ToggleGroup>();
			    // The index is copied on each pass because the for-loop variable is shared, so
			    // each listener shows its own tile.
			    var pageNum = i;
    			
    			// you need to subscribe two different write ways because of how the toggleable UI elements implemented.
    			pip.OnToggleClicked += OnToggleClick;
    			// Only the pip that turns on shows its tile; the pip that the group turns off
    			// fires with false and is ignored.
    			pip.onValueChanged.AddListener(delegate(bool isOn) {
    				if (isOn)
    					ShowLiveTile(pageNum);					
    			});

    			pips_.Add(pip);    			
    		}
    	}
	    else if (totalPages == 1)
	    {
		    // A single tile has no pip to drive it, so it is shown directly.
		    ShowLiveTile(0);
		}
    	
		// The paging row is hidden unless there are at least two tiles.
		PagingContainer.gameObject.SetActive(count > 1);    	
    }
		
	public void HandleClickNextPage()
	{
	    PlaySound("Sound/Common/ClickSound");
	    // Manual paging ends the auto-advance chain.
	    stopLooping = true;
	    
		// As a zero-based index, the one-based currentPage names the next page's pip: on page 2 of
		// 3 this turns on pips_[2], which is page 3. PipRight is interactable only below the last
		// page.
		if (pips_[currentPage] != null)
		{
			GoToPage(currentPage);
		}
	}

	public void HandleClickPreviousPage()
	{
	    PlaySound("Sound/Common/ClickSound");
	    stopLooping = true;
	    
		// currentPage minus 2 is the previous page's zero-based pip; for example, page 3 goes to
		// pips_[1], which is page 2.
		if (pips_[currentPage-2] != null)
		{
			GoToPage(currentPage-2);
		}
	}

	private void GoToPage(int page)
	{
		// Turning the pip on raises its listener, which calls ShowLiveTile; that call is the only
		// place currentPage changes after it is first set.
		if (pips_[page] != null)
		{
			pips_[page].isOn = true;
		}
	}

    public void StartLooping(float duration)
    {
        // Each step starts the next one as a new coroutine, so the chain runs until stopLooping is
        // set or there are fewer than two pages.
        StartCoroutine(CycleLiveTiles(duration));
    }

    protected IEnumerator CycleLiveTiles(float duration)
    {
        if (totalPages < 2 || stopLooping) yield break;

        yield return new WaitForSeconds(duration);

        // stopLooping is checked again after the wait, so a click during the wait ends the chain
        // before the page moves.
        if (stopLooping) yield break;
        
		// increment by stepping one page
	    if (currentPage >= totalPages)
	    {
		    GoToPage(0);
	    }
	    else
	    {
		    GoToPage(currentPage);
	    }
        
        // Continuing that case, GetNextTileIndex(2) returns 1, so the following wait uses the
        // duration of the tile just shown.
        int nextTileIndex = GetNextTileIndex(currentPage);
        float nextDuration = GetLiveTileDuration(nextTileIndex);
        
		StartCoroutine(CycleLiveTiles(nextDuration));
    }    

    /**
     * Context: currentPage (1 based paging)
     * Goal: Return the next tile index (zero based)
     * It's more important to know what page you're currently at (and step to the next to get its index) because the page can have different durations (dictated by XML).
     */
    private int GetNextTileIndex(int page)
    {
        // will roll the index, otherwise just return the current zero based index
        if (page >= totalPages)
        {
	        // last tile, return 0 (back at beginning)
            return 0;
        }
        
        // return the currentpage (1-based index) minus 1 - to return a zero based index for the next tile
        return page - 1;
    }
    
    /**
     * Returns the duration of a LiveTile, from an index.
     * Index should be zero based.
     */
    private float GetLiveTileDuration(int liveTileIndex)
    {
	    // This looks up the last matching definition again instead of reading
	    // liveTileDefinitions[0]; the index must lie within that definition's tile list.
	    LiveTileDefinition lastDefinition = liveTilesData_.liveTileDefinitions.FindLast (
		    (LiveTileDefinition f) => {
			    return f.id == LiveTileDefinitionId;
		    });

		if (lastDefinition != null)
		{
			LiveTile tile = lastDefinition.liveTiles[liveTileIndex];	        
			// Durations of 0.1 seconds or less fall back to displayTimeSeconds, which is 8.
			if (tile != null && tile.Duration > 0.1f)
			{
				return tile.Duration;
			}
		}
	    
        return displayTimeSeconds;
    }

	public void OnToggleClick(ToggleCustomClick toggle)
	{
	    PlaySound("Sound/Common/ClickSound");
	    // A pip click by the user stops auto-advance; the tile itself is shown by the pip's
	    // onValueChanged listener.
	    stopLooping = true;
	}

	public void HandleXmlAssetActivation(XmlAssetLoader.XmlAssetEventData eventData)
	{
		// The action picks the handler and data is its argument: a URL for navigateToUrl, or an
		// encoded shop item for openFeaturedItem. openPremiumPopup ignores data, and other actions
		// are only logged.
		string action = eventData.assetEvent.action;
		string data = eventData.assetEvent.data;
		Debug.LogFormat("LiveTiles : Handle event '{0}'", action);
		switch (action)
		{
			case "navigateToUrl":
			    PlaySound("Sound/Common/ClickSound");
				NavigateToUrl (data);
				break;
			case "openFeaturedItem":
			    PlaySound("Sound/Common/ClickSound");
				OpenFeaturedItem (data);
				break;
			case "openPremiumPopup":
			    PlaySound("Sound/Common/ClickSound");
				OpenPremiumPopup ();
				break;
			default:
				break;
		}
	}

	private void OpenPremiumPopup()
	{
		// The popup is parented to the enclosing Canvas rather than to the tile; without a Canvas
		// only a warning is logged.
		Canvas canvas = this.GetComponentInParent<Canvas>();
		if (canvas != null)
		{
			RectTransform targetParent = canvas.GetComponent<RectTransform>();
			PremiumPopupController popup = CreatePrefab(premiumPopupPrefab, targetParent);
			popup.ShowPopup (false);
		}
		else
		{
			Debug.LogWarning(string.Format("Unable to find target canvas to parent to premiumPopupPrefab."));
		}
	}

	private void NavigateToUrl(string url)
	{
		// Null or empty URLs are ignored.
		if (!string.IsNullOrEmpty (url))
		{
			Application.OpenURL(url);	
		}
	}

	private void OpenFeaturedItem(string data)
	{
		if (!string.IsNullOrEmpty(data))
		{
			// Expects exactly three parts separated by '_': the first is ignored, the second is
			// the Shop.CategoryType as an integer, and the third is the item id. For example,
			// x_3_42 gives category 3, item 42. Any other part count is dropped without a log.
			string[] split = data.Split('_');
			if (split.Length == 3)
			{
				string categoryTypeStr = split [1];
				string itemId = split [2];
				int categoryTypeInt = 0;
				int itemIdInt = 0;
				bool categoryTypeParsed = int.TryParse(categoryTypeStr, out categoryTypeInt);
				bool itemIdParsed = int.TryParse(itemId, out itemIdInt);
				
				// If either number fails to parse, a warning is logged with the raw strings.
				if (categoryTypeParsed && itemIdParsed)
				{
					Shop.CategoryType categoryType = (Shop.CategoryType)categoryTypeInt;
					Shop.CommonItemData itemData = GlobalServiceLocator.ShopService.GetCommonData(categoryType, itemIdInt);
					if (itemData != null)
					{
					    ShowPurchasePrefab(itemData);
					}
					else
					{
						Debug.LogWarningFormat("Unrecognized shop item - CategoryType: {0} Id: {1}", categoryType, itemIdInt);
					}
				}
				else
				{
					Debug.LogWarningFormat("Unrecognized shop item - CategoryType: {0} Id: {1}", categoryTypeStr, itemId);
				}
			}
		}
	}
	
	    private void ShowPurchasePrefab(Shop.CommonItemData data)
    {
	    // Preview fit, maximum quantity and item scale come from the item's shop category, and the
	    // owned count from inventory becomes CurrentQuantity.
	    Shop.Category category = GlobalServiceLocator.ShopService.GetCategory(data.ItemCategoryType);
	    UserItemType userItemType = GlobalServiceLocator.UserService.ConvertShopCategoryTypeToUserItemType(data.ItemCategoryType);
		// Items whose category has no inventory item type get no dialog, only an error log.
		if (userItemType != UserItemType.Undefined)
		{
			int ownedCount = GlobalServiceLocator.UserService.Inventory.GetOwnedCountOfItem(userItemType, data.id);
			Canvas target = GetComponentInParent<Canvas>();
			PurchaseProductController purchase = Instantiate(purchasePrefab);
			purchase.GetComponent<RectTransform>().SetParent(target.transform, false);
			purchase.LWFFitBehavior = category.PreviewFitBehavior;
			purchase.MaxQuantity = category.MaxQuantity;
			purchase.ItemScale = category.ItemScale;
			purchase.CurrentQuantity = ownedCount;
			purchase.SetData(data);
			// Purchase clicks go to HandlePurchaseClicked, which asks the shop service to buy; the
			// result returns through HandleOnProductPurchaseResult.
			purchase.OnPurchaseClicked.AddListener(HandlePurchaseClicked);
		}
		else
		{
			Debug.LogErrorFormat("Unable to convert Shop CategoryType {0} to UserItemType.", data.ItemCategoryType);
		}
	}

	public void HandlePurchaseClicked(string productId, int quantity)
	{
		GlobalServiceLocator.ShopService.PurchaseStoreProduct(productId, quantity);
	}

	private void HandleOnProductPurchaseResult(ProductPurchaseResult result)
	{
		Canvas canvas = this.GetComponentInParent<Canvas>();
		if (canvas != null)
		{
			// Finds the first PurchaseProductController under the Canvas and closes it only for an
			// Eligible result; other results leave it open.
			PurchaseProductController purchase = canvas.GetComponentInChildren<PurchaseProductController>();
			if (purchase != null && result.Code == ProductPurchaseResult.ResultCode.Eligible)
			{
				purchase.Close();
			}
		}
	}
}
