using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static BattleTests;

public class CombatTests
{
	/// <summary>Active pooled objects of that name within 4 of a point.</summary>
	static int Near(string name, Vector3 at)
	{
		int n = 0;
		foreach (GameObject root in EngineHost.RootObjects())
			if (root.name == name && root.activeSelf && Vector3.Distance(root.transform.position, at) < 4)
				n++;
		return n;
	}

	/// <summary>A bare target on the squad's layer that only takes hits (no shield to regenerate).</summary>
	static BaseUnit Dummy(Vector3 at)
	{
		GameObject dummy = new GameObject("Dummy");
		dummy.layer = LayerMask.NameToLayer("Unit");
		dummy.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		dummy.transform.position = at;
		BaseUnit unit = dummy.AddComponent<BaseUnit>();
		unit.TotalSP = 0;
		unit.TotalHP = 1000;
		unit.HP = 1000;
		return unit;
	}

	/// <summary>The times (after the first, the gap since the one before, to a quarter second) at which two targets lost HP over that many seconds.</summary>
	static List<float> Hits(Play play, BaseUnit target, float seconds, BaseUnit other, out List<float> otherTimes)
	{
		List<float> times = new List<float>();
		otherTimes = new List<float>();
		float hp = target.HP, otherHP = other.HP;
		for (float t = 0; t < seconds; t += 0.02f)
		{
			play.Do("wait 0.02");
			if (target.HP < hp)
				times.Add(Time.time);
			if (other.HP < otherHP)
				otherTimes.Add(Time.time);
			hp = target.HP;
			otherHP = other.HP;
		}
		foreach (List<float> list in new List<float>[] { times, otherTimes })
			for (int i = list.Count - 1; i > 0; i--)
				list[i] = Mathf.Round((list[i] - list[i - 1]) * 4) / 4;
		times[0] = otherTimes[0] = 0;
		return times;
	}

	/// <summary>Each kind launched at the patrolling enemy as BaseUnit.Shoot launches it (11 damage, defence 1): bullets,
	/// lightning, laser and tesla hit at launch, the missile homes in, the bomb falls on it and splashes; each hits once,
	/// though the enemy has two colliders.</summary>
	[Fact]
	public void EachShotKindReachesItsTargetAndLeavesWithItsImpact()
	{
		using (Play play = new Play())
		{
			Fight(play, 3, "Knight_1_5");
			play.Do("click HUD/Controls/Stop");
			EnemyUnit enemy = Find<EnemyUnit>("Enemy]mob01");
			// A second collider on the enemy: a shot still hits it once.
			enemy.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
			List<Transform> prefabs = new List<Transform>(Prefabs.Shots);
			prefabs.Add(Prefabs.Bomb);
			foreach (Transform prefab in prefabs)
			{
				Vector3 at = enemy.CenterPoint.position;
				ProjecileType type = prefab.GetComponent<Projectile>().type;
				Vector3 from = type == ProjecileType.Bomb ? at + Vector3.up * 3 : at + new Vector3(0, 0, -8);
				Transform shot = PoolManager.instance.Spawn(prefab, from, Quaternion.LookRotation(at - from), null);
				float hp = enemy.HP;
				shot.GetComponent<Projectile>().Launch(shot, 11, enemy, at, LayerMask.GetMask("Enemy"));
				play.Do("wait 0.1");
				// The tesla's bolt strikes (a spark each) 20 times a second, not once a frame.
				Assert.True(Near("Spark(Clone)", at) <= 2);
				play.Do("wait 0.5");
				Assert.Equal(type == ProjecileType.Bomb ? 3.34f : 11 - 1, hp - enemy.HP, 2);
				Assert.Equal(1, Near("Impact(Clone)", at));
				play.Do("wait 4.5");
				Assert.False(shot.gameObject.activeSelf, type + " left");
				Assert.Equal(0, Near("Impact(Clone)", at));
				enemy.HP = enemy.TotalHP;
			}
			// The tesla's sparks (EmitterDel) are gone once their particles are.
			Assert.Null(GameObject.Find("Spark(Clone)"));
		}
	}

