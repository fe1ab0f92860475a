using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BitBenderGames;

/// <summary>
/// Every stage scene (named by stagesetup.stageindex), built by one builder: the managers, the grid and ground, MapInit
/// (it instantiates the map art), the node path (a start, a junction with two branches meeting again at the end), the
/// start gate and the destination, the camera and the HUD the scripts look up or bind.
/// </summary>
public static class Battle
{
	public static void Build(string strStage)
	{
		Scenes.AudioManager();
		// First, so that its Start sets the stage's objective before the targets' Start count themselves.
		GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
		manager.BackgroundMusic = Scenes.Clip("battleBGM");
		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("PoolManager").AddComponent<PoolManager>().PrespawnObject = new Transform[0];

		// The camera: follows the lead through its base and the offset child; the touch camera for the grid's bounds.
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.eulerAngles = new Vector3(50, 0, 0);
		camera.AddComponent<Camera>();
		camera.AddComponent<MobileTouchCamera>();
		CameraFollow follow = camera.AddComponent<CameraFollow>();
		follow.cameraPosBase = new GameObject("CameraBase").transform;
		Scenes.Child(follow.cameraPosBase, "CameraOffset").transform.localPosition = new Vector3(0, 0, -16);

		Grid grid = new GameObject("Grid").AddComponent<Grid>();
		grid.GridDimension = new Coordinate(20, 20);
		grid.GridSize = 2;
		grid._camera = camera.transform;
		GameObject ground = new GameObject("Ground");
		ground.layer = LayerMask.NameToLayer("Ground");
		ground.transform.position = new Vector3(20, -0.5f, 15);
		ground.AddComponent<BoxCollider>().size = new Vector3(40, 1, 60);
		new GameObject("MapInit").AddComponent<MapInit>();

		BuildPath();
		GameObject gate = new GameObject("StartGate");
		gate.layer = LayerMask.NameToLayer("StartGate");
		gate.transform.position = new Vector3(16, 0, 5);
		BoxCollider gateBox = gate.AddComponent<BoxCollider>();
		gateBox.size = new Vector3(6, 2, 4);
		gateBox.isTrigger = true;
		GameObject destination = new GameObject("Destination");
		destination.transform.position = new Vector3(16, 0, 36);
		BoxCollider destinationBox = destination.AddComponent<BoxCollider>();
		destinationBox.size = new Vector3(4, 2, 4);
		destinationBox.isTrigger = true;
		destination.AddComponent<DestinationPoint>();

		Targets();
		BattleCombat.Build();
		UIManager ui = BuildHud(camera.GetComponent<Camera>());
		manager.GameSettings = ScriptableObject.CreateInstance<GameSettings>();
		manager.GameSettings.Abilities = Prefabs.Abilities;
		manager.GameSettings.Collectables = Prefabs.Collectables;
		manager.ShieldEfect = Prefabs.ShieldEffect;
		manager.GroundLayer = LayerMask.GetMask("Ground");
		GameObject toast = Scenes.Child(ui.transform, "RewardToast");
		RewardToast rewardToast = toast.AddComponent<RewardToast>();
		rewardToast.sprIcon = Scenes.Sprite(toast.transform, "Icon");
		rewardToast.lblText = Scenes.Label(toast.transform, "Amount");
		manager.rewardToast = rewardToast;
		toast.SetActive(false);
		manager.commonText = Scenes.Label(ui.transform, "CommonText");
		manager.commonText.gameObject.AddComponent<CommonText>();
		manager.commonText.gameObject.SetActive(false);
		BattleCare.Build(manager, ui);
	}

