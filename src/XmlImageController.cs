/*
 * Makes an image asset of an XmlAssetLoader act as a button: the pointer swaps its sprite for
 * the over and down images, and a click raises OnActivate once for each "click" event of the
 * asset. An asset marked OneClickOnly takes one click, then shows its disabled image.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class XmlImageController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public XmlAsset.ImageAsset ImageAsset;
    public Sprite OverImage;
    public Sprite DownImage;
    public Sprite DisabledImage;

    public event Action<XmlAsset.Asset, XmlAsset.Event> OnActivate = (asset, assetEvent) => { };

    private Image image_;
    private Sprite defaultImage_;
    private bool isOver_ = false;
    private bool isDisabled_ = false;

    public void OnPointerEnter(PointerEventData eventData)
    {
        isOver_ = true;
        ShowSprite(OverImage);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isOver_ = false;
        ShowSprite(null);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        ShowSprite(DownImage);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ShowSprite(isOver_ ? OverImage : null);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Activate();
    }

    /// <summary>
    /// A click on the asset.
    /// </summary>
    public void Activate()
    {
        if (isDisabled_ || ImageAsset == null)
        {
            return;
        }

        if (ImageAsset.oneClickOnly)
        {
            isDisabled_ = true;
            ShowSprite(null);
        }

        if (ImageAsset.events != null)
        {
            foreach (XmlAsset.Event assetEvent in ImageAsset.events)
            {
                if (assetEvent.on == XmlAsset.Event.kOnClick)
                {
                    OnActivate(ImageAsset, assetEvent);
                }
            }
        }
    }

    /// <summary>
    /// Shows the sprite of a pointer state, or the default one for null or a missing sprite;
    /// a disabled button always shows its disabled sprite.
    /// </summary>
    private void ShowSprite(Sprite sprite)
    {
        if (image_ == null)
        {
            image_ = GetComponent<Image>();
            if (image_ == null)
            {
                return;
            }

            defaultImage_ = image_.sprite;
        }

        if (isDisabled_)
        {
            sprite = DisabledImage;
        }

        image_.sprite = sprite != null ? sprite : defaultImage_;
    }
}
