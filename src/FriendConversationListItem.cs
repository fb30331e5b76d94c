using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FriendConversationListItem : ListItem<FriendChatMessage>
{
    public TextMeshProUGUI Text;
    public RectTransform Background;

    //This is waaay easier with just a Fitter but this particular list does not handle them well, 
    //after testing the items did not update quick enough in either HorizontalOrVertical or Vertical
    //otherwise if we needed to support background sprites we can probably spend some time digging
    //into making something new for this. Also we can no longer have clickable links given the 
    //above issue
    protected override void OnDataSet(FriendChatMessage data)
    {
        Text.text = data.Message;

        PositionBackgroundToText();
    }

    void PositionBackgroundToText()
    {
        if (Text == null || Background == null)
        {
            return;
        }

        // set the height of the item to be the height of the text
        // this prevents clipping non whole descenders
        Vector2 values = Text.GetPreferredValues();
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, values.y);

        // set the width of the background to the width of the text plus some horizontal padding
        RectTransform backgroundTransform = Background.GetComponent<RectTransform>();
        backgroundTransform.sizeDelta = new Vector2(values.x + 20f, backgroundTransform.sizeDelta.y);
    }
}
