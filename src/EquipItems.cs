/*
 * Starts with an InvEquipment on this object, adding one if it is missing, and equips it with
 * every listed ID that InvDatabase resolves, each with a random quality and level. It logs unknown
 * IDs and then removes itself, so it runs only once.
 */
using UnityEngine;

/// <summary>
/// Additional logic for the Inventory 2 Example scene.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();

			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			int maxQ = (int)InvGameItem.Quality._LastDoNotUse;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(id);

				if (baseItem != null)
				{
					InvGameItem item = new InvGameItem(id, baseItem);
					// Integer Random.Range excludes its maximum, so quality never becomes
					// _LastDoNotUse.
					item.quality = (InvGameItem.Quality) Random.Range(0, maxQ);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		Destroy(this);
	}
}
