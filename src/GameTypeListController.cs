/*
 * Specializes the generic simple list for GameType data with no added members.
 */
using BMG;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameTypeListController : SimpleListController<GameType>
{
}
