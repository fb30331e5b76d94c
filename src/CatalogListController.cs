/*
 * A SimpleListController over Catalog.Entry items that adds nothing of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CatalogListController : SimpleListController<Catalog.Entry>
{
	
}
