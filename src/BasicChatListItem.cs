/*
 * Fills one chat list item from a ChatMessage when its data is set. With a style, it applies the
 * style's size, font, material and bold/italic flags, wraps sender and text in rich-text color
 * tags, and tints the background. Without a style, it shows plain text, with the sender joined to
 * the text by a colon.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BasicChatListItem : ListItem<ChatMessage> {

    public Image Background;
    public TextMeshProUGUI TextField;
    
    protected override void OnDataSet(ChatMessage msg) {
        if (msg.Style != null) {

            if (msg.Style.FontSize > 0) {
                TextField.fontSize = msg.Style.FontSize;
            }

            if (msg.Style.Font != null) {
                TextField.font = msg.Style.Font;
            }
            
            if (msg.Style.Material != null) {
                TextField.fontSharedMaterial = msg.Style.Material;
            }

            // Bold and italic are OR-ed into the label's current fontStyle; this method never
            // clears them.
            if (msg.Style.Italics) {
                TextField.fontStyle |= FontStyles.Italic;
            }
            
            if (msg.Style.Bold) {
                TextField.fontStyle |=  FontStyles.Bold;
            }

            if (string.IsNullOrEmpty(msg.Sender)) {
                // ToHtmlStringRGB gives six hex digits without alpha, so the color's alpha never
                // reaches the text.
                TextField.SetText(string.Format("<color=#{0}>{1}</color>", ColorUtility.ToHtmlStringRGB(msg.Style.ForegroundColor), msg.Text));    
            }
            else {
                // Sender and separator take SenderColor and the text takes ForegroundColor; e.g.
                // sender "Ann", separator ": ", text "hi" gives <color=#FF0000>Ann:
                // </color><color=#FFFFFF>hi</color>.
                if (msg.Style.SenderColor != msg.Style.ForegroundColor) {
                    TextField.SetText(string.Format("<color=#{0}>{1}{2}</color><color=#{4}>{3}</color>", 
                        ColorUtility.ToHtmlStringRGB(msg.Style.SenderColor), 
                        msg.Sender, msg.Style.Separator, msg.Text, ColorUtility.ToHtmlStringRGB(msg.Style.ForegroundColor)));        
                }
                else {
                    // When both colors match, one tag covers the whole line.
                    TextField.SetText(string.Format("<color=#{3}>{0}{1}{2}</color>",
                        msg.Sender, msg.Style.Separator, msg.Text, ColorUtility.ToHtmlStringRGB(msg.Style.SenderColor)));
                }
            }
            
            
            // Only the styled path sets the background; an unstyled message leaves the image's
            // current color.
            Background.color = msg.Style.BackgroundColor;
        }
        else {
            if (string.IsNullOrEmpty(msg.Sender)) {
                TextField.SetText(msg.Text);    
            }
            else {
                // Unstyled messages use a fixed ": " between sender and text.
                TextField.SetText(string.Format("{0}: {1}", msg.Sender, msg.Text));
            }
        }
        
    }
    
}
