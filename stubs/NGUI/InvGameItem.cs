// Stand-in for NGUI's example Inventory System InvGameItem (NGUI stand-in): an item made from a template.
[System.Serializable]
public class InvGameItem
{
	public enum Quality
	{
		Broken,
		Worn,
		Common,
		Fine,
		Superior,
		Epic,
		Legendary,
		_LastDoNotUse,
	}

	public int id;
	public InvBaseItem baseItem;
	public Quality quality = Quality.Common;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem bi)
	{
		this.id = id;
		baseItem = bi;
	}
}
