// Stand-in for the widget library's inventory classes, written from the callers in src/.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Boots }

	public int id;
	public string name;
	public Slot slot;
	public int minItemLevel = 1, maxItemLevel = 50;
	public GameObject attachment;
}

public class InvGameItem
{
	public enum Quality { Broken, Common, Fine, Epic, _LastDoNotUse }

	public Quality quality = Quality.Common;
	public int itemLevel = 1;
	readonly int mBaseItemID;
	readonly InvBaseItem mBaseItem;

	public InvGameItem(int id, InvBaseItem bi)
	{
		mBaseItemID = id;
		mBaseItem = bi;
	}

	/// <summary>
	/// This stub returns only the base item given to the constructor, while NGUI's getter falls
	/// back to InvDatabase.FindByID with the stored ID when that is null.
	/// </summary>
	public InvBaseItem baseItem { get { return mBaseItem; } }
	public string name { get { return mBaseItem == null ? null : quality + " " + mBaseItem.name; } }
}

// Every enabled database is listed
public class InvDatabase : MonoBehaviour
{
	public static List<InvDatabase> list = new List<InvDatabase>();
	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in list)
		{
			InvBaseItem item = db.items.Find(i => i.id == id);
			if (item != null) return item;
		}
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	readonly InvGameItem[] mItems = new InvGameItem[Enum.GetValues(typeof(InvBaseItem.Slot)).Length];

	public InvGameItem Equip(InvGameItem item)
	{
		return item == null || item.baseItem == null ? item : Replace(item.baseItem.slot, item);
	}

	// An item of another slot is handed back; else it takes the slot, its model goes to the slot's attachment points below, and the old item is returned
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		// Slot None is stored here like any other slot, whereas NGUI's Replace leaves its items
		// unchanged for None and hands the item back.
		if (item != null && item.baseItem.slot != slot) return item;
		InvGameItem previous = mItems[(int)slot];
		mItems[(int)slot] = item;
		Attach(transform, slot, item == null ? null : item.baseItem.attachment);
		return previous;
	}

	static void Attach(Transform t, InvBaseItem.Slot slot, GameObject prefab)
	{
		InvAttachmentPoint ip = t.GetComponent<InvAttachmentPoint>();
		if (ip != null && ip.slot == slot) ip.Attach(prefab);
		for (int i = 0; i < t.childCount; i++) Attach(t.GetChild(i), slot, prefab);
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot) { return mItems[(int)slot]; }
}

public class UIItemStorage : MonoBehaviour
{
	readonly List<InvGameItem> mItems = new List<InvGameItem>();

	public InvGameItem GetItem(int slot) { return slot < mItems.Count ? mItems[slot] : null; }

	public InvGameItem Replace(int slot, InvGameItem item)
	{
		while (mItems.Count <= slot) mItems.Add(null);
		InvGameItem previous = mItems[slot];
		mItems[slot] = item;
		return previous;
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	// The item held by the pointer
	static InvGameItem mDraggedItem;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	// Swaps the held item with the slot's
	void OnClick() { mDraggedItem = Replace(mDraggedItem); }

	void OnHover(bool isOver)
	{
		InvGameItem item = observedItem;
		UITooltip.ShowText(isOver && item != null ? item.name : null);
	}
}
