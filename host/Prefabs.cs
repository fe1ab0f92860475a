using System.Xml;
using UnityEngine;

/// <summary>The prefabs the game loads from Resources: "Unit/&lt;index&gt;" for every unit row of the four unit tables.</summary>
public static class Prefabs
{
	public static readonly string[] UnitTypes = { "knight", "tanker", "healer", "dealer" };

	public static void Register()
	{
		foreach (string strType in UnitTypes)
		{
			XmlDocument table = new XmlDocument();
			table.Load(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", strType + ".xml"));
			foreach (XmlElement row in table.DocumentElement.ChildNodes)
				EngineHost.RegisterPrefab("Unit/" + row.GetAttribute("index"), Unit(strType, row.GetAttribute("index")));
		}
	}

	/// <summary>One builder for every unit: Unit with its type, an animation script, MaterialSwap and a collider on the root.</summary>
	static GameObject Unit(string strType, string strIndex)
	{
		GameObject unit = EngineHost.CreatePrefab(strIndex);
		unit.AddComponent<BoxCollider>();
		unit.AddComponent<Unit>().strUnitType = strType;
		unit.AddComponent<Assault_mech_ani>();
		unit.AddComponent<MaterialSwap>();
		return unit;
	}
}