	/// <summary>
	/// "Path Manager" (PathManager and PathNavigation, found by that name) and the nodes under an active parent:
	/// Start -> Junction -> East or West -> End, each with its direction and path indicators; the path mesh object.
	/// </summary>
	static void BuildPath()
	{
		GameObject manager = new GameObject("Path Manager");
		PathManager path = manager.AddComponent<PathManager>();
		manager.AddComponent<PathNavigation>();
		path.meshBuilder = new MeshBuilder();
		path.meshBuilder.CurveStep = 5;
		path.Path = new GameObject("Path");
		path.Path.AddComponent<MeshFilter>();
		path.Path.AddComponent<MeshRenderer>();
		path.NodeParent = new GameObject("Nodes");
		Node start = Node(path.NodeParent.transform, "Start", NodeType.StartNode, new Vector3(16, 0, 6));
		Node junction = Node(path.NodeParent.transform, "Junction", NodeType.LinkNode, new Vector3(16, 0, 18));
		Node east = Node(path.NodeParent.transform, "East", NodeType.LinkNode, new Vector3(28, 0, 26));
		Node west = Node(path.NodeParent.transform, "West", NodeType.LinkNode, new Vector3(6, 0, 26));
		Node end = Node(path.NodeParent.transform, "End", NodeType.EndNode, new Vector3(16, 0, 36));
		start.LinkNodes = new Node[] { junction };
		junction.LinkNodes = new Node[] { east, west, start };
		east.LinkNodes = new Node[] { end, junction };
		west.LinkNodes = new Node[] { end, junction };
		end.LinkNodes = new Node[0];
		path.StartNode = start;
	}

	/// <summary>
	/// What the squad meets, named as the scripts parse them: a crate on the start leg (it blocks the way until shot)
	/// and one by the junction, an enemy patrolling between two nodes on the east branch, a turret with its drop near
	/// the end (in reach of either branch) and a wreck (destroyed turret) by the road.
	/// </summary>
	static void Targets()
	{
		Crate("Crate7000000002", new Vector3(16, 0, 13));
		Crate("Crate7000000001", new Vector3(22, 0, 18));
		EnemyUnit enemy = new GameObject("Enemy]mob01").AddComponent<EnemyUnit>();
		Prefabs.Mech(enemy, "Enemy", "Unit");
		Scenes.Sprite(enemy.transform, "Marker").spriteName = "enemy";
		enemy.transform.position = new Vector3(26, 0, 30);
		enemy.Projectile = Prefabs.Shots[0];
		Transform patrol = new GameObject("Patrol").transform;
		enemy.romingNodes = new Node[] { Node(patrol, "Patrol1", NodeType.LinkNode, new Vector3(22, 0, 31)), Node(patrol, "Patrol2", NodeType.LinkNode, new Vector3(30, 0, 31)) };
		Tower turret = Tower("Turret90000001", new Vector3(10, 0, 33));
		turret.TargetMask = LayerMask.GetMask("Unit");
		turret.Projectile = Prefabs.Shots[4];
		turret.dropItem = Prefabs.Collectables[2];
		turret.dropProb = 1;
		Tower("Wreck80000001", new Vector3(24, 0, 12));
	}

	static void Crate(string name, Vector3 position)
	{
		GameObject crate = new GameObject(name);
		Scenes.Sprite(crate.transform, "Marker").spriteName = "crate";
		crate.transform.position = position;
		crate.layer = LayerMask.NameToLayer("Enemy");
		crate.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		crate.AddComponent<DropBox>().AvailableUpgrade = new UnitUpgrade[0];
	}

	static Tower Tower(string name, Vector3 position)
	{
		GameObject tower = new GameObject(name);
		Scenes.Sprite(tower.transform, "Marker").spriteName = name.Substring(0, name.Length - 8).ToLower();
		tower.transform.position = position;
		tower.layer = LayerMask.NameToLayer("Enemy");
		tower.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		Tower script = tower.AddComponent<Tower>();
		script.AvailableUpgrade = new UnitUpgrade[0];
		script.TurretObject = Scenes.Child(tower.transform, "Turret").transform;
		script.TurretObject.localPosition = new Vector3(0, 1, 0);
		script.SocketPoint = new Transform[] { Scenes.Child(script.TurretObject, "Socket").transform };
		script.DestroyFX = Prefabs.Effect("Explosion").gameObject;
		return script;
	}

	static Node Node(Transform parent, string name, NodeType type, Vector3 position)
	{
		GameObject node = Scenes.Child(parent, name);
		node.transform.position = position;
		Node script = node.AddComponent<Node>();
		script.NodeType = type;
		script.LinkNodes = new Node[0];
		script.directionIndicator = Scenes.Child(node.transform, "Direction");
		script.pathIndicator = Scenes.Child(node.transform, "PathIndicator");
		script.pathIndicator.AddComponent<MeshFilter>();
		script.pathIndicator.AddComponent<MeshRenderer>();
		return script;
	}

