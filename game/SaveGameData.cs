using System;

/// <summary>
/// The progress sent to and read back from the cloud snapshot (JsonUtility JSON). SavedGames fills
/// it from PlayerPrefs before a save and writes it back to PlayerPrefs after a load.
/// </summary>
[Serializable]
public class SaveGameData
{
	public int save_key_haveunitcount;
	public string[] save_key_haveunits;
	public int[] save_key_unitlevels;
	public int save_key_golds;
	public int save_key_score;
	public int save_key_diamonds;
	public int save_key_fuel;
	public int save_key_equipedunitcount;
	public string[] save_key_equipedunits;
	public int[] save_key_isin_characters;
	public int[] save_key_isin_slots;
	public int save_key_lastclearstage;
	public int save_key_lastclearmap;
}
