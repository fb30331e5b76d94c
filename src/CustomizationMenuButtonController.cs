using UnityEngine;
using Customization;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using System.Collections.Generic;

public class CustomizationMenuButtonController : UIController
{
    // We use this to put the label in
    public TextMeshProUGUI label;

    // This is the object that shows when the button is expanded(the golden border)
    public GameObject goldenFrame;

    // We use the LWFContainer to show an LWF in!
    // This will work for both Character and Pet(LWF)
    [Header("LWF")]
    public RectTransform LWFContainer;
    public SalemLWF.FitBehavior LWFFitBehavior;
    // We use the ItemImage to show the Background, House, or LobbyIcons
    [Header("Image")]
    public Image ItemImage;

    // Id and type are references to type, id stored in the service
    public Customization.CustomizationType type;

    [HideInInspector]
    public int id;

    private GameObject lwf_;
    private LWFLoader loader_;

    private bool isExpanded_;

    private const float ANIM_DURATION = 0.2f;

    private const float TRANSPARENT = 0f;
    private const float OPAQUE = 1f;

    protected Button button_;

    private string fileName_ = string.Empty;

    public Button button
    {
        get
        {

            if (!button_)
            {
                button_ = GetComponent<Button>();
            }

            return button_;
        }
        set { button_ = value; }
    }


    IEnumerator Start()
    {

        yield return new WaitForServiceInitialization();

        SetLabel(type.GuiTag());
    }

    void OnEnable()
    {
        SetButton(isExpanded_);
    }

    void OnDisable()
    {
        StopAllCoroutines();

        if (lwf_ != null)
        {
            Destroy(lwf_);
        }
    }

    void Update()
    {

    }

    public void Refresh(bool isRefresh = true)
    {
        SetButton(isRefresh);
    }

    ///<summary>
    /// Takes the matching file from our CustomizationService and sets it to
    /// the matching button (with an LWF or an Image)
    ///</summary>
    private void SetButton(bool isRefresh = false)
    {
        // Set both visual assets to inactive until we know it's useful to us!
        LWFContainer.gameObject.SetActive(false);
        ItemImage.gameObject.SetActive(false);

        switch (type)
        {
            // Set an Image
            case Customization.CustomizationType.Background:
                id = GlobalServiceLocator.UserService.Selections.background;
                fileName_ = GlobalServiceLocator.CustomizationService.GetBackgroundData(id).TileFile;
                SetImage(fileName_, isRefresh);
                break;

            // Set an LWF
            case Customization.CustomizationType.Character:
                id = GlobalServiceLocator.UserService.Selections.character;
                fileName_ = GlobalServiceLocator.CustomizationService.GetCharacterData(id).TileFile;
                SetLwf(fileName_, isRefresh);
                break;

            // Set an LWF
            case Customization.CustomizationType.DeathAnimation:
                id = GlobalServiceLocator.UserService.Selections.deathAnimation;
                int character = GlobalServiceLocator.UserService.Selections.character;
                fileName_ = GlobalServiceLocator.CustomizationService.GetDeathAnimationData(id,character).TileFile;
                SetLwf(fileName_, isRefresh);
                break;

            // Set an Image
            case Customization.CustomizationType.House:
                int houseId = GlobalServiceLocator.UserService.Selections.house;
                fileName_ = GlobalServiceLocator.CustomizationService.GetHouseData(houseId).TileFile;
                SetImage(fileName_, isRefresh);
                break;

            // Set an Image
            case Customization.CustomizationType.LobbyIcon:
                id = GlobalServiceLocator.UserService.Selections.lobbyIcon;
                fileName_ = GlobalServiceLocator.CustomizationService.GetLobbyIconData(id).TileFile;
                SetImage(fileName_, isRefresh);
                break;

            // Set an LWF
            case Customization.CustomizationType.Pet:
                id = GlobalServiceLocator.UserService.Selections.pet;
                fileName_ = GlobalServiceLocator.CustomizationService.GetPetData(id).TileFile;
                SetLwf(fileName_, isRefresh);
                break;
            default:
                Debug.LogWarningFormat("Unrecognized type in CustomizationListButton.Start: {0}", type);
                break;
        }

        // Must set alpha after loading to visually compensate for the label in shrink state.
        if (isExpanded_)
        {
            label.canvasRenderer.SetAlpha(TRANSPARENT);
        }
    }

    ///<summary>
    /// Sets the label field to the corresponding gui tag
    ///</summary>
    private void SetLabel(string entry)
    {
        string tag = GlobalServiceLocator.LocalizationService.GetLocalizedString(entry);
        label.SetText(tag);
    }

    ///<summary>
    /// sets the ItemImage field to the corresponding file
    ///</summary>
    private void SetImage(string file, bool isRefresh = false)
    {
        ItemImage.gameObject.SetActive(true);
        ItemImage.type = Image.Type.Simple;
        ItemImage.preserveAspect = true;
        CreateSprite(file).Then((sprite) =>
        {
            ItemImage.sprite = sprite;
            Color spriteColor = ItemImage.color;
            if (!isRefresh)
            {
                spriteColor.a = TRANSPARENT;
            }
            else
            {
                spriteColor.a = OPAQUE;
            }
            ItemImage.color = spriteColor;

        });
    }

