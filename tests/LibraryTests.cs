/*
 * Exercises the utility library in two ways: through its public calls, and as scene components on
 * objects built in code. LibraryCallTests covers plain helpers: JSON writing and reading, a
 * multi-value sorted dictionary, screen-anchor placement and double-click timing.
 * LibraryComponentTests builds objects with Add and Off, where Off keeps an object inactive so its
 * fields can be set before its components wake. It then runs frames with "wait" and checks the
 * tactical-view material swaps, mesh combining, screen fitting, per-object textures, idle motion,
 * equipment scripts and the cloud-save wait label. Most tests open Play without booting, so the
 * scene holds only what the test creates.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The helpers offered to callers, each through its public call.</summary>
public class LibraryCallTests
{
	[Fact]
	public void JsonParserWritesAndReadsDictionariesAndArrays()
	{
		using (Play play = new Play(false))
		{
			// The writer keeps the dictionary's insertion order and writes each value by its type:
			// the string quoted, the int bare and the string array as a JSON array.
			string strJson = JsonParser.jsonWriter(new Dictionary<string, object> { { "name", "knight" }, { "level", 3 }, { "tags", new[] { "a" } } });
			Assert.Equal("{\"name\":\"knight\",\"level\":3,\"tags\":[\"a\"]}", strJson);
			Dictionary<string, object> dic = JsonParser.jsonReader(strJson);
			// Reading back gives an int for 3 and an object array for the tags, not the string[]
			// that was written.
			Assert.Equal(3, dic["level"]);
			Assert.Equal(new object[] { "a" }, dic["tags"]);
			Assert.Equal("1", JsonParser.jsonStringReader("{\"id\":\"1\"}")["id"]);
			// Each array element comes back as a dictionary, a nested object as Dictionary<string,
			// object> and JSON true as a bool.
			Assert.Equal(true, ((Dictionary<string, object>)JsonParser.jsonArrayReader("[{},{\"sub\":{\"ok\":true}}]")[1]["sub"])["ok"]);
			Assert.Equal("b", JsonParser.jsonArrayStringReader("[{\"k\":\"a\"},{\"k\":\"b\"}]")[1]["k"]);
			// dickeyLogView logs each key on its own line, in insertion order. Carriage returns
			// are stripped so the check holds with either line ending.
			JsonParser.dickeyLogView(dic);
			Assert.EndsWith("name\nlevel\ntags\n", play.Log.ToString().Replace("\r", ""));
		}
	}

	[Fact]
	public void MultiSortedDictionaryKeepsEqualKeysInOneListAndKeysSorted()
	{
		MultiSortedDictionary<int, string> dic = new MultiSortedDictionary<int, string>();
		dic.Add(3, "c1");
		dic.Add(1, "a");
		dic.Add(3, "c2");
		// Values added under an equal key collect in one list, in the order they were added.
		Assert.Equal(new[] { "c1", "c2" }, dic[3]);
		Assert.False(dic.ContainsKey(2));
		// Reading a missing key returns an empty list, and the keys check after it shows that key
		// 2 then stays in the dictionary. ContainsKey was false only because it ran before the
		// read.
		Assert.Empty(dic[2]);
		Assert.Equal(new[] { 1, 2, 3 }, dic.keys);
	}

	[Fact]
	public void ScreenPlacementPutsAnObjectOnEachAnchorAtItsDepth()
	{
		using (Play play = new Play(false))
		{
			Camera cam = LibraryComponentTests.MainCamera();
			GameObject target = new GameObject("Target");
			// Expected screen points of the nine anchors: i % 3 picks the column x and i / 3 the
			// row y, so anchor 0 is at (20, 690) and anchor 8 at (1260, 30). These numbers fit a
			// 1280 by 720 screen with the (20, 30) offset applied, and the middle anchor lands at
			// 640 + 20 and 360 - 30.
			float[] fX = { 20, 660, 1260 }, fY = { 690, 330, 30 };
			for (int i = 0; i < 9; i++)
			{
				// The position is reset on each pass, so every anchor starts from depth 5 and not
				// from the last placement. The expected screen z of 15 is that depth minus the
				// camera's -10.
				target.transform.position = new Vector3(0, 0, 5);
				target.ScreenPlacement((ScreenPosition)i, new Vector2(20, 30));
				Assert.True(Vector3.Distance(new Vector3(fX[i % 3], fY[i / 3], 15), cam.WorldToScreenPoint(target.transform.position)) < 0.01f);
			}
		}
	}

	[Fact]
	public void ClickEventTellsADoubleClickFromSlowOrTooFastClicks()
	{
		ClickEvent click = new ClickEvent();
		// The first click only arms the event; a second click 150 ms later counts as a double
		// click.
		Assert.False(click.DoubleClick());
		Thread.Sleep(150);
		Assert.True(click.DoubleClick());
		// Clicks right after a double click do not count. A click 600 ms later is too slow and
		// leaves _clickOnce cleared.
		Assert.False(click.DoubleClick());
		Assert.False(click.DoubleClick());
		Thread.Sleep(600);
		Assert.False(click.DoubleClick());
		Assert.False(click._clickOnce);
	}
}

/// <summary>Scene components on created objects running frames.</summary>
public class LibraryComponentTests
{
	/// <summary>
	/// Creates the object with worldPositionStays false, so it takes the parent's frame, or sits at
	/// the root when parent is null. It returns the added component.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	// Inactive until the test has set the fields a scene holds before Awake.
	static T Off<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static Material Mat(string name)
	{
		// A material with no shader; these are only compared by identity or by name.
		return new Material((Shader)null) { name = name };
	}

	/// <summary>
	/// Tagged MainCamera so that main-camera lookups find it. It is placed 10 units back on z from
	/// the origin.
	/// </summary>
	public static Camera MainCamera()
	{
		Camera cam = Add<Camera>("Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		return cam;
	}

	[Fact]
	public void TacticViewSwapsUnitMaterialsAndBack()
	{
		using (Play play = new Play(false))
		{
			GameManager gm = Add<GameManager>("GameManager");
			Material metal = Mat("Metal"), glass = Mat("Glass"), tactic = Mat("Tactic");
			GameObject unit = new GameObject("Unit");
			MeshRenderer body = Add<MeshRenderer>("Body", unit.transform), shadow = Add<MeshRenderer>("Shadow", unit.transform);
			body.sharedMaterial = metal;
			// The shadow sits on the UnitShadow layer, and the checks below show that MaterialSwap
			// leaves its material as it is.
			shadow.gameObject.layer = LayerMask.NameToLayer("UnitShadow");
			shadow.sharedMaterial = glass;
			unit.AddComponent<MaterialSwap>().tacticalMaterial = tactic;
			MeshRenderer tower = Add<MeshRenderer>("Tower");
			tower.materials = new[] { metal, glass };
			tower.gameObject.AddComponent<MultiMaterialSwap>().tacticalMaterial = tactic;
			// One frame lets the components start before the first mode change.
			play.Do("wait 0.1");
			// onTactical reads the static Global.currentMode, so the mode is set before each call.
			Global.currentMode = GameMode.Tactic;
			gm.onTactical();
			Assert.Same(tactic, body.sharedMaterial);
			Assert.Same(glass, shadow.sharedMaterial);
			// MultiMaterialSwap replaces every material slot on the renderer, here both of them.
			Assert.Equal(new[] { tactic, tactic }, tower.materials);
			Global.currentMode = GameMode.Play;
			gm.onTactical();
			Assert.Same(metal, body.sharedMaterial);
			// The tower is checked by name because Renderer.materials hands back instances and not
			// the shared materials.
			Assert.Equal("Glass", tower.materials[1].name);
			Global.currentMode = GameMode.Tactic;
			gm.onTactical();
			// Once made inactive, the unit shows its original metal again, even though the mode is
			// still Tactic.
			unit.SetActive(false);
			gm.onTactical();
			Assert.Same(metal, body.sharedMaterial);
			// Enabled again (as a pooled unit or tower is), each swaps with the next mode change.
			unit.SetActive(true);
			tower.gameObject.SetActive(false);
			tower.gameObject.SetActive(true);
			gm.onTactical();
			Assert.Same(tactic, body.sharedMaterial);
			Assert.Equal(new[] { tactic, tactic }, tower.materials);
			// Restores Play mode, since the static mode would otherwise carry into later tests.
			Global.currentMode = GameMode.Play;
		}
	}

	[Fact]
	public void MeshesCombineTexturesStayOwnAndObjectsFitTheScreen()
	{
		using (Play play = new Play(false))
		{
			MeshCombine hull = Add<MeshCombine>("Hull");
			for (int i = 0; i < 2; i++)
			{
				MeshFilter part = Add<MeshFilter>("Part" + i, hull.transform);
				part.transform.localPosition = new Vector3(i * 4, 0, 0);
				// Two one-triangle meshes, 4 units apart; together they span x from 0 to 5.
				part.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, triangles = new[] { 0, 1, 2 } };
				part.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Mat("Metal");
			}
			MainCamera();
			Transform[] items = new Transform[2];
			for (int i = 0; i < 2; i++)
			{
				// Item0 is 4 wide and Item1 is 1 wide. Each gets its XScaleModifayer while
				// inactive, so scaleDownOnly is already set when it wakes.
				MeshRenderer item = Off<MeshRenderer>("Item" + i);
				item.localBounds = new Bounds(Vector3.zero, new Vector3(4 - 3 * i, 1, 0));
				item.gameObject.AddComponent<XScaleModifayer>().scaleDownOnly = true;
				item.gameObject.SetActive(true);
				items[i] = item.transform;
			}
			play.Do("wait 0.1");
			Mesh mesh = hull.GetComponent<MeshFilter>().mesh;
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
			Assert.Equal(new Vector3(5, 1, 0), mesh.bounds.max);
			Assert.Equal("Metal", hull.GetComponent<MeshRenderer>().sharedMaterial.name);
			// The parts are merged into the hull's own mesh with the parts' material, and the
			// child objects are removed.
			Assert.Equal(0, hull.transform.childCount);
			// The 4-wide item is scaled until its screen bounds are 128 pixels wide. The 1-wide
			// item keeps scale one with scaleDownOnly set.
			Assert.Equal(128, PreviewScreenUtil.getObjectBounds(items[0].gameObject).width, 1);
			Assert.Equal(Vector3.one, items[1].localScale);
			Material paint = Mat("Paint");
			MeshRenderer sign = Off<MeshRenderer>("Sign");
			sign.sharedMaterial = paint;
			SA_Texture skin = sign.gameObject.AddComponent<SA_Texture>();
			sign.gameObject.SetActive(true);
			// A texture set after activation reaches the renderer's material while the shared
			// Paint keeps none, so the renderer has been given a material of its own.
			skin.texture = new Texture2D(8, 8, TextureFormat.ARGB32, false);
			Assert.Equal(8, sign.sharedMaterial.mainTexture.width);
			Assert.Null(paint.mainTexture);
		}
	}

	[Fact]
	public void IdleUnitsLookAroundAndTheHangarSlotSpins()
	{
		using (Play play = new Play())
		{
			// From the world map, Back leads to the hangar. The gold box is then opened, and 12 s
			// pass before the hangar slot's angle is read.
			play.Do("wait 1");
			play.Do("click WorldMap/Back");
			play.Do("wait 1");
			play.Do("click UIRoot/GachaBox/GoldButton");
			play.Do("wait 12");
			Transform slot = Object.FindObjectOfType<HangerAni>().Slot.transform;
			float fAngle = slot.eulerAngles.y;
			UnitLook look = Add<UnitLook>("Mech");
			look.Turret = Scenes.Child(look.transform, "Turret").transform;
			look.Duration = 0.5f;
			Unit_Spin still = Add<Unit_Spin>("Still");
			play.Do("wait 1");
			Assert.True(slot.gameObject.activeInHierarchy);
			// During the one second waited, the slot turns 10 degrees about y. A bare Unit_Spin
			// leaves its object unrotated, and UnitLook, with a 0.5 s Duration, has already turned
			// its turret.
			Assert.Equal(10, slot.eulerAngles.y - fAngle, 1);
			Assert.Equal(Quaternion.identity, still.transform.rotation);
			Assert.NotEqual(Quaternion.identity, look.Turret.localRotation);
		}
	}

	[Fact]
	public void EquipmentScriptsEquipAndSwapTheItemsOfTheirSlots()
	{
		using (Play play = new Play(false))
		{
			InvDatabase db = Add<InvDatabase>("Database");
			// Item 7 is a weapon whose level range is fixed at 4, so any level drawn for it is 4.
			db.items.Add(new InvBaseItem { id = 7, slot = InvBaseItem.Slot.Weapon, minItemLevel = 4, maxItemLevel = 4 });
			db.items.Add(new InvBaseItem { id = 8, slot = InvBaseItem.Slot.Head });
			EquipItems hero = Add<EquipItems>("Hero");
			// ID 9 is not in the database. It is logged and skipped, and EquipItems is destroyed
			// after equipping, which is why hero compares equal to null.
			hero.itemIDs = new[] { 7, 9 };
			play.Do("wait 0.1");
			// The InvEquipment is looked up on Hero because the test never added it; EquipItems
			// did.
			InvEquipment eq = GameObject.Find("Hero").GetComponent<InvEquipment>();
			InvGameItem sword = eq.GetItem(InvBaseItem.Slot.Weapon);
			Assert.Equal(4, sword.itemLevel);
			Assert.True(hero == null);
			Assert.Contains("Can't resolve the item ID of 9", play.Log.ToString());

			EquipRandomItem random = Add<EquipRandomItem>("Random");
			random.equipment = eq;
			// OnClick equips one of the database items as a new game item, so whatever is drawn is
			// never the sword instance.
			random.SendMessage("OnClick");
			InvGameItem drawn = eq.GetItem(InvBaseItem.Slot.Head) ?? eq.GetItem(InvBaseItem.Slot.Weapon);
			Assert.NotSame(sword, drawn);
			Assert.Contains(drawn.baseItem, db.items);

			UIEquipmentSlot slot = Add<UIEquipmentSlot>("WeaponSlot");
			slot.equipment = eq;
			slot.slot = InvBaseItem.Slot.Weapon;
			InvGameItem axe = new InvGameItem(7, db.items[0]), helm = new InvGameItem(8, db.items[1]);
			InvGameItem worn = eq.GetItem(InvBaseItem.Slot.Weapon);
			// Clicking a slot while holding an item swaps them: the held axe is worn and the
			// weapon worn before becomes the held item.
			UIItemSlot.heldItem = axe;
			slot.SendMessage("OnClick");
			Assert.Same(axe, eq.GetItem(InvBaseItem.Slot.Weapon));
			Assert.Same(worn, UIItemSlot.heldItem);
			// A helm does not fit the weapon slot, so this click changes nothing.
			UIItemSlot.heldItem = helm;
			slot.SendMessage("OnClick");
			Assert.Same(helm, UIItemSlot.heldItem);
			Assert.Same(axe, eq.GetItem(InvBaseItem.Slot.Weapon));
		}
	}

	[Fact]
	public void WaitLabelShowsWhileACloudSaveRuns()
	{
		using (Play play = new Play())
		{
			SavedGames saved = GameData.Instance.GetComponent<SavedGames>();
			for (int n = 0; n < 2; n++)
			{
				// Polls up to 400 times, sleeping 50 ms of real time and running 0.1 s of frames
				// on each pass, until SavedGames reports no process. The first pass always runs.
				for (int i = 0; i < 400 && (i == 0 || saved.GetIsInProcessed() != SavedGames.ProcessState.Process_None); i++)
				{
					Thread.Sleep(50);
					play.Do("wait 0.1");
				}
				// In the first round a cloud save is started from the stage map's options and
				// confirmed in the dialog. The second round waits for it to end, after which the
				// wait text is gone.
				if (n == 0)
				{
					play.Do("click WorldMap/Background/World1");
					play.Do("wait 1");
					play.Do("click StageMap/OptionButton");
					play.Do("click StageMap/OptionScreenR/CloudSave");
					AndroidDialog.Answer(AndroidDialogResult.YES);
					Assert.Contains("StageMap/WaitToast/WaitText", play.Do("screen"));
				}
			}
			Assert.DoesNotContain("WaitText", play.Do("screen"));
		}
	}
}
