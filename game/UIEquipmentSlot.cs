using UnityEngine;

/// <summary>
/// Equipment slots are slots dedicated to equipment. This script makes use of the InvEquip class to verify what can be placed where, as well as to put the replacement item on the cursor (removing it from the worn slot in the process).
/// Other than that the slot works as normal.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	protected override InvGameItem observedItem
	{
		// With no equipment assigned, the slot shows nothing.
		get { return (equipment != null) ? equipment.GetItem(slot) : null; }
	}

	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without equipment the item is handed back unchanged, so nothing is stored.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
