/*
 * One row of the hypnotist choice list. It shows the choice label, plays a click sound and raises
 * item activation when its button is pressed. It also swaps its own Image sprite between selected
 * and deselected art.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HypnotistChoiceListItem : ListItem<HypnotistChoice>
{
    public Button ActivationButton;
    public Sprite DeselectdImage;
    public Sprite SelectedImage;

    public TextMeshProUGUI ChoiceDescriptionLabel;

    // Use this for initialization
    void Start()
    {
        if (ActivationButton != null)
        {
            ActivationButton.onClick.AddListener(() =>
            {
                PlaySound("Sound/Common/ClickSound");
                RaiseOnItemActivated();
            });
        }
    }

    protected override void OnDataSet(HypnotistChoice choice)
    {
        ChoiceDescriptionLabel.SetText(choice.Label);
    }

    protected override void OnSelectedStateChanged()
    {
        if (Selected)
        {
            // Requires an Image component on the same GameObject as this item.
            GetComponent<Image>().sprite = SelectedImage;
        }
        else
        {
            GetComponent<Image>().sprite = DeselectdImage;
        }
    }
}
