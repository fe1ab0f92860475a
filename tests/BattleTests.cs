using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BattleTests
{
	/// <summary>Equips the units as the lobby does (PlayerPrefs and MainScene's own pooling) and loads the stage.</summary>
	static void Enter(Play play, int nStage, params string[] units)
	{
		play.Do("wait 1");
		for (int i = 0; i < units.Length; i++)
			PlayerPrefs.SetString(GameData.SAVE_KEY_EQUIPEDUNIT + (i + 1), units[i]);
		PlayerPrefs.SetInt(GameData.SAVE_KEY_EQUIPEDUNITCOUNT, units.Length);
		PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTSTAGE, nStage);
		PlayerPrefs.SetInt(GameData.SAVE_KEY_ISPLAYERBUTTONPRESSED, 1);
		PlayerPrefs.SetInt(GameData.SAVE_KEY_UNITLEVEL_ + "Tanker_3_5", 3);
		GameObject seed = new GameObject("Seed");
		seed.AddComponent<MainScene>().InitUnitPool();
		Object.DestroyImmediate(seed);
		SceneManager.LoadScene("" + (111000 + nStage));
		play.Do("wait 0.1");
	}

	static string Eval(string s)
	{
		GameObject g = GameObject.Find(s);
		if (g == null) return "none";
		BaseUnit b = g.GetComponent<BaseUnit>();
		string r = g.name + " active " + g.activeInHierarchy + " layer " + g.layer + " pos " + g.transform.position;
		if (b != null) r += " hp " + b.HP + " tm " + b.TargetMask.value + " center " + b.CenterPoint.position;
		if (b != null)
			foreach (string f in new string[] { "targetAvailable", "target", "currentAmmo", "lastFire", "currentReload", "stunAmount", "extraTarget" })
				r += " " + f + "=" + typeof(BaseUnit).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(b);
		return r;
	}

	[Fact]
	public void Probe()
	{
		using (Play play = new Play())
		{
			Enter(play, 1, "Knight_1_5", "Tanker_3_5", "Dealer_7_5");
			System.Text.StringBuilder o = new System.Text.StringBuilder();
			foreach (string line in System.IO.File.ReadAllLines("/tmp/battle/cmds.txt"))
			{
				o.AppendLine("> " + line);
				if (line == "pos")
				{
					o.AppendLine("mode " + Global.currentMode + " ts " + Time.timeScale + " t " + Time.time);
					for (int i = 0; i < 3; i++)
					{
						Unit u = PathNavigation.instance.GetUnit(i);
						o.AppendLine(u.name + " " + u.transform.position + " hp " + u.HP + "/" + u.TotalHP + " sp " + u.SP + " slot " + u.transform.parent.name + " rend " + u.GetComponentInChildren<MeshRenderer>().enabled + " target " + PathNavigation.instance.getNavAgents(i).TargetPosition + " slotrot " + u.transform.parent.eulerAngles.y);
					}
					o.AppendLine("cam " + Camera.main.transform.position + " junction next " + PathManager.instance.StartNode.NextNode.NextNode.name);
				}
				else if (line == "roots")
				{
					foreach (GameObject g in EngineHost.RootObjects())
						if (g.activeInHierarchy) o.Append(g.name + (g.GetComponent<BaseUnit>() != null ? "(hp " + g.GetComponent<BaseUnit>().HP + ")" : "") + ", ");
					o.AppendLine();
				}
				else if (line.StartsWith("eval "))
					o.AppendLine(Eval(line.Substring(5)));
				else
					o.Append(play.Do(line));
			}
			System.IO.File.WriteAllText("/tmp/battle/probe.txt", o + "\n----\n" + play.Log);
		}
	}
}
