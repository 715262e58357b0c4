using UnityEngine;

/// <summary>
/// Example script showing how to equip a random item.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		// Only the first database is used.
		var items = InvDatabase.list[0].items;
		if (items.Count == 0) return;
		int maxQuality = 12;

		// Pick a item
		int index = Random.Range(0, items.Count);
		// Integer Random.Range excludes the upper bound, so index is always valid. It also serves
		// as the item ID.
		InvBaseItem baseItem = items[index];

		// Create an equipment item that has pretty much random stats based on the quality
		InvGameItem item = new InvGameItem(index, baseItem);
		// Quality runs from 0 to 11, since the upper bound is excluded.
		item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip it with no effects
		equipment.Equip(item);
	}
}
