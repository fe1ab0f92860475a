using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Reads the data tables. Each sheet is one XML document under Resources with one element per row
/// and one attribute per column. All sheets are loaded at once when the parser is created, and every
/// lookup returns an empty string for a missing sheet, row, key or column.
/// </summary>
public class AutoXmlParser : MonoBehaviour
{
	public static AutoXmlParser Instance;

	// The sheets the game reads; each name is also the file name under Resources.
	private static string[] strSheetNames = { "translation", "stagesetup", "knight", "tanker", "healer", "dealer",
		"skill", "gacha", "mob", "turret", "destroyedturret", "drobox", "slotpurchase" };

	private Dictionary<string, List<XmlElement>> dicSheets = new Dictionary<string, List<XmlElement>>();

	/// <summary>
	/// Adds the parser to go (the persistent GameData object) and loads every sheet before returning.
	/// </summary>
	public static void create(GameObject go)
	{
		Instance = go.AddComponent<AutoXmlParser>();
		Instance.LoadAllSheets();
	}

	private void LoadAllSheets()
	{
		for (int i = 0; i < strSheetNames.Length; i++)
		{
			TextAsset textAsset = Resources.Load(strSheetNames[i]) as TextAsset;
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(textAsset.text);

			List<XmlElement> listRows = new List<XmlElement>();
			foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
			{
				if (node is XmlElement)
					listRows.Add((XmlElement)node);
			}
			dicSheets[strSheetNames[i]] = listRows;
		}
	}

	private List<XmlElement> GetRows(string strSheet)
	{
		List<XmlElement> listRows;
		if (dicSheets.TryGetValue(strSheet, out listRows))
			return listRows;
		return new List<XmlElement>();
	}

	/// <summary>
	/// The value of strColumn in the row at 0-based position nRow (document order).
	/// </summary>
	public string getXmlAttributeIndexItem(string strSheet, int nRow, string strColumn)
	{
		List<XmlElement> listRows = GetRows(strSheet);
		if (nRow < 0 || nRow >= listRows.Count)
			return string.Empty;
		return listRows[nRow].GetAttribute(strColumn);
	}

	/// <summary>
	/// The value of strColumn in the first row whose strKeyColumn equals strKeyValue exactly.
	/// </summary>
	public string getAttributeFind(string strSheet, string strKeyColumn, string strKeyValue, string strColumn)
	{
		List<XmlElement> listRows = GetRows(strSheet);
		for (int i = 0; i < listRows.Count; i++)
		{
			if (listRows[i].GetAttribute(strKeyColumn).Equals(strKeyValue))
				return listRows[i].GetAttribute(strColumn);
		}
		return string.Empty;
	}

	/// <summary>
	/// The values of strColumn over all rows of the sheet, one per row.
	/// </summary>
	public List<string> getSheetAttributeList(string strSheet, string strColumn)
	{
		List<XmlElement> listRows = GetRows(strSheet);
		List<string> listValues = new List<string>();
		for (int i = 0; i < listRows.Count; i++)
		{
			listValues.Add(listRows[i].GetAttribute(strColumn));
		}
		return listValues;
	}
}
