/*
 * What the user owns, per item type: item id -> count. Looking up a type that holds nothing yet
 * gives it an empty table.
 */
using System.Collections.Generic;

public class UserInventory
{
	private Dictionary<UserItemType, Dictionary<int, int>> items_ = new Dictionary<UserItemType, Dictionary<int, int>>();

	public Dictionary<int, int> this[UserItemType type]
	{
		get
		{
			Dictionary<int, int> items;
			// A read stores an empty table for an unseen type and returns the stored table itself,
			// so edits to it change the inventory.
			if (!items_.TryGetValue(type, out items))
			{
				items = new Dictionary<int, int>();
				items_[type] = items;
			}
			return items;
		}
		// Null is stored as an empty table, so the getter never returns null.
		set { items_[type] = value ?? new Dictionary<int, int>(); }
	}

	public Dictionary<int, int> GetItems(UserItemType type)
	{
		return this[type];
	}

	public int GetOwnedCountOfItem(UserItemType type, int itemId)
	{
		int count;
		return this[type].TryGetValue(itemId, out count) ? count : 0;
	}

	public bool OwnsItem(UserItemType type, int itemId)
	{
		return GetOwnedCountOfItem(type, itemId) > 0;
	}

	public void AddItem(UserItemType type, int itemId, int quantity)
	{
		// Adds to what is owned: owning 2 and adding 3 stores 5.
		this[type][itemId] = GetOwnedCountOfItem(type, itemId) + quantity;
	}

	public void RemoveItem(UserItemType type, int itemId, int quantity)
	{
		int count = GetOwnedCountOfItem(type, itemId) - quantity;
		// At zero or below, the entry is dropped. Owning 2 and removing 3 removes it, so OwnsItem
		// returns false.
		if (count > 0)
		{
			this[type][itemId] = count;
		}
		else
		{
			this[type].Remove(itemId);
		}
	}
}