	/// <summary>The HUD: wallet, portraits, tactic, fast forward, move toggles, help (the briefing), pause screen, skill popup, result screen.</summary>
	static UIManager BuildHud(Camera camera)
	{
		GameObject root = new GameObject("HUD");
		UIManager ui = root.AddComponent<UIManager>();
		ui.MainCamera = camera;
		ui.GoldTextValue = Scenes.Label(root.transform, "Gold").gameObject;
		ui.DiaTextValue = Scenes.Label(root.transform, "Dia").gameObject;
		ui.FuelTextValue = Scenes.Label(root.transform, "Fuel").gameObject;

		ui.UnitStat = StatBar(root.transform);
		GameObject indicator = Scenes.Child(root.transform, "Indicator");
		StandardUI indicatorUI = indicator.AddComponent<StandardUI>();
		indicatorUI.PrimaryImage = indicator.AddComponent<Image>();
		indicator.AddComponent<Indicator>();
		ui.Indicator = indicator.transform;

		GameObject controls = Scenes.Child(root.transform, "Controls");
		ui.AbilitySetR = Scenes.Child(controls.transform, "AbilitySetR");
		for (int i = 1; i <= 5; i++)
			Portrait(Scenes.Child(ui.AbilitySetR.transform, "Slot" + i).transform, i);
		ui.TacticR = Scenes.Button(controls.transform, "TacticR", null, null);
		ui.TacticR.AddComponent<UISprite>().spriteName = "TACT";
		ClickEvent(ui.TacticR, UIEvent.Tactic);
		ui.FastFowardR = Scenes.Button(controls.transform, "FastFowardR", null, null);
		ui.FastFowardR.AddComponent<UISprite>().spriteName = "FF";
		ClickEvent(ui.FastFowardR, UIEvent.FastFoward);
		Scenes.Sprite(ui.FastFowardR.transform, "On").spriteName = "FF_ON";
		ui.FastFowardR.transform.GetChild(0).gameObject.SetActive(false);
		GameObject stop = Scenes.Child(controls.transform, "Stop");
		Scenes.Sprite(stop.transform, "Icon").spriteName = "btn_stop";
		GameObject go = Scenes.Child(controls.transform, "Go");
		Scenes.Sprite(go.transform, "Icon").spriteName = "btn_go";
		MoveToggle stopToggle = stop.AddComponent<MoveToggle>();
		MoveToggle goToggle = go.AddComponent<MoveToggle>();
		stopToggle.enableButton = go;
		goToggle.enableButton = stop;
		Scenes.Bind(stop, stopToggle, "StopAllUnits");
		Scenes.Bind(go, goToggle, "ResumeAllUnits");
		go.SetActive(false);
		Scenes.Sprite(Scenes.Button(controls.transform, "Help", ui, "OpenHelpWindow").transform, "Icon").spriteName = "btn_help";
		ui.systemPopupCloseObjects = new GameObject[] { controls };
		ui.skillCloseObjects = new GameObject[] { ui.TacticR, ui.FastFowardR };

		ui.skillPopup = Scenes.Child(root.transform, "SkillPopup");
		Scenes.Label(ui.skillPopup.transform, "Description");
		Scenes.Button(ui.skillPopup.transform, "Close", ui, "CloseSkillPopup");
		ui.skillPopup.SetActive(false);

		UnitInfo(root.transform);
		ui.helpWindow = HelpWindow(root.transform);
		ui.OptionScreenR = OptionScreen(root.transform, ui);
		ResultScreen(root.transform, ui);
		BattleHud.Build(ui);
		return ui;
	}

	/// <summary>The stat bar template each unit copies: HP and shield sliders and their images, three upgrade stars.</summary>
	static Transform StatBar(Transform parent)
	{
		GameObject bar = Scenes.Child(parent, "UnitStat");
		StandardUI stat = bar.AddComponent<StandardUI>();
		stat.PrimarySlider = Scenes.Child(bar.transform, "HP").AddComponent<Slider>();
		stat.PrimaryImage = stat.PrimarySlider.gameObject.AddComponent<Image>();
		stat.SecondarySlider = Scenes.Child(bar.transform, "SP").AddComponent<Slider>();
		stat.SecondaryImage = stat.SecondarySlider.gameObject.AddComponent<Image>();
		stat.AltImages = new Image[3];
		for (int i = 0; i < 3; i++)
			stat.AltImages[i] = Scenes.Child(bar.transform, "Star" + (i + 1)).AddComponent<Image>();
		return bar.transform;
	}

