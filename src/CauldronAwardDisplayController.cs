/*
 * Fills an award card from a prize record and shows its artwork. SetData must run first: it sets
 * the labels and IsLoaded. ShowPrizeGraphic then uses an LWF animation when the prize has an LWF
 * path, and otherwise a static image loaded asynchronously, hiding whichever display is unused.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CauldronAwardDisplayController : UIController
{
    public TextMeshProUGUI TitleLabel;
    public TextMeshProUGUI TypeLabel;
    public TextMeshProUGUI QuantityLabel;
    public TextMeshProUGUI AwardNameLabel;

    public LWFLoader LWFContainer;
    public Image ItemImage;

    private CauldronAward.PrizeData data_;

    private bool isLoaded_;
    public bool IsLoaded
    {
      get { return isLoaded_; }
    }

    public bool IsMovieClip
    {
        get { return !string.IsNullOrEmpty(data_.LWFPath); }
    }

    public void SetData(CauldronAward.PrizeData prizeData)
    {
      data_ = prizeData;

        TitleLabel.SetText(data_.TitleLabel);
        TypeLabel.SetText(data_.TypeLabel);
        AwardNameLabel.SetText(data_.NameLabel);
        QuantityLabel.SetText(data_.QuantityLabel);
        // The quantity label shows only for values above one; for example, 3 shows and 1 is
        // hidden.
        QuantityLabel.gameObject.SetActive(data_.QuantityNum > 1);

        isLoaded_ = true;
    }

    public void ShowPrizeGraphic()
    {
        // The LWF path wins when both it and an image are set; with neither set, nothing changes.
        if (!string.IsNullOrEmpty(data_.LWFPath))
        {
            ItemImage.gameObject.SetActive(false);
            
            LWFContainer.gameObject.SetActive(true);
            LWFContainer.Load(data_.LWFPath, LWFObject.RendererType.UIVertexRenderer, true, false, true);
            // The animation is fitted into the container's RectTransform.
            LWFContainer.LWF.FitToTransform = LWFContainer.
              GetComponent<RectTransform>();
            LWFContainer.LWF.FitToTransformBehavior =
              SalemLWF.FitBehavior.Fit;
        }
        else if (!string.IsNullOrEmpty(data_.Image))
        {
            ItemImage.type = Image.Type.Filled;
            ItemImage.preserveAspect = true;
            LWFContainer.gameObject.SetActive(false);
            ItemImage.gameObject.SetActive(true);
            // The sprite is assigned in the callback once loading completes, so until then the
            // image keeps its previous sprite.
            CreateSprite(data_.Image).Then(sprite =>
            {
                Debug.Log("Award sprite loaded");
                ItemImage.sprite = sprite;
            });
        }
    }
}
