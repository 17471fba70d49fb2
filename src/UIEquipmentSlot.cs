using UnityEngine;

/// <summary>
/// Example script showing how it's possible to implement drag & drop of items using the Inventory system.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// What to draw when the mouse hovers over the slot.
	/// </summary>

	protected override InvGameItem observedItem
	{
		get
		{
			// Shows nothing while no equipment is assigned.
			return equipment != null ? equipment.GetItem(slot) : null;
		}
	}

	/// <summary>
	/// Retrieve the item from the slot.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no equipment the offered item is handed back unchanged, so nothing is taken from
		// the drag.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
