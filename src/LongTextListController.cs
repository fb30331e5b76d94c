using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// LongTextListController is a controller for a list that shows 
/// items with a text content.
/// </summary>
/// <seealso cref="SimpleListController{T}" />
public class LongTextListController : SimpleListController<string>
{
}