	/// <summary>A portrait "SlotN/UnitIconN": the unit's icon, gauges, skill button, repair price and the destroyed filter.</summary>
	static void Portrait(Transform slot, int n)
	{
		GameObject icon = Scenes.Button(slot, "UnitIcon" + n, null, null);
		IngameUnitIcon script = icon.AddComponent<IngameUnitIcon>();
		script.Robot_Icon = Scenes.Sprite(icon.transform, "Robot").gameObject;
		script.HP_Guage = Scenes.Sprite(icon.transform, "HP").gameObject;
		script.SP_Guage = Scenes.Sprite(icon.transform, "SP").gameObject;
		script.Delay_Guage = Scenes.Sprite(icon.transform, "Delay").gameObject;
		script.Skill_Icon = Scenes.Button(icon.transform, "Skill", script, "ActiveSkill");
		script.Skill_Icon.AddComponent<UISprite>();
		script.repairPrice = Scenes.Label(icon.transform, "RepairPrice");
		script.destroyFilter = Scenes.Sprite(icon.transform, "Destroyed").gameObject;
		script.destroyFilter.GetComponent<UISprite>().spriteName = "destroyed";
		script.destroyFilter.SetActive(false);
	}

	/// <summary>The unit info panel: one tab per squad slot (copies of the first), each with the unit's figures and a repair button.</summary>
	static void UnitInfo(Transform parent)
	{
		GameObject panel = Scenes.Child(parent, "UnitInfo");
		IngaemUnitInfo info = panel.AddComponent<IngaemUnitInfo>();
		info.unitListParent = Scenes.Child(panel.transform, "List");
		info.firstTab = Scenes.Child(info.unitListParent.transform, "Tab");
		IngameUnitInfo_Tab tab = info.firstTab.AddComponent<IngameUnitInfo_Tab>();
		tab.robot_icon = Scenes.Sprite(tab.transform, "Robot");
		tab.guageHP = Scenes.Sprite(tab.transform, "HPGauge");
		tab.guageSP = Scenes.Sprite(tab.transform, "SPGauge");
		tab.textClass = Scenes.Label(tab.transform, "Class");
		tab.textTYPE = Scenes.Label(tab.transform, "Type");
		tab.textHP = Scenes.Label(tab.transform, "HP");
		tab.textSP = Scenes.Label(tab.transform, "SP");
		tab.textAttack = Scenes.Label(tab.transform, "Attack");
		tab.textRange = Scenes.Label(tab.transform, "Range");
		tab.textSPD = Scenes.Label(tab.transform, "Speed");
		tab.textDelay = Scenes.Label(tab.transform, "Reload");
		tab.textSkill = Scenes.Label(tab.transform, "Skill");
		tab.buttonTab_Active = Scenes.Sprite(tab.transform, "Active").gameObject;
		tab.buttonTab_Active.GetComponent<UISprite>().spriteName = "tab_active";
		tab.buttonTab_Repair = Scenes.Button(tab.transform, "Repair", tab, "Repair");
		Scenes.Sprite(tab.buttonTab_Repair.transform, "Icon").spriteName = "btn_repair";
		Scenes.Button(panel.transform, "Close", info, "Close");
	}

	/// <summary>Open at the start as the briefing (its close pops Briefing for Play); five tabs with their buttons.</summary>
	static GameObject HelpWindow(Transform parent)
	{
		GameObject window = Scenes.Child(parent, "HelpWindow");
		HelpWindow help = window.AddComponent<HelpWindow>();
		help.hilight = Scenes.Sprite(window.transform, "Hilight").transform;
		string[] tabs = { "Skill", "Tact", "Rotate", "Tilt", "ZoomIn" };
		help.buttons = new GameObject[tabs.Length];
		help.tabs = new GameObject[tabs.Length];
		for (int i = 0; i < tabs.Length; i++)
		{
			help.buttons[i] = Scenes.Button(window.transform, "Button" + tabs[i], help, "OnClickButton" + tabs[i]);
			help.buttons[i].transform.localPosition = new Vector3(100 * i, 0, 0);
			help.tabs[i] = Scenes.Child(window.transform, "Tab" + tabs[i]);
			Scenes.Label(help.tabs[i].transform, "Text").text = tabs[i];
			help.tabs[i].SetActive(i == 0);
		}
		Scenes.Button(window.transform, "Close", help, "OnClickClose");
		return window;
	}

