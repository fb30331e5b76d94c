/*
 * Drives a chat panel. The AddMessage overloads narrow down to one that looks up a named
 * ChatStyle, and then to one that clones the chosen renderer prefab and appends it to the chat
 * list with the message. Submitted input is cleared, raised through OnChatInput, and refocused
 * where no touch keyboard exists.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ChatStyleDictionary : SerializableDictionary<string, ChatStyle> {}

public class ChatController : UIController {
    
    /// <summary>
    /// Both actions start as no-op delegates, so they can be invoked without a null check.
    /// </summary>
    public System.Action<string> OnChatInput = delegate(string arg) { return; };
    public System.Action<int, string> OnChatWhisper = delegate(int clientId, string message) { return; };

    public ChatListController chatList;
    public TMP_InputField chatInput;
    public Scrollbar chatScrollBar;
    public BasicChatListItem[] ListItemRenderers;
    public ChatStyleDictionary ChatStyles;

    void Start()
    {
        chatInput.shouldHideMobileInput = false;
        chatInput.onSubmit.AddListener(HandleOnSubmit);
    }
    
    public void Clear() { chatList.Clear(); }
    
    public void AddMessage(ChatMessage chatMessage, int itemRendererIndex = 0) {

        // An out-of-range index, or any index when the array is empty, is logged and the message
        // is dropped.
        if (ListItemRenderers.Length > 0 && itemRendererIndex >= 0 && itemRendererIndex < ListItemRenderers.Length) {
            BasicChatListItem listItem = GameObject.Instantiate(ListItemRenderers[itemRendererIndex]) as BasicChatListItem;

            // The scrollbar value is read before the add. If it sat at 0, it is set back to 0
            // afterwards, which keeps the view at that end as content grows.
            float scroll = chatScrollBar.value;
            chatList.AddListItem(listItem, chatMessage);
            if (scroll <= float.Epsilon) {
                chatScrollBar.value = 0;
            }
        }
        else {
            Debug.LogErrorFormat("Invalid itemRendererIndex ({0}). ItemRenderer count = {1}", itemRendererIndex, ListItemRenderers.Length);
        }
    }

    public void AddMessage(string user, string text, string style, int itemRendererIndex) {
        
        ChatStyle chatStyle = null;
        // An unknown style name is logged, but the message is still added with a null style, which
        // BasicChatListItem renders as plain text.
        if (ChatStyles.ContainsKey(style) == true) {
            chatStyle = ChatStyles[style];
        }
        else {
            Debug.LogErrorFormat("Invalid Style {0}", style);
        }
        
        AddMessage(new ChatMessage(user, text, chatStyle), itemRendererIndex);
    }
    
    public void AddMessage(string text, string style) {
        AddMessage(null, text, style, 0);
    }

    /// <summary>
    /// These shortcuts look up the empty-string key, so ChatStyles needs an "" entry to avoid
    /// logging an error on each call.
    /// </summary>
    public void AddMessage(string text) {
        AddMessage(null, text, string.Empty, 0);
    }

    public void AddUserMessage(string user, string text) {
        AddMessage(user, text, string.Empty, 0);
    }

    public void AddUserMessage(string user, string text, string style) {
        AddMessage(user, text, style, 0);
    }
    
    public void HandleOnSubmit(string text) {
        Debug.LogFormat("Submitting Chat Input: '{0}' vs '{1}'", text, chatInput.text );
        // Empty input is ignored: the field is not cleared and no event is raised.
        if (!string.IsNullOrEmpty(text)) {
            chatInput.text = string.Empty;
            OnChatInput(text);
            
            if (TouchScreenKeyboard.isSupported == false) {
                // Stay selected on non mobile keyboard
                chatInput.ActivateInputField();
            }
        }
    }

    /// <summary>
    /// wasCanceled filters out edits ended by cancelling, so only a normal end of editing submits.
    /// </summary>
    public void HandleOnEndEdit(string text) {
        if (chatInput.wasCanceled == false) {
            HandleOnSubmit(text);
        }
    }
    
    /// <summary>
    /// Activating first and then moving the caret to the end lets typing continue after the
    /// prefilled text.
    /// </summary>
    public void SetInput(string inputText) {
        chatInput.ActivateInputField();
        chatInput.text = inputText;
        chatInput.MoveToEndOfLine(false, false);
    }

}
