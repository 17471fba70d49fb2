using UnityEngine;

/// <summary>
/// This script can be used as an example on how to equip an item dynamically.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		// Draws from the first database only and does nothing if it holds no items.
		var items = InvDatabase.list[0].items;
		if (items.Count == 0) return;
		var maxQ = (int)InvGameItem.Quality._LastDoNotUse;
		// The int overload excludes items.Count, so idx is always a valid index.
		var idx = Random.Range(0, items.Count);
		var item = items[idx];

		var gi = new InvGameItem(idx, item);
		gi.quality = (InvGameItem.Quality) Random.Range(0, maxQ);
		gi.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);
		equipment.Equip(gi);
	}
}
