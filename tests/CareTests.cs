using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static BattleTests;

public class CareTests
{
	const string Panel = "HUD/UnitSelectionR/";

	static float Field(BaseUnit unit, string name)
	{
		return (float)typeof(BaseUnit).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(unit);
	}

	[Fact]
	public void SlotPanelSwapsUpgradesForDiamondsAndSellsOnlyASellableUnit()
	{
		using (Play play = new Play())
		{
			PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, 50);
			Fight(play, 1, "Knight_1_5", "Tanker_3_5", "Dealer_7_5");
			Unit knight = Squad(0), tanker = Squad(1);
			play.Do("click HUD/Controls/UnitSelect");
			Assert.Equal(GameMode.UnitSelect, Global.currentMode);
			string screen = play.Do("screen");
			Assert.Contains(Panel + "Slot3/Unit [slot_unit]", screen);
			Assert.Contains(Panel + "Slot4/Add [slot_add]", screen);
			Assert.DoesNotContain(Panel + "Slot5", screen);
			// The empty slot opens the shop: its units with their names, prices and stats.
			play.Do("click " + Panel + "Slot4/Add");
			screen = play.Do("screen");
			Assert.Contains(Panel + "UnitOptionR/Shop/Item(Clone)/Name = \"Lancer Mk.1\"", screen);
			Assert.Contains(Panel + "UnitOptionR/Shop/Item(Clone)/Price = \"100$\"", screen);
			Assert.Contains(Panel + "UnitOptionR/Shop/Item(Clone)/HP = \"140\"", screen);
			play.Do("wait 0.3");

			// A unit's slot opens its upgrade part; with too few diamonds its Upgrade is switched off.
			play.Do("click " + Panel + "Slot1/Unit");
			Assert.Same(Shell.Find(Panel + "Slot1/Unit").transform, GameManager.instance.GetSelectedUIElement());
			screen = play.Do("screen");
			Assert.Contains(Panel + "UnitOptionR/Info/UpgradePrice = \"100$\"", screen);
			Assert.Contains(Panel + "UnitOptionR/Info/Next/Shield = \"110\"", screen);
			Assert.DoesNotContain(Panel + "UnitOptionR/Shop", screen);
			Assert.DoesNotContain("HUD/SkillPopup", screen);
			play.Do("click " + Panel + "UnitOptionR/Info/Upgrade");
			Assert.Equal(1, knight.UpgradeLevel);
			// Another unit's slot clicked next swaps the two.
			play.Do("click " + Panel + "Slot2/Unit");
			Assert.Same(tanker, Squad(0));
			Assert.Same(knight, Squad(1));
			Assert.Null(GameManager.instance.GetSelectedUIElement());
			play.Do("wait 0.3");

			// Upgrade: 100 diamonds for level 2, then 200 for level 3 refused against what is left, then bought.
			PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, 250);
			play.Do("click " + Panel + "Slot1/Unit");
			play.Do("wait 0.3");
			float hp = tanker.TotalHP;
			play.Do("click " + Panel + "UnitOptionR/Info/Upgrade");
			Assert.Equal(2, tanker.UpgradeLevel);
			Assert.Equal(hp + 20, tanker.TotalHP);
			Assert.Equal(-100, GameManager.instance.nAddedDia);
			Assert.Equal(200, tanker.GetUpgradePrice());
			play.Do("wait 0.3");
			play.Do("click " + Panel + "UnitOptionR/Info/Upgrade");
			Assert.Equal(2, tanker.UpgradeLevel);
			Assert.Contains("HUD/Dia = \"150\"", play.Do("screen"));
			PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, 450);
			play.Do("click " + Panel + "UnitOptionR/Info/Upgrade");
			// At the top level Upgrade is switched off and shows no price.
			Assert.Contains(Panel + "UnitOptionR/Info/UpgradePrice = \"-\"", play.Do("screen"));
			play.Do("click " + Panel + "UnitOptionR/Info/Upgrade");
			Assert.Equal(3, tanker.UpgradeLevel);
			Assert.Equal(-300, GameManager.instance.nAddedDia);

			// Sell: the squad's units are not for sale; a sellable one refunds its value in diamonds.
			play.Do("click " + Panel + "UnitOptionR/Info/Sell");
			Assert.Same(tanker, Squad(0));
			play.Do("click " + Panel + "Slot1/Unit");
			Assert.Null(GameManager.instance.GetSelectedUIElement());
			play.Do("wait 0.3");
			tanker.IsSellable = true;
			play.Do("click " + Panel + "Slot1/Unit");
			play.Do("wait 0.3");
			play.Do("click " + Panel + "UnitOptionR/Info/Sell");
			Assert.Same(knight, Squad(0));
			Assert.Null(Squad(2));
			Assert.Equal(2, GameManager.instance.GetTotalUnits());
			// Its value at full health is its price: the 300 paid for its upgrades.
			Assert.Equal(0, GameManager.instance.nAddedDia);
			Assert.Contains(Panel + "Slot3/Add [slot_add]", play.Do("screen"));
			play.Do("wait 0.3");
			play.Do("click HUD/Controls/UnitSelect");
			Assert.Equal(GameMode.Play, Global.currentMode);
		}
	}

	[Fact]
	public void InfoPanelRepairsADestroyedUnitForItsRepairPrice()
	{
		using (Play play = new Play())
		{
			Fight(play, 1, "Knight_1_5", "Tanker_3_5");
			Unit knight = Squad(0);
			knight.ApplyDamage(100000);
			play.Do("wait 1.2");
			PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, 100);
			play.Do("click HUD/UnitInfo/List/Tab(Clone)/Repair");
			Assert.True(knight.HP <= 0);
			PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, 300);
			play.Do("click HUD/UnitInfo/List/Tab(Clone)/Repair");
			Assert.Equal(knight.TotalHP, knight.HP);
			Assert.Equal(300 - 250, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS));
		}
	}

	[Fact]
	public void ShieldUnitCoversItsNeighboursAndFollowsSwapsAndUpgrades()
	{
		using (Play play = new Play())
		{
			Fight(play, 1, "Knight_1_5", "Tanker_3_5", "Dealer_7_5", "Healer_5_1");
			Unit knight = Squad(0), tanker = Squad(1), dealer = Squad(2), healer = Squad(3);
			Assert.True(knight.HasShield && tanker.HasShield && dealer.HasShield);
			Assert.False(healer.HasShield);
			Assert.Equal(10, knight.ExtraSP);
			float sp = dealer.TotalSP;

			PathNavigation.instance.SwapUnitT(1, 3);
			Assert.False(knight.HasShield);
			Assert.False(healer.HasShield);
			Assert.True(dealer.HasShield);
			Assert.Equal(sp, dealer.TotalSP);

			PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, 100);
			play.Do("click HUD/Controls/UnitSelect");
			play.Do("click " + Panel + "Slot4/Unit");
			play.Do("wait 0.3");
			play.Do("click " + Panel + "UnitOptionR/Info/Upgrade");
			Assert.Equal(30, dealer.ExtraSP);
			Assert.Equal(sp + 20, dealer.TotalSP);
		}
	}

	/// <summary>
	/// The squad is pooled, so Restart brings the same units back, and each battle starts as the first: the tanker at
	/// level 1 (its shield bonus on the knight beside it, no price), the Long Range skill at its table value; a STRIKE
	/// area's ticks (below the turret's defence) never heal it.
	/// </summary>
	[Fact]
	public void EachBattleStartsAsTheFirstAndAStrikeAreaNeverHeals()
	{
		using (Play play = new Play())
		{
			PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, 100);
			Fight(play, 1, "Knight_1_5", "Tanker_3_5", "Dealer_7_1");
			for (int n = 0; n < 2; n++)
			{
				Unit knight = Squad(0), tanker = Squad(1);
				Assert.Equal(1, tanker.UpgradeLevel);
				Assert.Equal(300f, tanker.TotalHP);
				Assert.Equal(0, tanker.Price);
				Assert.Equal(110f, knight.TotalSP);
				Assert.Equal(110f, knight.SP);
				Assert.Equal(1.5f, Squad(2).AbilityAttribute.AttackRangeMultiplier);
				if (n == 1)
					break;

				BaseUnit turret = Find<Tower>("Turret90000001");
				turret.HP = 50;
				play.Do("wait 1");
				play.Do("click HUD/Controls/AbilitySetR/Slot1/UnitIcon1/Skill");
				play.Do("tap Turret90000001");
				Assert.Equal(20f, Field(turret, "damageAmount"));
				for (int i = 0; i < 25; i++)
				{
					float hp = turret.HP;
					play.Do("wait 0.02");
					Assert.True(turret.HP <= hp, "healed from " + hp + " to " + turret.HP);
				}

				play.Do("click HUD/Controls/UnitSelect");
				play.Do("click " + Panel + "Slot2/Unit");
				play.Do("wait 0.3");
				play.Do("click " + Panel + "UnitOptionR/Info/Upgrade");
				Assert.Equal(2, tanker.UpgradeLevel);
				play.Do("key escape");
				play.Do("click HUD/OptionScreenR/Restart");
				play.Do("wait 0.1");
				Assert.Same(tanker, Squad(1));
				play.Do("click HUD/HelpWindow/Close");
			}
		}
	}

	/// <summary>Waits until the camera's shake plays (a bomb reached the ground); returns the time waited.</summary>
	static float Shake(Play play)
	{
		Animation shake = Camera.main.GetComponent<Animation>();
		float fTime = 0;
		while (!shake.IsPlaying("Shake"))
		{
			Assert.True(fTime < 2, "no shake");
			play.Do("wait 0.1");
			fTime += 0.1f;
		}
		return fTime;
	}

	[Fact]
	public void AreasGiveTheirModifierToTheirLayerWhileInsideAndBombsShakeTheCamera()
	{
		using (Play play = new Play())
		{
			Fight(play, 3, "Knight_1_1", "Knight_1_5", "Dealer_7_5");
			play.Do("wait 1");
			play.Do("click HUD/Controls/AbilitySetR/Slot1/UnitIcon1/Skill");
			play.Do("tap Units/Slot 1/Knight_1_1");
			play.Do("click HUD/Controls/AbilitySetR/Slot2/UnitIcon2/Skill");
			play.Do("tap Enemy]mob01");
			EnemyUnit enemy = GameObject.Find("Enemy]mob01").GetComponent<EnemyUnit>();
			Assert.Equal(1.5f, Field(Squad(0), "attackMultiplier"));
			Assert.Equal(0f, Field(Squad(0), "damageAmount"));
			Assert.Equal(20f, Field(enemy, "damageAmount"));
			Assert.Contains("Bomb(Clone)", play.Do("screen"));
			float fTime = Shake(play);

			// The lead walks out of the focus area and loses it; the last unit is still inside.
			play.Do("wait " + (3.5f - fTime));
			Assert.Equal(1f, Field(Squad(0), "attackMultiplier"));
			Assert.Equal(1.5f, Field(Squad(2), "attackMultiplier"));
			play.Do("click HUD/Controls/AbilitySetR/Slot3/UnitIcon3/Skill");
			play.Do("tap Destination");
			Assert.Equal(50f, Squad(2).TotalSP - Squad(2).SP, 0);
			fTime = Shake(play);
			play.Do("wait " + (6 - fTime));
			Assert.Equal(1f, Field(Squad(2), "attackMultiplier"));
		}
	}

	/// <summary>Focus (attack) and then smoke (defence) on the stopped lead: each keeps its own multiplier, and the one
	/// that ends first leaves the other in force.</summary>
	[Fact]
	public void AnAreaThatEndsLeavesAnotherAreasModifierInForce()
	{
		using (Play play = new Play())
		{
			Fight(play, 1, "Knight_1_1", "Tanker_3_1");
			play.Do("click HUD/Controls/Stop");
			play.Do("wait 1");
			play.Do("click HUD/Controls/AbilitySetR/Slot1/UnitIcon1/Skill");
			play.Do("tap Units/Slot 1/Knight_1_1");
			play.Do("wait 2");
			play.Do("click HUD/Controls/AbilitySetR/Slot2/UnitIcon2/Skill");
			play.Do("tap Units/Slot 1/Knight_1_1");
			Assert.Equal(1.5f, Field(Squad(0), "attackMultiplier"));
			Assert.Equal(1.5f, Field(Squad(0), "defenceMultiplier"));
			play.Do("wait 7");
			Assert.Equal(1f, Field(Squad(0), "attackMultiplier"));
			Assert.Equal(1.5f, Field(Squad(0), "defenceMultiplier"));
			play.Do("wait 2");
			Assert.Equal(1f, Field(Squad(0), "defenceMultiplier"));
		}
	}

	/// <summary>The shown indicators standing on the target.</summary>
	static List<GameObject> Indicators(Transform target)
	{
		List<GameObject> marks = new List<GameObject>();
		foreach (Transform child in GameObject.Find("HUD").transform)
		{
			if (child.name == "Indicator(Clone)" && child.gameObject.activeSelf && Vector3.Distance(child.position, target.position) < 0.1f)
				marks.Add(child.gameObject);
		}
		return marks;
	}

	[Fact]
	public void StatBarsFollowTheirUnitsAndIndicatorsShowInTacticView()
	{
		using (Play play = new Play())
		{
			Fight(play, 1, "Knight_1_5", "Tanker_3_5");
			play.Do("wait 3");
			Transform bar = StatBar(Squad(0)).transform;
			Assert.True(Vector3.Distance(Squad(0).transform.position + new Vector3(0, 2, 1.5f), bar.position) < 0.5f);
			Transform enemy = GameObject.Find("Enemy]mob01").transform;
			Assert.Empty(Indicators(enemy));
			play.Do("click HUD/Controls/TacticR");
			GameObject mark = Assert.Single(Indicators(enemy));
			Assert.Equal(Color.red, mark.GetComponent<StandardUI>().PrimaryImage.color);
			play.Do("click HUD/Controls/TacticR");
			Assert.Empty(Indicators(enemy));

			// An indicator leaves with its target.
			play.Do("click HUD/Controls/TacticR");
			Object.Destroy(enemy.gameObject);
			play.Do("wait 0.1");
			Assert.True(mark == null);
		}
	}
}
