/*
 * String keys naming the contexts that lobby chat messages are styled by: info, user, moderator,
 * error and feedback.
 */
using Client;
using TMPro;
using UnityEngine;

/**
 * Lobby chat view (LobbyChatListItem) styling by context
 */
public class LobbyChatStyle
{
    public const string Info = "info";
    public const string UserChat = "user";
    public const string ModeratorMessage = "moderator";
    public const string ErrorMessage = "error";    
    public const string FeedbackMessage = "feedback";
}
