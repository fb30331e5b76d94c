/*
 * Turns moderator and system notifications from the chat service into lines on the ChatController
 * attached to the same object. Start waits for services, caches that controller, then subscribes
 * both handlers, and OnDestroy removes them. A moderator message is localized by its numeric id
 * and its placeholders filled from the message's fields, then added with the configured style. A
 * system message is shown under a localized system label.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(ChatController))]
public class ModeratorChatListener : UIController
{
    /// <summary>
    /// Style name passed with every moderator line to ChatController.AddMessage.
    /// </summary>
    public string ModeratorChatStyle;
    private ChatController chatController;

    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
        // Assigned before subscribing, so neither handler can run while chatController is still
        // null.
        chatController = GetComponent<ChatController>();

        GlobalServiceLocator.ChatService.OnModeratorMessageReceived += HandleOnModeratorMessage;
        GlobalServiceLocator.ChatService.OnSystemMessageReceived += HandleOnSystemMessage;
    }

    protected void HandleOnModeratorMessage (ModeratorMessageInfo modMessage)
    {
        // Localization key built from the id, e.g. id 10 gives "MOD_10".
        string messageKey = "MOD_" + modMessage.MessageId;
        string message = l10n(messageKey);

        // Ids not listed below keep the localized text unchanged, placeholders included.
        switch(modMessage.MessageId)
        {
            //Single replace {} with username
            case 6:
            case 7:
                message = message.Replace("{}", modMessage.Username);
                break;
            //Generic Moderator Message
            case 5:
            case 8:
            case 9:
            case 36:
                message = message.Replace("{}", modMessage.Message);
                break;
            //User Information
            case 10:
                message = message.Replace("{sUsername}", modMessage.Username);
                message = message.Replace("{nAccountID}", modMessage.AccountId.ToString());
                message = message.Replace("{nPaidCurrency}", modMessage.TownPoints.ToString());
                message = message.Replace("{nELO}", modMessage.ELO.ToString());
                message = message.Replace("{nSuspensions}", modMessage.Suspensions.ToString());
                message = message.Replace("{nUserLevel}", modMessage.UserLevel.ToString());
                message = message.Replace("{nSteamID}", modMessage.SteamId.ToString());
                break;
            case 13:
                bool isDevModeOnly = modMessage.IsDeveloperModeOnly;
                // A true flag inserts "Dev Only" and false inserts "Normal", neither of them
                // localized.
                message = message.Replace("{}", isDevModeOnly ? "Dev Only" : "Normal");
                break;
            case 24:
                bool matchSignedSuccesful = modMessage.IsSuccess;
                string matchSignedDescription = matchSignedSuccesful ? "Success" : "Failure";
                // Unlike case 13, the Success or Failure word is itself passed through l10n before
                // insertion.
                string valueL10N = l10n(matchSignedDescription);
                message = message.Replace("{}", valueL10N);
                break;
            case 28:
            case 29:
            case 30:
                bool isOn = modMessage.IsOn;
                // Convert.ToString(bool) yields "True" or "False", not localized.
                message = message.Replace("{}", Convert.ToString(isOn));
                break;
        }

        chatController.AddMessage (message, ModeratorChatStyle);
    }

    public void HandleOnSystemMessage(string message)
    {
        // Null or empty system messages are only logged, never shown in chat.
        if (!string.IsNullOrEmpty (message))
        {
            chatController.AddUserMessage (l10n("GUI_SYSTEM_MESSAGE"), message);
		} 
		else
		{
            Debug.LogWarning("SystemMessage received in AddMessage was null.");
        }
    }

    void OnDestroy()
    {
        // Removes both subscriptions so the service stops calling into this destroyed component.
        GlobalServiceLocator.ChatService.OnModeratorMessageReceived -= HandleOnModeratorMessage;
        GlobalServiceLocator.ChatService.OnSystemMessageReceived -= HandleOnSystemMessage;
    }
}
