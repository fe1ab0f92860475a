// Stand-in for NGUI's example Inventory System UIItemSlot (NGUI stand-in): a slot that picks up and puts down items on click.
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
	// The item picked up and not yet put down (what NGUI's cursor would show).
	public static InvGameItem heldItem;

	protected abstract InvGameItem observedItem { get; }

	protected abstract InvGameItem Replace(InvGameItem item);

	// A click swaps the held item with the slot's item; the slot hands back an item it cannot take.
	void OnClick()
	{
		heldItem = Replace(heldItem);
	}
}
