/*
 * On Start, resolves each configured ID through InvDatabase and equips a new item with random
 * quality and level on this object's InvEquipment, adding one if absent. It then removes itself,
 * so it runs once.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			// Qualities below _LastDoNotUse are the candidates; the integer Random.Range excludes
			// its upper bound, so the sentinel itself is never picked.
			int q = (int)(InvGameItem.Quality._LastDoNotUse);

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(id);

				if (baseItem != null)
				{
					InvGameItem item = new InvGameItem(id, baseItem);
					item.quality = (InvGameItem.Quality)Random.Range(0, q);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		// Runs even when itemIDs is null or empty, so the component is always removed after its
		// first Start.
		Destroy(this);
	}
}
