/*
 * Holds a list of LobbyUser items using the generic simple list controller unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserListController : SimpleListController<LobbyUser>
{

}
