// Stand-in for NGUI's example Inventory System InvBaseItem (NGUI stand-in): an item template in a database.
[System.Serializable]
public class InvBaseItem
{
	public enum Slot
	{
		None,
		Weapon,
		Shield,
		Body,
		Head,
		Hands,
		Feet,
		Trinket,
	}

	public int id;
	public string name;
	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}
