/*
 * Specializes the generic list controller for ChatMessage items, adding no members.
 */
using UnityEngine;


public class ChatListController : ListController<ChatMessage>
{

}