	/// <summary>The pause screen (back key): music and sound sliders, the vibration toggle, resume, restart, give up.</summary>
	static GameObject OptionScreen(Transform parent, UIManager ui)
	{
		GameObject screen = Scenes.Child(parent, "OptionScreenR");
		StandardUI options = screen.AddComponent<StandardUI>();
		options.PrimarySlider = Setting<Slider>(screen.transform, "Music", UIEvent.BGM);
		options.PrimarySlider.minValue = -80;
		options.PrimarySlider.maxValue = 0;
		options.SecondarySlider = Setting<Slider>(screen.transform, "Sound", UIEvent.Sound);
		options.SecondarySlider.minValue = -80;
		options.SecondarySlider.maxValue = 0;
		options.PrimaryObject = Setting<Toggle>(screen.transform, "Vibration", UIEvent.Default).gameObject;
		GameObject resume = Scenes.Button(screen.transform, "Resume", null, null);
		ClickEvent(resume, UIEvent.Option);
		Scenes.Label(resume.transform, "Label").text = "Resume";
		Scenes.Label(Scenes.Button(screen.transform, "Restart", ui, "Restart").transform, "Label").text = "Restart";
		Scenes.Label(Scenes.Button(screen.transform, "GiveUp", ui, "GiveUp").transform, "Label").text = "Give up";
		return screen;
	}

	static T Setting<T>(Transform parent, string name, UIEvent uiEvent) where T : Component
	{
		GameObject setting = Scenes.Child(parent, name);
		Scenes.Label(setting.transform, "Label").text = name;
		ClickEvent(setting, uiEvent);
		return setting.AddComponent<T>();
	}

	/// <summary>The result screen: title, the three counters, and its buttons (menu, next or retry); completedEvent switches the mode.</summary>
	static void ResultScreen(Transform parent, UIManager ui)
	{
		GameObject screen = Scenes.Child(parent, "ResultScreenR");
		ui.ResultScreenR = screen.AddComponent<CanvasGroup>();
		StandardUI result = screen.AddComponent<StandardUI>();
		result.PrimaryText = Scenes.Child(screen.transform, "Title").AddComponent<Text>();
		result.AltText = new Text[3];
		string[] counters = { "Fuel", "Gold", "Dia" };
		for (int i = 0; i < 3; i++)
			result.AltText[i] = Scenes.Child(screen.transform, counters[i]).AddComponent<Text>();
		result.AltButtons = new GameObject[2];
		UIEvent[] events = { UIEvent.ReturnToMenu, UIEvent.LoadNextLevel };
		string[] buttons = { "Menu", "Next" };
		for (int i = 0; i < 2; i++)
		{
			result.AltButtons[i] = Scenes.Button(screen.transform, buttons[i], null, null);
			ClickEvent(result.AltButtons[i], events[i]);
			StandardUI button = result.AltButtons[i].AddComponent<StandardUI>();
			button.PrimaryText = Scenes.Child(result.AltButtons[i].transform, "Label").AddComponent<Text>();
			button.PrimaryText.text = buttons[i];
		}
		ui.completedEvent = ClickEvent(parent.gameObject, UIEvent.Default);
	}

	/// <summary>A HUD control's UIClickEvent; its UI switch shows and hides nothing.</summary>
	public static UIClickEvent ClickEvent(GameObject control, UIEvent uiEvent)
	{
		UIClickEvent click = control.AddComponent<UIClickEvent>();
		click.ClickEvent = uiEvent;
		click.UISwitch.EnableUI = new GameObject[0];
		click.UISwitch.EnableDirection = new UITransitionDirection[0];
		click.UISwitch.DisableUI = new GameObject[0];
		click.UISwitch.DisableDirection = new UITransitionDirection[0];
		return click;
	}
}
