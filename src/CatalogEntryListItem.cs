using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using System;

public class CatalogEntryListItem : ListItem<Catalog.Entry> {

	// Category Name
	public TextMeshProUGUI categoryName;
	
	// Roles within category
	public GameObject RoleContainer;
	public RoleListItem RoleListItemPrefab;

	public Action<RoleConfig> OnRoleSelected = role => { };
	public Action<Catalog.Entry> OnEntrySelected = entry => { };
	public Button Button;

	void Start()
	{
		Button.onClick.AddListener(() => {
			PlaySound("Sound/Common/ClickSound");
			RaiseOnItemActivated();
		});
	}

	protected override void OnSelectedStateChanged()
	{
		if (Selected)
		{
			ShowChildren();
		}
		else
		{
			HideChildren();
		}
	}

	// sync the UI elements with the underlying data of Catalog.Entry
	protected override void OnDataSet(Catalog.Entry entry)
	{
		categoryName.SetText(entry.Label);
		categoryName.color = entry.Color;
	}
	
	// shows the list of children (roles) that appear under a category
	private void ShowChildren()
	{
		foreach(RoleConfig roleConfig in Data.RoleConfigs) {
			RoleConfig capturedRoleConfig = roleConfig;
			
			var roleListItem = Instantiate (RoleListItemPrefab);                
		    roleListItem.SetData(roleConfig.Role);
		    roleListItem.GetComponent<RectTransform>().SetParent(RoleContainer.transform, false);
		    roleListItem.OnItemActivated += role => OnRoleSelected.Invoke(capturedRoleConfig);
		}				
	}

	// cleans up the listitems for the roles under the category when selecting a new category.
	private void HideChildren()
	{
		foreach (RectTransform child in RoleContainer.transform)
		{
			Destroy(child.gameObject);
		}
	}
}
