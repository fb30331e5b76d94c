/*
 * A grid cell that previews one customization item. Once services are ready, Start fills in the
 * name and localized text, picks the button sprites, shows the header and footer panels by item
 * kind, and loads either a static thumbnail or an LWF animation into the cell. The owner must
 * assign data before Start passes its first wait; with null data the cell shows only its loading
 * text. House and background items carry a second image, and the cell cross-fades between the two
 * every few seconds once both sprites have arrived, tracked by the two load flags and the shared
 * image index.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Customization;
using UnityEngine;
using UnityEngine.UI;

public class CustomizationSelectionListItem : UIController {

    /// <summary>
    /// Alpha values for the image colors, and the fade and rotation durations in seconds.
    /// </summary>
    private const float TRANSPARENT     = 0.0f;
    private const float OPAQUE          = 1.0f;
    private const float FADE_TIME       = 1.0f;
    private const float IMAGE_ROTATION_TIME = 4.0f;

    /// <summary>
    /// This order matches the indices into scrollButtonSprites and otherButtonSprites, so each
    /// array needs at least four sprites: normal, highlighted, pressed, disabled.
    /// </summary>
    private enum buttonStates { normal, highlighted, pressed, disabled }

    [Header("Text")]
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI loadingText;
    public TextMeshProUGUI ownedText;
    public TextMeshProUGUI oddsText;

    [Header("LWF")]
    public RectTransform LWFContainer;
    public SalemLWF.FitBehavior LWFFitBehavior;

    [Header("Image")]
    public Image ItemImage;
    public Image ItemImageNight;

    [Header("Other")]
    public GameObject cellHeaderPanel;
    public GameObject cellFooterPanel;
    public GameObject cellHeaderContentPanel;
    public GameObject cellFooterContentPanel;

    public Sprite[] scrollButtonSprites;
    public Sprite[] otherButtonSprites;
    public Toggle toggle;
    public Image toggleImage;

    [HideInInspector]
    public ICustomizationData data;

    private GameObject LWF;
    private LWFLoader loader;
    private string loading;
    /// <summary>
    /// Set by the sprite promise callbacks; rotation fades run only once both are true.
    /// </summary>
    private bool isDayImageLoaded = false;
    private bool isNightImageLoaded = false;
    /// <summary>
    /// Index into file_ of the image the rotation last switched to; 0 is the first (day) file.
    /// </summary>
    private int currentImageIndex_ = 0;
    private List<string> file_ = new List<string>(); // stores both the day and night images

    // Use this for initialization
    IEnumerator Start() {
        // Everything below runs only after this wait completes, so data can be assigned in the
        // meantime.
        yield return new WaitForServiceInitialization();

        loading = string.Format("{0}...", l10n("GUI_LOADING"));
        loadingText.SetText(loading);
        loadingText.gameObject.SetActive(true);

        if (data != null) {
            name = data.Name;
        }

        LWFContainer.gameObject.SetActive(false);
        ItemImage.gameObject.SetActive(false);

        if (data != null) {

            nameText.text = data.Name;
            SetBackground();
            
            if(data is CustomizationScrollData) {
                CustomizationScrollData scrollData = data as CustomizationScrollData;
                // An id of -2 marks an entry with no quantity or odds (the popup fetches the pet
                // entry with this id as noPet), so its header and footer panels show without
                // content.
                if(data.id != -2) {
                    var ownedCount = GlobalServiceLocator.UserService.Inventory.GetOwnedCountOfItem(UserItemType.Scroll, data.id);
                    // Placeholders in the localized templates are replaced literally; for example,
                    // an owned count of 3 turns %quantity% into 3.
                    ownedText.SetText(l10n("GUI_SCROLL_CELL_QUANTITY").Replace("%quantity%", ownedCount.ToString()));
                    oddsText.SetText(l10n("GUI_SCROLL_ODDS_DESCRIPTION").Replace("%odds%", scrollData.Odds.ToString()));
                    ownedText.gameObject.SetActive(true);
                    oddsText.gameObject.SetActive(true);
                    SetHeaderVisible(true, true);
                    SetFooterVisible(true, true);
                } else {
                    SetHeaderVisible(true, false);
                    SetFooterVisible(true, false);
                }
            } else {
                // Non-scroll items show the header with its content and hide the footer entirely.
                SetHeaderVisible(true, true);
                SetFooterVisible(false, false);
            }

            switch (data.previewType) {
            case PreviewType.Image:
                SetImage();
                break;
        
            case PreviewType.Lwf:
                SetLwf();
                break;

            // Any other preview type leaves the loading text visible and nothing loaded.
            default:
                Debug.LogWarningFormat("Unexpected previewType in Start: {0}", data.previewType);
                break;
            }
        }
    }

    /// <summary>
    /// Loads the thumbnail sprite, plus a second one for house and background data. Both images
    /// start fully transparent. The day image turns opaque when its sprite arrives, while the night
    /// image stays transparent until a rotation fade raises it.
    /// </summary>
    void SetImage() {

        file_.Add(data.TileFile);
        
        if(data is CustomizationHouseData) {
            file_.Add(((CustomizationHouseData)(data)).TileToggleFile);
        } else if(data is CustomizationBackgroundData) {
            file_.Add(((CustomizationBackgroundData)(data)).TileToggleFile);
        }

        ItemImage.color = new Color(1, 1, 1, TRANSPARENT);
        ItemImage.gameObject.SetActive(true);
        ItemImage.type = Image.Type.Simple;
        ItemImage.preserveAspect = true;

        // Rotation starts before either sprite has loaded; it advances the index but fades nothing
        // until both load flags are set.
        if(file_.Count > 1) {
            ItemImageNight.color = new Color(1, 1, 1, TRANSPARENT);
            ItemImageNight.gameObject.SetActive(true);
            ItemImageNight.type = Image.Type.Simple;
            ItemImageNight.preserveAspect = true;

            StartCoroutine(RotateImages());
        }

        var thumbnailPromise = CreateSprite(file_[0]);
        thumbnailPromise.Then(delegate(Sprite sprite)
        {
            ItemImage.sprite = sprite;
            ItemImage.color = Color.white;
            loadingText.gameObject.SetActive(false);
            isDayImageLoaded = true;
        });

        if(file_.Count > 1) {
            var nightThumbnailPromise = CreateSprite(file_[1]);
            nightThumbnailPromise.Then(delegate(Sprite sprite)
            {
                ItemImageNight.sprite = sprite;
                isNightImageLoaded = true;
            });
        }

    }

    /// <summary>
    /// Creates a child object under the container (keeping local layout, since worldPositionStays
    /// is false) and attaches a loader. When loading completes, it fits the animation to the
    /// container and hides the loading text.
    /// </summary>
    void SetLwf() {

        file_.Add(data.TileFile);
        LWFContainer.gameObject.SetActive(true);
        LWF = new GameObject("LWF", typeof (RectTransform));
        LWF.GetComponent<RectTransform>().SetParent(LWFContainer, false);
        loader = LWF.AddComponent<LWFLoader>();
        loader.Load(file_[0], LWFObject.RendererType.MeshWithSimpleTexture, true, false, true);
        loader.GetPromise().Then(delegate
        {
            loader.LWF.FitToTransformBehavior = LWFFitBehavior;
            loader.LWF.FitToTransform = LWFContainer;
            loadingText.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// The first flag toggles the panel and the second its inner content, so a panel can show
    /// empty; SetFooterVisible follows the same rule.
    /// </summary>
    private void SetHeaderVisible(bool headerVisible, bool headerContentVisible) {
        cellHeaderPanel.SetActive(headerVisible);
        cellHeaderContentPanel.SetActive(headerContentVisible);
    }

    private void SetFooterVisible(bool footerVisible, bool footerContentVisible) {
        cellFooterPanel.SetActive(footerVisible);
        cellFooterContentPanel.SetActive(footerContentVisible);
    }

    /// <summary>
    /// Picks the sprite set by whether the item is a scroll. The normal sprite goes on the toggle
    /// image, and the other three go into the toggle's sprite-swap state. Scroll cells are also
    /// tinted with the parsed hex color; others stay white.
    /// </summary>
    private void SetBackground() {
        SpriteState toggleState = new SpriteState();
        Sprite normalCell, highlightedCell, pressedCell, disabledCell;

        bool isScrollItem = data is CustomizationScrollData;

        if(isScrollItem) {
            normalCell = scrollButtonSprites[(int) buttonStates.normal];
            highlightedCell = scrollButtonSprites[(int) buttonStates.highlighted];
            pressedCell = scrollButtonSprites[(int) buttonStates.pressed];
            disabledCell = scrollButtonSprites[(int) buttonStates.disabled];
        } else {
            normalCell = otherButtonSprites[(int) buttonStates.normal];
            highlightedCell = otherButtonSprites[(int) buttonStates.highlighted];
            pressedCell = otherButtonSprites[(int) buttonStates.pressed];
            disabledCell = otherButtonSprites[(int) buttonStates.disabled];
        }

        toggleState.highlightedSprite = highlightedCell;
        toggleState.pressedSprite = pressedCell;
        toggleState.disabledSprite = disabledCell;

        toggle.image.sprite = normalCell; 
        toggle.image.color = isScrollItem ? "#FF8800FF".ParseColor() : Color.white;

        toggle.spriteState = toggleState;
    }

    /// <summary>
    /// Loops until the object is disabled or destroyed, advancing the index every
    /// IMAGE_ROTATION_TIME seconds and wrapping at the last file, so two files alternate 1, 0, 1.
    /// Traced from the start: at 4 s the index becomes 1 and the fades target day 1, night 0, which
    /// matches the current state; at 8 s it returns to 0, and the day image fades out while the
    /// night image fades in.
    /// </summary>
    IEnumerator RotateImages() {
        while(true) {
            yield return new WaitForSeconds(IMAGE_ROTATION_TIME);
            
            if(currentImageIndex_ == file_.Count - 1) {
                currentImageIndex_ = 0;
            } else {
                currentImageIndex_++;
            }

            if(isDayAndNightImagesLoaded()) {
                if(isDayImage()) {
                    StartCoroutine(FadeImageTo(true, 0.0f, FADE_TIME));
                    StartCoroutine(FadeImageTo(false, 1.0f, FADE_TIME));
                } else {
                    StartCoroutine(FadeImageTo(true, 1.0f, FADE_TIME));
                    StartCoroutine(FadeImageTo(false, 0.0f, FADE_TIME));
                }
            }
        }
    }

    bool isDayImage() {
        return currentImageIndex_ == 0;
    }

    bool isDayAndNightImagesLoaded() {
        return isDayImageLoaded && isNightImageLoaded;
    }

    /// <summary>
    /// Blends one image's color once per frame toward the same color with the given alpha, by the
    /// fraction of time elapsed: for a 1 s fade, 0.25 s in gives t = 0.25. The final assignment
    /// lands exactly on the target, since the loop stops before t reaches 1; a duration of 0 or
    /// less sets the target at once.
    /// </summary>
    public IEnumerator FadeImageTo(bool targetIsDay, float alpha, float duration)
    {
        float totalTime = duration;
        float timeRemaining = duration;
        Color fromColor = targetIsDay ? ItemImage.color : ItemImageNight.color;
        Color toColor = targetIsDay ? ItemImage.color : ItemImageNight.color;
        toColor.a = alpha;
        while (timeRemaining > 0.0f)
        {
            var color = Color.Lerp(fromColor, toColor, 1.0f - timeRemaining / totalTime);
            if (targetIsDay)
                ItemImage.color = color;
            else
                ItemImageNight.color = color;

            yield return null;
            timeRemaining -= Time.deltaTime;
        }

        if (targetIsDay)
            ItemImage.color = toColor;
        else
            ItemImageNight.color = toColor;
    }

    void Update()
    {}

    /// <summary>
    /// Disabling a GameObject stops its coroutines in Unity, so rotation is restarted here when
    /// both images are already loaded.
    /// </summary>
    void OnEnable() {
        if(isDayAndNightImagesLoaded()) {
            StartCoroutine(RotateImages());
        }
    }

    void OnDisable()
    {}
}
