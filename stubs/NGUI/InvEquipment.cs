// Stand-in for NGUI's example Inventory System InvEquipment (NGUI stand-in): the items worn, one per slot.
using System;
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
	[SerializeField] InvGameItem[] mItems = new InvGameItem[Enum.GetValues(typeof(InvBaseItem.Slot)).Length];

	// Wears the item in its own slot; returns what was there before.
	public InvGameItem Equip(InvGameItem item)
	{
		return Replace(item.baseItem.slot, item);
	}

	// Puts the item (or nothing) in the slot and returns the previous one. An item that does not
	// belong to the slot is handed back and nothing changes.
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None || (item != null && item.baseItem.slot != slot))
			return item;
		InvGameItem prev = mItems[(int)slot];
		mItems[(int)slot] = item;
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		return mItems[(int)slot];
	}
}