	/// <summary>Mob01 holds 5 rounds at 1.5 s and reloads for 2 s; turret 90000001 holds 5 at 2 s and reloads for 3 s.</summary>
	[Fact]
	public void EnemiesAndTowersFireTheirRoundsThenReload()
	{
		using (Play play = new Play())
		{
			Fight(play, 3, "Knight_1_5");
			play.Do("click HUD/Controls/Stop");
			EnemyUnit enemy = Find<EnemyUnit>("Enemy]mob01");
			BaseUnit forEnemy = Dummy(enemy.transform.position + new Vector3(0, 0, -6));
			BaseUnit forTurret = Dummy(new Vector3(10, 0, 27));
			List<float> enemyHits = null;
			List<float> turretHits = Hits(play, forTurret, 14, forEnemy, out enemyHits);
			Assert.Equal("0 1.5 1.5 1.5 1.5 2 1.5 1.5 1.5", string.Join(" ", enemyHits));
			Assert.Equal("0 2 2 2 2 3", string.Join(" ", turretHits));
			Assert.Equal(1000 - 6 * (8 - 1), forTurret.HP);
		}
	}

	/// <summary>The dealer (range 16) shoots first; the enemy (range 10, 5 damage against defence 2) stops to answer.</summary>
	[Fact]
	public void AnEnemyPatrolsUntilAUnitComesInRangeThenShootsItDead()
	{
		using (Play play = new Play())
		{
			Fight(play, 3, "Dealer_7_1");
			EnemyUnit enemy = Find<EnemyUnit>("Enemy]mob01");
			float xMin = 99, xMax = 0;
			for (int i = 0; i < 40; i++)
			{
				play.Do("wait 0.1");
				xMin = Mathf.Min(xMin, enemy.transform.position.x);
				xMax = Mathf.Max(xMax, enemy.transform.position.x);
			}
			Assert.InRange(xMin, 22f, 23f);
			Assert.InRange(xMax, 29f, 30f);
			Assert.Null(enemy.targetObj);

			enemy.TotalHP = 1000;
			enemy.HP = 1000;
			Object.Destroy(GameObject.Find("Turret90000001"));
			Unit dealer = PathNavigation.instance.GetUnit(0);
			dealer.HP = 10;
			for (int i = 0; i < 200 && enemy.targetObj == null; i++)
				play.Do("wait 0.1");
			Assert.Same(dealer.gameObject, enemy.targetObj);
			Assert.True(enemy.HP < 1000);
			play.Do("click HUD/Controls/Stop");
			Vector3 stand = enemy.transform.position;
			play.Do("wait 6");
			Assert.Equal(stand, enemy.transform.position);
			Assert.Equal(0, dealer.HP);
			Assert.Equal(GameMode.Lose, Global.currentMode);
			Assert.Contains("HUD/ResultScreenR/Title = \"Level Failed\"", play.Do("screen"));
		}
	}

	/// <summary>Turret 90000001 pays 50 gold and wreck 80000001 pays 30 by their rows; their pickups follow dropProb.</summary>
	[Fact]
	public void TowersOfBothKindsPayTheirRowAndDropByTheirOddsThenTheirBlastLeaves()
	{
		using (Play play = new Play())
		{
			Fight(play, 3, "Knight_1_5");
			play.Do("click HUD/Controls/Stop");
			Tower turret = Find<Tower>("Turret90000001");
			Tower wreck = Find<Tower>("Wreck80000001");
			turret.dropProb = 0;
			wreck.dropProb = 1;
			turret.ApplyDamage(1000);
			wreck.ApplyDamage(1000);
			play.Do("wait 0.1");
			Vector3 at = new Vector3(10, 0, 33);
			Assert.Equal(0, Near("Diamond(Clone)", at));
			Assert.Equal(1, Near("Diamond(Clone)", new Vector3(24, 0, 12)));
			Assert.Equal(1, Near("Explosion(Clone)", at));
			Assert.Contains("HUD/Gold = \"2,080\"", play.Do("screen"));
			play.Do("wait 5");
			Assert.Equal(0, Near("Explosion(Clone)", at));
		}
	}
}
