/// <summary>
/// Holds one chat line: an optional sender, the text and an optional ChatStyle. A null sender or a
/// null style makes BasicChatListItem render the line more plainly.
/// </summary>
public class ChatMessage {
   
    public string Sender;
    public string Text;
    public ChatStyle Style;

    public ChatMessage() {}
    
    public ChatMessage(string text, ChatStyle style) {
        Text = text;
        Style = style;
    }
    
    public ChatMessage(string sender, string text, ChatStyle style) {
        Sender = sender;
        Text = text;
        Style = style;
    }

}