    ///<summary>
    /// sets the LWFcontainer to the matching file
    ///</summary>
    private void SetLwf(string file, bool isRefresh = false)
    {
        LWFContainer.gameObject.SetActive(true);

        if (lwf_ != null)
        {
            Destroy(lwf_);
        }

        lwf_ = new GameObject("LWF", typeof(RectTransform));
        lwf_.GetComponent<RectTransform>().SetParent(LWFContainer, false);
        loader_ = lwf_.AddComponent<LWFLoader>();
        loader_.Load(file, LWFObject.RendererType.RenderTexture, true, false, false);

        if (!isRefresh)
        {
            loader_.LWF.SetAlpha(TRANSPARENT);
        }
        else
        {
            loader_.LWF.SetAlpha(OPAQUE);
        }

        loader_.LWF.FitToTransformBehavior = LWFFitBehavior;
        loader_.LWF.FitToTransform = LWFContainer;

        if (!isRefresh)
        {
            loader_.LWF.Stop();
        }
        else
        {
            if (isExpanded_)
            {
                loader_.LWF.Play(0, -1, 0, true);
            }
            else
            {
                loader_.LWF.Stop();
            }
        }
    }

    public void Expand()
    {
        Animate(true);
    }

    public void Shrink()
    {
        Animate(false);
    }

    /// <summary>
    /// Basic animation to signify that something has been selected
    /// Fades the label in or out and calls the matching 
    /// LWF or Image fader, will also turn a golden border on or off
    /// </summary>
    private void Animate(bool expand)
    {
        bool isImage = IsImage();

        if (expand)
        {
            FadeOutLabel();
            if (isImage)
            {
                StartCoroutine(FadeImageTo(true, ANIM_DURATION));
            }
            else
            {
                StartCoroutine(FadeLwfTo(true, ANIM_DURATION));
            }
            goldenFrame.SetActive(true);
        }
        else
        {
            FadeInLabel();
            if (isImage)
            {
                StartCoroutine(FadeImageTo(false, ANIM_DURATION));
            }
            else
            {
                StartCoroutine(FadeLwfTo(false, ANIM_DURATION));
            }
            goldenFrame.SetActive(false);
        }
    }

    /// <summary>
    /// We couldn't animate the LWF with canvasRenderer.crossFade so instead we have this
    /// It fades the ItemImage to be visible or invisible over the animation duration given
    /// </summary>
    public IEnumerator FadeImageTo(bool toVisible, float duration)
    {
        float totalTime = duration;
        float timeRemaining = duration;
        Color fromColor = toVisible ? new Color(1f, 1f, 1f, TRANSPARENT) : new Color(1f, 1f, 1f, OPAQUE);
        Color toColor = toVisible ? new Color(1f, 1f, 1f, OPAQUE) : new Color(1f, 1f, 1f, TRANSPARENT);

        while (timeRemaining > 0f)
        {
            Color spriteColor = Color.Lerp(fromColor, toColor, 1f - (timeRemaining / totalTime));
            ItemImage.color = spriteColor;

            yield return null;
            timeRemaining -= Time.deltaTime;
        }

        ItemImage.color = toColor;
        isExpanded_ = toVisible;
    }

    /// <summary>
    /// Uses the loader_ and plays it over the animation duration given,
    /// starts and stops the LWF at the correct times
    /// starting and stopping LWFs that aren't visible can cause memory problems
    /// because they cache the texture they are using to render
    /// </summary>
    public IEnumerator FadeLwfTo(bool toVisible, float duration)
    {
        float totalTime = duration;
        float timeRemaining = duration;
        Color fromColor = toVisible ? new Color(1f, 1f, 1f, TRANSPARENT) : new Color(1f, 1f, 1f, OPAQUE);
        Color toColor = toVisible ? new Color(1f, 1f, 1f, OPAQUE) : new Color(1f, 1f, 1f, TRANSPARENT);

        loader_.LWF.SetAlpha(fromColor.a);

        while (timeRemaining > 0f)
        {
            Color lwfColor = Color.Lerp(fromColor, toColor, 1f - (timeRemaining / totalTime));
            loader_.LWF.SetAlpha(lwfColor.a);

            yield return null;
            timeRemaining -= Time.deltaTime;
        }

        loader_.LWF.SetAlpha(toVisible ? OPAQUE : TRANSPARENT);
        isExpanded_ = toVisible;

        if (isExpanded_)
        {
            loader_.LWF.Play(0, -1, 0, true);
        }
        else
        {
            loader_.LWF.Stop();
        }
    }

    ///<summary>
    /// Fades the label to not be visiable
    ///</summary>
    public void FadeOutLabel()
    {
        label.CrossFadeAlpha(0f, ANIM_DURATION, true);
    }

    ///<summary>
    /// Fades the label back in
    ///</summary>
    public void FadeInLabel()
    {
        label.CrossFadeAlpha(1f, ANIM_DURATION, true);
    }

    ///<summary>
    /// Check if this button has an image instead of an LWF
    ///</summary>
    private bool IsImage()
    {
        bool isImage = false;

        isImage = type == Customization.CustomizationType.Background || type == Customization.CustomizationType.House || type == Customization.CustomizationType.LobbyIcon;

        return isImage;
    }
}
