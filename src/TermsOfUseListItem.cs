using TMPro;
using UnityEngine;

/// <summary>
/// TermsOfUseListItem contains the text for an item in the Terms Of Use list.
/// </summary>
public class TermsOfUseListItem : ListItem<string>
{
    /// <summary>
    /// TermsText holds a live reference to the text element of this list item.
    /// </summary>
    public TextMeshProUGUI TermsText;

    public RectTransform Background;

    void Start()
    {

    }

    protected override void OnDataSet(string data)
    {
        TermsText.SetText(data);
        PositionBackgroundToText();
    }

    private void PositionBackgroundToText()
    {
        if(TermsText == null)
        {
            return;
        }

        Vector2 textBounds = TermsText.GetPreferredValues();
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, textBounds.y);


        RectTransform rectTransformBackground = Background.GetComponent<RectTransform>();
        rectTransformBackground.sizeDelta = new Vector2(textBounds.x + 20f, rectTransformBackground.sizeDelta.y);
    }
}
