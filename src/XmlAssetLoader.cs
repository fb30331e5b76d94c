/*
 * Builds a UI screen from a list of XML-described assets and keeps it fitted to a reference area.
 * Load sends each asset, by its runtime type, to a builder that makes a child GameObject, sets up
 * an image, TextMeshPro text, scrolling text or LWF animation on it, records it in
 * assetToObjectMap_ and raises OnLoad or OnFail. Text builders also index their curly-braced
 * tokens so UpdateTextToken can substitute values into the shown text later. Objects start
 * inactive until ShowAllAssets. ScaleAndPositionElements measures the union of the children and
 * scales and offsets targetTransform to fit referenceTransform, then a coroutine re-fits whenever
 * that reference rect changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using RSG;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Every builder is reached through assetFactory and records its object in assetToObjectMap_, which
/// GetGameObject, ShowAllAssets, DestroyAllAssets, ScaleAndPositionElements and UpdateTextToken all
/// read.
/// </summary>
public class XmlAssetLoader : UIController
{
    // Assets can use the other assets to position / scale themselves. The referenceTransform is a common
    // point of reference relative to which all the other assets can position themselves.
    public RectTransform referenceTransform;
    /// <summary>
    /// Parent of every created asset object; CreateChildObject falls back to this component's
    /// RectTransform when it is unset. PositionChildElements scales and offsets it with no
    /// fallback, so positioning needs it assigned.
    /// </summary>
    public RectTransform targetTransform;

    // Asset Prefabs
    public ScrollingTextController scrollingTextPrefab;

    // Group Signalers. All included assets are updated by whatever we set their scaling/position from.
    [Serializable]
    public class AssetEvent : UnityEvent<XmlAssetEventData> {}

    /// <summary>
    /// Raised once per asset whose builder completes, with type kLoaded.
    /// </summary>
    [SerializeField]
    public AssetEvent OnLoad;

    [SerializeField]
    public AssetEvent OnFail;

    [SerializeField]
    public AssetEvent OnActivate;

    /// <summary>
    /// Payload for all three events; assetEvent is filled only for activation.
    /// </summary>
    public class XmlAssetEventData
    {
		public static readonly string kLoaded = "load";
		public static readonly string kFailed = "failed";
		public static readonly string kActivate = "activate";
		public string type;
		public XmlAsset.Asset asset;
		public XmlAsset.Event assetEvent;
    }

    // The original text from an <Asset> element, the working dictionary of updated tokens and a list of tokens to replace.
    public class XmlTokenReplacementGroup
    {
        /// <summary>
        /// originalText keeps the tokens untouched, while workingText collects the replacements
        /// applied so far.
        /// </summary>
        public string originalText;
        public string workingText;
        public XmlAsset.Asset textAsset;
        /// <summary>
        /// Distinct tokens found in the text, braces included.
        /// </summary>
        public List<string> tokenList;
    }

    // To append content, we simply push a stack of asset
    protected XmlAsset.AssetList assetList_; // for debug

    // Load tracking.
    private int nLoaded_;
    private int nFailed_;
    /// <summary>
    /// nTotal_ counts every asset in the list, including ones with no builder.
    /// </summary>
    private int nTotal_;

	// Pattern matching curly braced tokens in Text assets.
	private Regex curlyBracePattern_ = new Regex(@"\{(.*?)\}");

    // We can look up the right build method to call.
    private Dictionary<Type, Action<XmlAsset.Asset>> assetFactory = new Dictionary<Type, Action<XmlAsset.Asset>>();

    // mapping enumerations to TextMeshPro erquested alignment options
    private Dictionary<string, TextAlignmentOptions> tmpAlignmentMap_ = new Dictionary<string, TextAlignmentOptions>();

	// Contains Text assets mapped to the GameObjects that they created.
    private Dictionary<XmlAsset.TextAsset, XmlTokenReplacementGroup> textToTokenAssetMap_ = new Dictionary<XmlAsset.TextAsset, XmlTokenReplacementGroup>();

    // map UI positionning presets to tmp UI strings
    private Dictionary<string, ExtensionMethods.AnchorPresets> tmpStretchType_ = new Dictionary<string, ExtensionMethods.AnchorPresets>();

    // Assets mapped to the GameObjects created for them.
    protected Dictionary<XmlAsset.Asset, GameObject> assetToObjectMap_ = new Dictionary<XmlAsset.Asset, GameObject>();

    // Construction/destruction.
    public XmlAssetLoader()
    {
        // Keys are compared against asset.GetType(), so only these exact types are built; a
        // subclass of one of them finds no builder unless it is registered too.
        assetFactory.Add(typeof(XmlAsset.ImageAsset), LoadImageAsset);
		assetFactory.Add(typeof(XmlAsset.TextAsset), LoadTextAsset);
        assetFactory.Add(typeof(XmlAsset.ScrollingTextAsset), LoadScrollingTextAsset);
        assetFactory.Add(typeof(XmlAsset.LwfAsset), LoadLwfAsset);

        // Names not listed here make alignment fall back to the enum's default value.
        tmpAlignmentMap_["Top"] = TextAlignmentOptions.Top;
        tmpAlignmentMap_["TopLeft"] = TextAlignmentOptions.TopLeft;
        tmpAlignmentMap_["TopRight"] = TextAlignmentOptions.TopRight;
        tmpAlignmentMap_["Center"] = TextAlignmentOptions.Center;
        tmpAlignmentMap_["Left"] = TextAlignmentOptions.Left;
        tmpAlignmentMap_["Right"] = TextAlignmentOptions.Right;
        tmpAlignmentMap_["Bottom"] = TextAlignmentOptions.Bottom;
        tmpAlignmentMap_["BottomLeft"] = TextAlignmentOptions.BottomLeft;
        tmpAlignmentMap_["BottomRight"] = TextAlignmentOptions.BottomRight;
        // Any stretchType not listed here maps to AnchorPresets.None, and LoadTextAsset then
        // applies no anchor preset.
        tmpStretchType_["HorizStretchTop"] = ExtensionMethods.AnchorPresets.HorizStretchTop;
        tmpStretchType_["HorizStretchMiddle"] = ExtensionMethods.AnchorPresets.HorizStretchMiddle;
        tmpStretchType_["HorizStretchBottom"] = ExtensionMethods.AnchorPresets.HorizStretchBottom;
        tmpStretchType_["VertStretchLeft"] = ExtensionMethods.AnchorPresets.VertStretchLeft;
        tmpStretchType_["VertStretchCenter"] = ExtensionMethods.AnchorPresets.VertStretchCenter;
        tmpStretchType_["VertStretchRight"] = ExtensionMethods.AnchorPresets.VertStretchRight;
        tmpStretchType_["StretchAll"] = ExtensionMethods.AnchorPresets.StretchAll;
    }

    #region Public Members

    public int LoadedCount
    {
        get { return nLoaded_; }
    }

    public int FailedCount
    {
        get { return nFailed_; }
    }

    public int TotalCount
    {
        get { return nTotal_; }
    }

    // Screen construction.
    public void Load(XmlAsset.AssetList assetList)
    {
        // Objects from an earlier Load are not destroyed here; once the map is cleared
        // DestroyAllAssets can no longer reach them, so call it before loading again.
        assetToObjectMap_.Clear();
        textToTokenAssetMap_.Clear();
        assetList_ = assetList;
        nLoaded_ = 0;
        nFailed_ = 0;
        nTotal_ = assetList_.Assets.Count;
        foreach (XmlAsset.Asset asset in assetList_.Assets)
        {
            Action<XmlAsset.Asset> fn = null;
            // Dispatch is by exact runtime type; text builders finish inside this loop, while
            // image and LWF builders report when their promises settle, which may be after Load
            // returns.
            assetFactory.TryGetValue(asset.GetType(), out fn);
            if (fn != null)
            {
                fn(asset);
            }
            else
            {
                // Such an asset counts in TotalCount but never in LoadedCount or FailedCount.
                Debug.LogErrorFormat("Unable to retrieve builder for {0}.", asset.name);
            }
        }
    }

    public GameObject GetGameObject(XmlAsset.Asset byAsset)
    {
        // Null is passed as the fallback, so an asset that was never built yields null.
        return assetToObjectMap_.GetValue(byAsset, null);
    }

	protected void OnAssetLoaded(XmlAsset.Asset asset, GameObject gameObject)
	{
        // The counter rises before the event fires, so a handler can compare LoadedCount +
        // FailedCount with TotalCount to detect the end of loading.
        ++nLoaded_;
		if (OnLoad != null)
		{
			XmlAssetEventData xmlAssetEventData = new XmlAssetEventData
			{
				type = XmlAssetEventData.kLoaded,
				asset = asset
			};
			OnLoad.Invoke(xmlAssetEventData);
		}
	}

	protected void OnAssetFailed(XmlAsset.Asset asset)
	{
		++nFailed_;
		if (OnFail != null)
		{
			XmlAssetEventData xmlAssetEventData = new XmlAssetEventData
			{
				type = XmlAssetEventData.kFailed,
				asset = asset
			};
			OnFail.Invoke(xmlAssetEventData);
		}
	}

	public void ShowAllAssets()
	{
		// Image objects enter the map before their sprites arrive, so this can activate one that
		// has no Image component yet.
		foreach (var item in assetToObjectMap_)
		{
			item.Value.SetActive(true);
		}
	}

	public void DestroyAllAssets()
	{
		// Unity destroys these at the end of the frame; the map entries stay until the next Load
		// clears them.
		foreach (KeyValuePair<XmlAsset.Asset, GameObject> assetToObjectPair in assetToObjectMap_)
		{
			Destroy(assetToObjectPair.Value);
		}
	}

    // scales and positions all child elements to fit and fill a particular percentage of the space of the reference transform
    public void ScaleAndPositionElements(float percentFill = 1f)
    {
        // Kept so the coroutine's later re-fits use the same fill fraction.
        this.percentFill = percentFill;

        // reset the total rect and create a new scale and offset
        totalChildRect = new Rect();
        // A zero rect differs from any real reference size, so the PositionChildElements call
        // below re-fits instead of returning early.
        referenceRect = new Rect();

        int capacity = assetToObjectMap_.Count;
        List<Rect> childRects = new List<Rect>(capacity);

		foreach (KeyValuePair<XmlAsset.Asset, GameObject> assetToObjectPair in assetToObjectMap_)
        {
            GameObject childObject = assetToObjectPair.Value;
            // Only objects with a RectTransform contribute to the measured bounds.
            RectTransform rectTransform = childObject.GetComponent<RectTransform>();
            if (rectTransform == null)
            {
                continue;
            }


            Vector2 pivot = rectTransform.pivot;
            Rect childRect = new Rect();
            // Size in parent space includes the child's own localScale.
            float childWidth = rectTransform.rect.width * rectTransform.localScale.x;
            float childHeight = rectTransform.rect.height * rectTransform.localScale.y;
            // Rects are built in a y-down space, matching the flipped y used in CreateChildObject.
            // Example: anchoredPosition (100, -50), size 200x100, pivot (0, 1) gives x = 100 and y
            // = 50 - 100*0 = 50.
            childRect.x = rectTransform.anchoredPosition.x - (childWidth * pivot.x);
            // With the LWF pivot (0.5, 0.5) the same numbers give x = 100 - 100 = 0 and y = 50 -
            // 50 = 0, the top-left corner.
            childRect.y = -rectTransform.anchoredPosition.y - (childHeight * (1 - pivot.y));
            childRect.width = childWidth;
            childRect.height = childHeight;
            childRects.Add(childRect);
        }

        // With no measurable children this is a zero rect, and the scale divides by zero widths.
        totalChildRect = UnionRects(childRects);
        PositionChildElements();
        if (positioningRoutine_ != null)
        {
            StopCoroutine(positioningRoutine_);
        }
        // Stopping any earlier routine first keeps a single re-fit loop running.
        positioningRoutine_ = StartCoroutine(PositioningUpdate());
    }

    // Static Methods

    private static Rect UnionRects(List<Rect> otherRects)
    {
        // Seeding with the first rect keeps a far-off origin out of the bounds. Example:
        // (0,0,10,10) and (5,-5,10,10) grow to xMin 0, yMin -5, xMax 15, yMax 10, so 15 wide and
        // 15 high.
        Rect bounds = (otherRects.Count > 0) ? otherRects[0] : new Rect();
        foreach (Rect rect in otherRects)
        {
            bounds.xMin = Mathf.Min(bounds.xMin, rect.xMin);
            bounds.yMin = Mathf.Min(bounds.yMin, rect.yMin);
            bounds.xMax = Mathf.Max(bounds.xMax, rect.xMax);
            bounds.yMax = Mathf.Max(bounds.yMax, rect.yMax);
        }

        return bounds;
    }

    #endregion

    #region Private Members

    // contains a rect representing the union of all child rects
    private Rect totalChildRect;
    /// <summary>
    /// Last reference size fitted; PositionChildElements compares against it to skip unchanged
    /// frames.
    /// </summary>
    private Rect referenceRect;
    private float percentFill;
    /// <summary>
    /// Handle of the running PositioningUpdate so a new ScaleAndPositionElements call can stop it.
    /// </summary>
    private Coroutine positioningRoutine_;

    // repositions the child elements only when the reference rect has been changed
    private bool PositionChildElements()
    {
        // in the first pass since we snapshot the reference size, don't do anything
        if (referenceRect.Equals(referenceTransform.rect))
        {
            return true;
        }

        referenceRect = referenceTransform.rect;

        // Example: reference 800x600, children 400x200, percentFill 0.9 gives scaleW 2, scaleH 3,
        // and scale = 2 * 0.9 = 1.8.
        float scaleW = referenceRect.width / totalChildRect.width;
        float scaleH = referenceRect.height / totalChildRect.height;
        float scale = Mathf.Min(scaleW, scaleH)*percentFill;
        targetTransform.localScale = new Vector3(scale, scale, 1f);

        // Centres the scaled content and cancels its own origin. Continuing with xMin 0: x = (800
        // - 720) / 2 = 40; y = (600 - 360) / -2 + yMin * 1.8 = -120 + 1.8 * yMin, negative because
        // UI y grows upward.
        Vector2 mapOffset = new Vector2(
            ((referenceRect.width - (totalChildRect.width * scale)) / 2f) + (totalChildRect.xMin * -scale),
            ((referenceRect.height - (totalChildRect.height * scale)) / -2f) + (totalChildRect.yMin * scale));

        // Giving both corners the same offset moves targetTransform by mapOffset without changing
        // the span between its anchors.
        targetTransform.offsetMin = new Vector2(mapOffset.x, mapOffset.y);
        targetTransform.offsetMax = new Vector2(mapOffset.x, mapOffset.y);

        return true;
    }


    // coroutine to periodically check if the reference rect has changed
    private IEnumerator PositioningUpdate()
    {
        while (true)
        {
            // Yielding a plain value makes Unity resume the loop on the next frame, so the check
            // runs once per frame until stopped.
            yield return PositionChildElements();
        }
    }

    /// <summary>
    /// Places a new object in the XML coordinate space: anchored to the parent's top-left with y
    /// measured downward. Only LWF assets receive the non-interactable CanvasGroup.
    /// </summary>
    private GameObject CreateChildObject(XmlAsset.Asset asset, Vector2 pivot, bool active = false, bool interactable = true)
    {
        string assetName = string.IsNullOrEmpty(asset.name) ? "Asset" : asset.name;
        GameObject gameObject = new GameObject(assetName);
        // Dictionary.Add throws if the same asset instance is built twice within one Load.
        assetToObjectMap_.Add(asset, gameObject);

        RectTransform rectTransform = gameObject.AddComponent<RectTransform>();
        // A top-left anchor makes asset.x and asset.y offsets from the parent's top-left corner.
        rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(0, 1);
        rectTransform.pivot = pivot;

        // Text assets also pass false, but only LWF objects get the raycast-blocking CanvasGroup.
        if ((!interactable) && (asset is XmlAsset.LwfAsset))
        {
            var canvasGroup = gameObject.AddComponent<CanvasGroup>();
            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;
        }
        RectTransform theTransform = (targetTransform == null) ? GetComponent<RectTransform>() : targetTransform;
        

        rectTransform.SetParent(theTransform, false);
        // The angle is negated, so a positive XML rotation turns clockwise on screen.
        rectTransform.Rotate(new Vector3(0, 0, -asset.rotation));
        // Y is flipped because XML y grows downward while UI y grows upward; (30, 40) becomes (30,
        // -40).
        rectTransform.anchoredPosition = new Vector2(asset.x, -asset.y);
        rectTransform.localScale = new Vector3(asset.scaleX, asset.scaleY, 1f);

        // Components added after this point on an inactive object are initialised only once it is
        // activated.
        gameObject.SetActive(active);
        return gameObject;
    }

	/// <summary>
	/// Get the tokens from an XmlAsset.TextAsset and update the text token mapping.
	/// This will seperate out and refer to a single text XmlNode by its asset
	/// and store a list of the tokens contained. Some text elements will refer
	/// to multiple different assets, some others will refer to single or multiple.
	/// This just keeps track of them and what GameObjects they were attached to.
	/// </summary>
	/// <param name="asset">The text asset whose tokens are collected.</param>
	private void AddTextAssetToTokenMap(XmlAsset.TextAsset asset)
	{
		string originalText = asset.text;
		// The lazy pattern stops at the first closing brace, so "{a} and {b}" yields "{a}" and
		// "{b}" rather than one long match.
		MatchCollection curlyBracedCollection = curlyBracePattern_.Matches(originalText);
		//foreach regex.Match element                        in the pattern's match collection.
		foreach (Match curlyBracedElement in curlyBracedCollection)
		{
			if (!textToTokenAssetMap_.ContainsKey(asset))
			{
				// The group is created on the first match only, so a text without tokens never
				// enters the map and UpdateTextToken never touches it.
				textToTokenAssetMap_.Add(asset, new XmlTokenReplacementGroup { workingText = originalText, originalText = originalText, textAsset = asset, tokenList = new List<string>() });
				XmlTokenReplacementGroup tokenReplacementGroup = textToTokenAssetMap_.GetValue(asset, null);
				tokenReplacementGroup.tokenList.Add(curlyBracedElement.Value);
			}
			else
			{
				// Later tokens of the same text join its group; a token that appears twice in the text is listed once.
				XmlTokenReplacementGroup tokenReplacementGroup = textToTokenAssetMap_.GetValue(asset, null);
				if (!tokenReplacementGroup.tokenList.Contains(curlyBracedElement.Value))
				{
					tokenReplacementGroup.tokenList.Add(curlyBracedElement.Value);
				}
			}
		}
	}

	/// <summary>
	/// Updates all the token to text replacements that exist
	/// in the loader.
	/// </summary>
	public void UpdateTextToken(string token, string text, bool alwaysUpdateFromOriginalText = false)
	{
		// Tokens are stored with their braces, so the caller passes "{name}", not "name". Each
		// text group holding the token is updated on its own object.
		foreach (XmlTokenReplacementGroup xmlTokenReplacementGroup in textToTokenAssetMap_.Values)
		{
			if (xmlTokenReplacementGroup.tokenList.Contains(token))
			{
				GameObject xmlTokenReplacementGroupObject = GetGameObject(xmlTokenReplacementGroup.textAsset);

				if (xmlTokenReplacementGroupObject != null)
				{
					TextMeshProUGUI tmp = xmlTokenReplacementGroupObject.GetComponent<TextMeshProUGUI>();
					// Example with original "Hi {a} {b}": setting {a} to X then {b} to Y gives "Hi
					// {a} Y" in this mode, but "Hi X Y" in working mode, where a second change to
					// {a} finds no {a} left.
					if (alwaysUpdateFromOriginalText)
					{
						// When we copy out the replacements, we want to always replace the token in the original string every time.
						// This replaces if there are multiple copies of the same token in the text.
						xmlTokenReplacementGroup.workingText = xmlTokenReplacementGroup.originalText.Replace(token, text);
					}
					else
					{
						// This is ok to do most of the time, but short-ish strings might have multiple tokens in them and they
						// would overwrite eachother.
						xmlTokenReplacementGroup.workingText = xmlTokenReplacementGroup.workingText.Replace(token, text);
					}

					// The blitter is given the substituted text, not the raw token text it started
					// with.
					tmp.SetText(xmlTokenReplacementGroup.workingText);
					// This is legacy support for having a TextBlitter on ANY TextMeshProUGUI object (as long as it has a TextBlitter component).
					var tbc = tmp.GetComponent<TextBlitter>();
					if (tbc != null)
					{
						tbc.textToBlit = tmp.text;
					}

				}

			}
		}
	}

	# endregion


	#region Assets

	/// <summary>
	/// Creates the object at once, loads every referenced sprite by promise, then adds the Image
	/// and any button controller when all have settled. Success raises OnLoad, and an error in that
	/// setup raises OnFail.
	/// </summary>
	void LoadImageAsset(XmlAsset.Asset asset)
	{
		XmlAsset.ImageAsset imageAsset = asset as XmlAsset.ImageAsset;
		// Asset specific data.
		bool interactable = imageAsset.blocksRaycast;
		bool fillToParent = imageAsset.fillToParent;
		bool preserveAspect = imageAsset.preserveAspect;
		bool useSliced = imageAsset.useSliced;
		bool oneClickOnly = imageAsset.oneClickOnly;            // For future expansion.

		// The object is mapped now, before any sprite exists, and stays inactive.
		GameObject imageObject = CreateChildObject(asset, new Vector2(0, 1), false, interactable);

		// Load up the sprites we might need.
		Dictionary<string, Sprite> spritesByFilename = new Dictionary<string, Sprite>();
		// A file shared by several states is loaded once, so the Add on success cannot hit a
		// duplicate key.
		HashSet<string> files = imageAsset.GetFiles();
		List<IPromise<Sprite>> promises = new List<IPromise<Sprite>>();
		foreach (string file in files)
		{
			IPromise<Sprite> getSprite = CreateSprite(file, new Vector2(0, 1))
				.Then(sprite =>
				{
					// A sprite that fails is only logged and never stored, so a later lookup of
					// its file name finds no entry.
					spritesByFilename.Add(file, sprite);
				})
				.Catch(e =>
				{
					Debug.LogWarning(e.Message);
				});

			promises.Add(getSprite);
		}

		IPromise<IEnumerable<Sprite>> all = Promise<Sprite>.All(promises);
		all.Then(_ =>
			{
				Image child = imageObject.AddComponent<Image>();
				child.color = Color.white;
				// The "default" file must have loaded for this lookup to succeed.
				child.sprite = spritesByFilename[imageAsset.GetFile("default")];
				// Native size comes from the unsliced sprite; an explicit Width and Height below
				// override it.
				child.SetNativeSize();
				child.raycastTarget = interactable;
				child.preserveAspect = preserveAspect;
				if (useSliced)
				{
					child.type = Image.Type.Sliced;
					float borderL = imageAsset.BorderL;
					float borderB = imageAsset.BorderB;
					float borderR = imageAsset.BorderR;
					float borderT = imageAsset.BorderT;
					Vector4 border = new Vector4(borderL, borderB, borderR, borderT);
					Rect r = new Rect(0, 0, child.sprite.texture.width, child.sprite.texture.height);
					// Vector4 order is left, bottom, right, top, as Sprite.Create expects; the new
					// sprite spans the whole texture with a centre pivot at 100 pixels per unit.
					Sprite spriteSliced = Sprite.Create(child.sprite.texture, r, new Vector2(0.5f, 0.5f), 100, 1, SpriteMeshType.FullRect, border);
					child.sprite = spriteSliced;
				}

				float assetHeight = imageAsset.Height;
				float assetWidth = imageAsset.Width;
				// Both sizes are truncated first, so a width of 0.5 counts as zero and keeps the
				// native size.
				if (((int)assetHeight != 0) && ((int)assetWidth != 0))
				{
					child.rectTransform.sizeDelta = new Vector2(assetWidth, assetHeight);
				}

				// Stretching to all anchors with zero offsets makes the image cover its parent.
				if (fillToParent)
				{
					RectTransform rectTransform = child.GetComponent<RectTransform>();
					rectTransform.SetAnchor(ExtensionMethods.AnchorPresets.StretchAll, 0f, 0f);
					rectTransform.offsetMin = new Vector2(0, 0);
					rectTransform.offsetMax = new Vector2(0, 0);
					rectTransform.SetPivot(ExtensionMethods.PivotPresets.MiddleCenter);
				}

				// More than one file means extra visual states, so the object is set up as a
				// button.
				if (imageAsset.files.Length > 1)
				{

					imageObject.AddComponent<EventTrigger>();
					XmlImageController controller = imageObject.AddComponent<XmlImageController>();
					controller.ImageAsset = imageAsset;

					string overFilename = imageAsset.GetFile("over");
					string downFilename = imageAsset.GetFile("down");
					string disabledFilename = imageAsset.GetFile("disabled");
					// Each state is optional; an absent name keeps that controller image unset.
					if (!string.IsNullOrEmpty(overFilename))
					{
						Sprite overSprite = spritesByFilename[overFilename];
						if (useSliced)
						{
							overSprite = GetSlicedSprite(imageAsset, overSprite);
						}
						controller.OverImage = overSprite;
					}

					if (!string.IsNullOrEmpty(downFilename))
					{
						Sprite downSprite = spritesByFilename[downFilename];
						if (useSliced)
						{
							downSprite = GetSlicedSprite(imageAsset, downSprite);
						}
						controller.DownImage = downSprite;
					}

					if (!string.IsNullOrEmpty(disabledFilename))
					{
						Sprite disabledSprite = spritesByFilename[disabledFilename];
						if (useSliced)
						{
							disabledSprite = GetSlicedSprite(imageAsset, disabledSprite);
						}
						controller.DisabledImage = disabledSprite;
					}

					// Button presses reach OnActivate through OnActivateAsset.
					controller.OnActivate += OnActivateAsset;
				} // Set up the controller for buttons if it is a button type.

				OnAssetLoaded(asset, imageObject);
			})
			.Catch(e =>
			{
				// Reached when a sprite load or the setup above fails; the asset name is appended
				// to help find the XML entry.
				string message = e.Message;
				if (asset != null)
				{
					message += string.Format(" Asset Name: {0}", asset.name);
				}
				Debug.LogWarning(message);
				OnAssetFailed(asset);
			});
	}

	/// <summary>
	/// Repeats the slicing done inline for the default sprite, so every button state gets the same
	/// borders.
	/// </summary>
	private Sprite GetSlicedSprite(XmlAsset.ImageAsset imageAsset, Sprite sprite)
	{
		float borderL = imageAsset.BorderL;
		float borderB = imageAsset.BorderB;
		float borderR = imageAsset.BorderR;
		float borderT = imageAsset.BorderT;
		Vector4 border = new Vector4(borderL, borderB, borderR, borderT);
		Rect r = new Rect(0, 0, sprite.texture.width, sprite.texture.height);
		Sprite spriteSliced = Sprite.Create(sprite.texture, r, new Vector2(0.5f, 0.5f), 100, 1, SpriteMeshType.FullRect, border);
		return spriteSliced;
	}

	/// <summary>
	/// Virtual so a subclass can react to activation; the base only forwards to OnActivate.
	/// </summary>
	protected virtual void OnActivateAsset(XmlAsset.Asset asset, XmlAsset.Event assetEvent)
	{
	    if (OnActivate != null)
	    {
	        XmlAssetEventData eventData = new XmlAssetEventData
	        {
	            type = XmlAssetEventData.kActivate,
	            asset = asset,
	            assetEvent = assetEvent
	        };
	        OnActivate.Invoke(eventData);
	    }
	}

	/// <summary>
	/// Builds the TextMeshPro object synchronously, so OnLoad fires before Load moves to the next
	/// asset.
	/// </summary>
	private void LoadTextAsset(XmlAsset.Asset asset)
	{
		XmlAsset.TextAsset ta = asset as XmlAsset.TextAsset;

		// The token group is keyed by the asset, and UpdateTextToken finds the object through
		// assetToObjectMap_.
		AddTextAssetToTokenMap(ta);

		// Created active so components added next are initialised immediately; it is deactivated
		// before reporting.
		GameObject childObject = CreateChildObject(asset, new Vector2(0, 1), true, false);
		TextMeshProUGUI tmp = childObject.AddComponent<TextMeshProUGUI>();
		RectTransform trans = childObject.GetComponent<RectTransform>();

		// With a preset the anchors stretch and ta.x and ta.y are passed as offsets in place of
		// the top-left anchoring.
		var tmpStretch = tmpStretchType_.GetValue(ta.stretchType, ExtensionMethods.AnchorPresets.None);
		if (tmpStretch != ExtensionMethods.AnchorPresets.None)
		{
            ExtensionMethods.SetAnchor(trans, tmpStretch, ta.x, ta.y);
		}

		// Set after the anchor preset, so on stretched axes this value grows or shrinks the rect
		// relative to its anchors.
		trans.sizeDelta = new Vector2(ta.textWidth, ta.textHeight);
		// The raw text, tokens included, is shown until UpdateTextToken replaces them.
		tmp.text = ta.text;
		tmp.font = Fonts.LoadByName(ta.font);

		if (!string.IsNullOrEmpty(ta.materialPreset))
		{
			// Presets are looked up under Fonts/ in a Resources folder by exact name.
			Material preset = Resources.Load<Material>(string.Format("Fonts/{0}", ta.materialPreset));
			if (preset != null)
			{
				tmp.fontSharedMaterial = preset; //preset does not override SDF on/off settings.
			}
			else
			{
				Debug.LogErrorFormat("Unable to load material preset referenced in XML: '{0}'. Check the spelling and casing and ensure it exactly matches an actual material.", ta.materialPreset);
			}
		}

		if (ta.bold)
		{
			tmp.fontStyle |= FontStyles.Bold;
		}
		if (ta.underline)
		{
			tmp.fontStyle |= FontStyles.Underline;
		}


		SdfMobileFontMaterial sdffm = new SdfMobileFontMaterial(tmp);
		if (ta.textOutline != null)
		{
			sdffm.OUTLINE_ON = true;
			// An unparsable width falls back to NaN.
			sdffm.OutlineWidth = ExtensionMethods.ParseFloat(ta.textOutline.width, float.NaN);
			sdffm.OutlineColor = ExtensionMethods.ParseColor(ta.textOutline.color);
		}

		if (ta.curveInfo != null)
		{
			TextWarper tw = childObject.AddComponent<TextWarper>();
			// A curve without keyframes still adds the TextWarper but leaves its curve unset.
			if (ta.curveInfo.keyframes.Count > 0)
			{
				AnimationCurve animCurve = new AnimationCurve();
				foreach (XmlAsset.Keyframe keyframe in ta.curveInfo.keyframes)
				{
					animCurve.AddKey(new Keyframe(keyframe.time, keyframe.value, keyframe.inTangent, keyframe.outTangent));
				}
				tw.SetVertexCurve(animCurve);
			}
		}

		if (ta.spacing != null)
		{
			tmp.characterSpacing = ta.spacing.character;
			tmp.lineSpacing = ta.spacing.line;
			tmp.wordSpacing = ta.spacing.word;
			tmp.paragraphSpacing = ta.spacing.paragraph;
		}

		// Normal color or gradients
		if (ta.useGradient)
		{
			tmp.enableVertexGradient = true;
			// A new gradient asset is made per text, and its colour replaces fontColor.
			TMP_ColorGradient gradient = ScriptableObject.CreateInstance<TMP_ColorGradient>();
			gradient.topLeft = ta.gradientColorTL;
			gradient.topRight = ta.gradientColorTR;
			gradient.bottomLeft = ta.gradientColorBL;
			gradient.bottomRight = ta.gradientColorBR;

			tmp.colorGradientPreset = gradient;
		}
		else
		{
			tmp.color = ta.fontColor;
		}


		// Autosizing
		tmp.fontSize = ta.fontSize;
		if (ta.autosize)
		{
			tmp.enableAutoSizing = true;
			tmp.fontSizeMax = ta.maxFontSize;
			tmp.fontSizeMin = ta.minFontSize;
            // Keeps the range valid: min 40 with max 30 becomes min 30.
            if (tmp.fontSizeMin > ta.maxFontSize)
            {
                tmp.fontSizeMin = ta.maxFontSize;
            }
		}

		tmp.enableWordWrapping = ta.allowWordWrapping;
		// An alignment name missing from the map gives the enum's default value.
		tmp.alignment = tmpAlignmentMap_.GetValue(ta.alignment, default(TextAlignmentOptions));

		// A fixed black underlay offset down-right acts as a drop shadow; extra padding leaves
		// room for it.
		if (ta.shadow)
		{
			sdffm.UNDERLAY_ON = true;
			sdffm.UnderlayColor = Color.black;
			sdffm.UnderlayOffsetX = 0.8f;
			sdffm.UnderlayOffsetY = -0.8f;
			sdffm.UnderlaySoftness = 0.1f;
			tmp.extraPadding = true;
		}

		tmp.raycastTarget = ta.blocksRaycast;

		if (ta.blitInfo != null)
		{
			TextBlitter blitter = childObject.AddComponent<TextBlitter>();
			blitter.delay = ta.blitInfo.delay;
			blitter.duration = ta.blitInfo.duration;
			blitter.interval = ta.blitInfo.interval;
			// The blitter starts with the raw text; UpdateTextToken later refreshes it.
			blitter.textToBlit = ta.text;
		}

		// Deactivated so it stays hidden until ShowAllAssets, then reported as loaded.
		childObject.SetActive(false);
		OnAssetLoaded(asset, childObject);
	}

	/// <summary>
	/// Shares the text path's token indexing and styling, but its TextMeshPro lives in a prefab
	/// instance under the child object.
	/// </summary>
	private void LoadScrollingTextAsset(XmlAsset.Asset asset)
	{
		XmlAsset.ScrollingTextAsset sta = asset as XmlAsset.ScrollingTextAsset;

		AddTextAssetToTokenMap(sta);

		GameObject childObject = CreateChildObject(asset, new Vector2(0, 1), true, true);
		// The prefab is parented to the child's RectTransform, and the text component is taken
		// from the controller.
		ScrollingTextController stc = this.CreatePrefab<ScrollingTextController>(scrollingTextPrefab, childObject.GetComponent<RectTransform>());
		TextMeshProUGUI tmp = stc.scrollingText;
		childObject.GetComponent<RectTransform>().sizeDelta = new Vector2(sta.textWidth, sta.textHeight);
		tmp.richText = true;
		tmp.SetText(sta.text);
		tmp.font = Fonts.LoadByName(sta.font);

		// Unlike LoadTextAsset, a missing preset is ignored without a log.
		if (!string.IsNullOrEmpty(sta.materialPreset))
		{
			Material preset = Resources.Load<Material>(string.Format("Fonts/{0}", sta.materialPreset));
			if (preset != null)
			{
				tmp.fontSharedMaterial = preset; //preset does not override SDF on/off settings.
			}
		}

		if (sta.bold)
		{
			tmp.fontStyle |= FontStyles.Bold;
		}
		if (sta.underline)
		{
			tmp.fontStyle |= FontStyles.Underline;
		}

		SdfMobileFontMaterial sdffm = new SdfMobileFontMaterial(tmp);
		if (sta.textOutline != null)
		{
			sdffm.OUTLINE_ON = true;
			sdffm.OutlineWidth = ExtensionMethods.ParseFloat(sta.textOutline.width, float.NaN);
			sdffm.OutlineColor = ExtensionMethods.ParseColor(sta.textOutline.color);
		}

		if (sta.spacing != null)
		{
			tmp.characterSpacing = sta.spacing.character;
			tmp.lineSpacing = sta.spacing.line;
			tmp.wordSpacing = sta.spacing.word;
			tmp.paragraphSpacing = sta.spacing.paragraph;
		}

		// Normal color or gradients
		tmp.color = sta.fontColor;

		// Autosizing
		tmp.fontSize = sta.fontSize;
		// Autosizing, wrapping, gradients, curves, blitting and raycast settings are not applied
		// to scrolling text.
		tmp.alignment = tmpAlignmentMap_.GetValue(sta.alignment, default(TextAlignmentOptions));
		if (sta.shadow)
		{
			sdffm.UNDERLAY_ON = true;
			sdffm.UnderlayOffsetX = 0.8f;
			sdffm.UnderlayOffsetY = -0.8f;
			sdffm.UnderlayColor = Color.black;
			sdffm.UnderlaySoftness = 0.1f;
		}


		childObject.SetActive(false);
		OnAssetLoaded(asset, childObject);
	}

	/// <summary>
	/// Creates a centre-pivoted, non-interactable object, so CreateChildObject adds its
	/// CanvasGroup, then loads the LWF data by promise and reports the result.
	/// </summary>
	private void LoadLwfAsset(XmlAsset.Asset asset)
	{
		XmlAsset.LwfAsset lwfAsset = asset as XmlAsset.LwfAsset;

		// Create the empty child.
		GameObject lwfObject = CreateChildObject(asset, new Vector2(0.5f, 0.5f), false, false);

		// Add the lwf and its renderer.
		SalemLWF newSalemLWFObject = lwfObject.AddComponent<SalemLWF>();
		newSalemLWFObject.rendererType = LWFObject.RendererType.Mesh;
		// Without looping data the frame range and looping flag keep their component defaults.
		if (lwfAsset.looping != null)
		{
			newSalemLWFObject.StartFrame = lwfAsset.looping.start;
			newSalemLWFObject.LoopTo = lwfAsset.looping.from;
			newSalemLWFObject.EndFrame = lwfAsset.looping.to;
			newSalemLWFObject.Looping = true;
		}

		// Load the LWF.
		string fileName = lwfAsset.GetFile("default");
		// The object stays mapped and inactive whether or not the data arrives.
		GetLWFData(fileName)
			.Then(
				(lwfData) =>
				{
					newSalemLWFObject.LoadLWF(fileName, lwfData, true, false, true);
					OnAssetLoaded(asset, lwfObject);
				})
			.Catch(e =>
			{
				Debug.LogWarningFormat("Unable to load filename: {0}", fileName);
				Debug.LogWarning(e.Message);
				OnAssetFailed(asset);
			});
	}

	#endregion
}
