/*
 * Echoes each chat submission back as a message from "Me". Start seeds two lines with the
 * empty-key style, the first through renderer index 1, so ChatStyles needs an "" entry.
 */
using UnityEngine;

public class TestChat : MonoBehaviour {
    
    public ChatController chat;

    private ChatStyle ChatStyleHeader;
    private ChatStyle ChatStyle2;
    private ChatStyle ChatStyleNormal;
    private ChatStyle ChatStyleRed;

    void Start()
    {
        chat.OnChatInput += HandleChatInput;
        
        chat.AddMessage(new ChatMessage("First", chat.ChatStyles[string.Empty]), 1);
        chat.AddMessage(new ChatMessage("Sam Rivers", "Second", chat.ChatStyles[string.Empty]), 0);
    }

    private void HandleChatInput(string text) {
        
        chat.AddMessage(new ChatMessage("Me", text, chat.ChatStyles[string.Empty]), 0);
    }
}
