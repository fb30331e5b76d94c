using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TextMeshProUGUI))]
public class HotLink : UIController, IPointerClickHandler
{
    [Header("ToolTip")]
    public ToolTipController ToolTipPrefab;
    public RectTransform ToolTipParent;

    private TextMeshProUGUI textObject_;

    private ToolTipController activeTooltip_;

    void Awake()
    {
        textObject_ = GetComponent<TextMeshProUGUI>();
    }

    #region IPointerClickHandler implementation
    public void OnPointerClick(PointerEventData pointerEventData)
    {
        // convert pointer event data to text info index
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(textObject_, pointerEventData.position, pointerEventData.pressEventCamera);

        // make sure we hit something valid
        if (linkIndex != -1)
        {
            TMP_LinkInfo linkInfo = textObject_.textInfo.linkInfo[linkIndex];

            // all the links in Comic Fury use \: delimiters
            string[] strArray = linkInfo.GetLinkID().Split(':');
            string linkType = strArray[0];
            string rawText = strArray[1];

            switch (linkType)
            {
                case "tooltip":
                    ShowTooltip(l10n(rawText));
                    break;

                default:
                    break;
            }
        }
    }
    #endregion

    void ShowTooltip(string tipText)
    {
        if(activeTooltip_ != null)
        {
            Destroy(activeTooltip_.gameObject);
        }

        // destroy any existing children because we don't need even the closed versions of existing tooltips
        foreach (RectTransform child in ToolTipParent.transform)
        {
            Destroy(child.gameObject);
        }

        // spawn the prefab in our parent
        activeTooltip_ = Instantiate(ToolTipPrefab) as ToolTipController;
        activeTooltip_.SetText(tipText.Trim());
        activeTooltip_.GetComponent<RectTransform>().SetParent(ToolTipParent, false);
        activeTooltip_.Show();
    }
}
