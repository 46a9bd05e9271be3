// Stand-in for NGUI's example inventory (Tasharen Entertainment's UI package, Examples): item
// databases, base items, rolled game items and the equipment that holds one item per slot.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket }

	public int id16;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem item)
	{
		baseItemID = id;
		baseItem = item;
	}

	public int baseItemID { get; private set; }
	public InvBaseItem baseItem { get; private set; }
}

public class InvDatabase : MonoBehaviour
{
	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	// The databases in the scene.
	public static InvDatabase[] list
	{
		get { return (InvDatabase[])FindObjectsOfType(typeof(InvDatabase)); }
	}

	// id32 = databaseID << 16 | item id16.
	public static InvBaseItem FindByID(int id32)
	{
		int db = id32 >> 16, id = id32 & 0xFFFF;
		foreach (InvDatabase database in list)
			if (database.databaseID == db)
				foreach (InvBaseItem item in database.items)
					if (item.id16 == id) return item;
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	readonly Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	// Puts the item into the slot of its base item; returns the item that was there (or the item
	// itself when it fits no slot).
	public InvGameItem Equip(InvGameItem item)
	{
		InvBaseItem.Slot slot = item.baseItem.slot;
		if (slot == InvBaseItem.Slot.None) return item;
		InvGameItem previous = GetItem(slot);
		mItems[slot] = item;
		return previous;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		InvGameItem item;
		return mItems.TryGetValue(slot, out item) ? item : null;
	}
}
