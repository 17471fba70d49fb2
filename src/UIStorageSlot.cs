using UnityEngine;

/// <summary>
/// Example script showing how it's possible to implement drag & drop of items using the Inventory system.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot = 0;

	/// <summary>
	/// What to draw when the mouse hovers over the slot.
	/// </summary>

	protected override InvGameItem observedItem
	{
		get
		{
			// Shows nothing while no storage is assigned.
			return (storage != null) ? storage.GetItem(slot) : null;
		}
	}

	/// <summary>
	/// Retrieve the item from the slot.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without storage the offered item is returned unchanged, so nothing is swapped.
		return (storage != null) ? storage.Replace(slot, item) : item;
	}
}
