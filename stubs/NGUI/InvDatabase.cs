// Stand-in for NGUI's example Inventory System InvDatabase (NGUI stand-in): the item templates of a scene.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
	static List<InvDatabase> mList = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	// The enabled databases, in the order they were enabled.
	public static InvDatabase[] list
	{
		get { return mList.ToArray(); }
	}

	void OnEnable()
	{
		mList.Add(this);
	}

	void OnDisable()
	{
		mList.Remove(this);
	}

	public static InvBaseItem FindByID(int id32)
	{
		foreach (InvDatabase db in mList)
			foreach (InvBaseItem item in db.items)
				if (item.id == id32)
					return item;
		return null;
	}
}
