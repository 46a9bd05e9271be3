using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Simple example script showing how to assign a random item to the inventory equipment slot.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Get the item database
		List<InvBaseItem> items = InvDatabase.list[0].items;

		// No items? Abort
		if (items.Count == 0) return;
		int qualities = 12;

		// "Randomly" pick an item
		int index = Random.Range(0, items.Count);
		InvBaseItem db = items[index];

		// Create an inventory item
		InvGameItem gi = new InvGameItem(index, db);

		// Random item rolls
		gi.quality = (InvGameItem.Quality)Random.Range(0, qualities);
		gi.itemLevel = NGUITools.RandomRange(db.minItemLevel, db.maxItemLevel);

		// Equip this piece
		equipment.Equip(gi);
	}
}
