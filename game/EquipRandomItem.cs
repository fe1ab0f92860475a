using UnityEngine;

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	/// <summary>
	/// Equipment to receive the item.
	/// </summary>

	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// First we need a database of items to pick from
		InvDatabase db = InvDatabase.list[0];
		// Only the first database is used, and an empty one makes the click do nothing.
		if (db.items.Count == 0) return;

		// The int Random.Range upper bound is exclusive, so the _LastDoNotUse marker is never
		// picked.
		int q = (int)(InvGameItem.Quality._LastDoNotUse);

		// Lets pick a random item from the database
		int index = Random.Range(0, db.items.Count);
		InvBaseItem bi = db.items[index];

		// Generate a random game item based on the base item's properties
		InvGameItem item = new InvGameItem(index, bi);
		item.quality = (InvGameItem.Quality)Random.Range(0, q);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);

		// The equipment class implements the item storage functionality.
		equipment.Equip(item);
	}
}
