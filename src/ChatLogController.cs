/*
 * Adds messages to a chat list, picking a renderer prefab by index and a style by name, and resets
 * the scrollbar after each addition. All overloads funnel into AddMessage(ChatMessage, int). Where
 * a value is not given, they fill in a null user, renderer index 0 or an empty style name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChatLogController : MonoBehaviour
{
    /**
     * The root ChatListController
     */
    public ChatListController chatList;

    /**
     * The scrollbar that controls the chat list.
     */
    public Scrollbar chatScrollBar;

    /**
     * The different types of rendering styles the chat log can use in conjuction with the ChatStyles
     */
    public BasicChatListItem[] ListItemRenderers;

    /**
     * The list of different Chat Styles and their associated colors.
     */
    public ChatStyleDictionary ChatStyles;

    public void AddMessage(ChatMessage chatMessage, int itemRendererIndex = 0)
    {
        // An index outside the renderer array, or an empty array, logs an error and drops the
        // message instead of throwing.
        if (ListItemRenderers.Length > 0 && itemRendererIndex >= 0 && itemRendererIndex < ListItemRenderers.Length)
        {
            BasicChatListItem listItem = Instantiate(ListItemRenderers[itemRendererIndex]);
            chatList.AddListItem(listItem, chatMessage);
            chatScrollBar.value = 0;
        }
        else
        {
            Debug.LogErrorFormat("Invalid itemRendererIndex ({0}). ItemRenderer count = {1}", itemRendererIndex, ListItemRenderers.Length);
        }
    }

    public void AddMessage(string user, string text, string style, int itemRendererIndex)
    {
        ChatStyle styleObj = null;

        // An unknown style only logs; the message is still added, with a null style.
        if (ChatStyles.ContainsKey(style))
        {
            styleObj = ChatStyles[style];
        }
        else
        {
            Debug.LogErrorFormat("Invalid Style {0}", style);
        }

        this.AddMessage(new ChatMessage(user, text, styleObj), itemRendererIndex);
    }

    public void AddMessage(string text, string style)
    {
        this.AddMessage(null, text, style, 0);
    }

    public void AddMessage(string text)
    {
        this.AddMessage(null, text, string.Empty, 0);
    }

    public void AddUserMessage(string user, string text)
    {
        this.AddMessage(user, text, string.Empty, 0);
    }

    public void AddUserMessage(string user, string text, string style)
    {
        this.AddMessage(user, text, style, 0);
    }
}
