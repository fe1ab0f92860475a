/*
 * Runs one stage of a Unity game from a scene singleton. Start reads the stage's objective and
 * gold target from XML rows keyed by the active scene name and the saved stage number, sets up the
 * path, pool, UI and camera singletons, and pushes Play then Briefing onto a mode stack that
 * Global.currentMode mirrors. Update turns clicks into picking up items in Play mode, relinking
 * nodes in Tactic mode, or deploying a selected unit icon's skill onto the ground. Gold, diamond
 * and fuel gains are kept as per-stage counters on top of the PlayerPrefs values, and LevelEnd
 * adds them to PlayerPrefs along with the clear reward. Selling and upgrading act on the slot held
 * by the selected UI element and can recompute the shield spread.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
	
	//Events
	public delegate void OnTactical();
	public OnTactical onTactical;
	
	//Variables
	public static GameManager instance;

	/// <summary>
	/// Read from PlayerPrefs in Start. Next, and LevelEnd on a first clear, also save it as the
	/// last cleared stage.
	/// </summary>
	public int stageNum;

	// Rewards
	public int FuelReward;
	/// <summary>
	/// GoldReward, DiaReward and FuelReward rise with every Add call and are zeroed in Start.
	/// LevelEnd saves the nAdded counters, not these.
	/// </summary>
	public int GoldReward;
	public int DiaReward;
	public RewardToast rewardToast;

	/// <summary>
	/// These are per-stage deltas that the UI adds to the stored PlayerPrefs amounts, and LevelEnd
	/// writes them to PlayerPrefs. nAddedDia goes negative when UpgradeUnit spends diamonds.
	/// </summary>
	public int nAddedGold;
	public int nAddedDia;
	public int nAddedFuel;

	//Unit Slot
	[Header("Unit")]
	[Range(1, 6)]
	public int UnitSlot = 5;
	public float UnitSpacing = 5f;

	//Objective
	[Header("Objective")]
	public Objective LevelObjective;
	[TextArea]
	public string ObjectiveDescription;
	/// <summary>
	/// Unless Start returns early, any Inspector value is replaced by the stage's goldreward1 or
	/// goldreward2 column.
	/// </summary>
	public int TargetScore;

	//Starting Points
	[Header ("Starting Points")]
	public int StartingScore = 0;
	public int StartingCash = 0;
	public UnitSetup[] StartingUnits;

	//Ability
	[Header("Ability")]
	public int[] StartingAbilityAmount;
	[Tooltip ("Check to allow the same ability to be added more than once to the same unit")]
	public bool CumulativeAbility = false;

	//Layer Mask
	[Header ("Layer Mask")]
	public LayerMask GroundLayer;


	//Settings
	[Tooltip ("Enter tactical view on game start")]
	[Header ("Settings")]
	public GameSettings GameSettings;

	// Public properties
	[Range (1, 5)]
	public float FastFowardSpeed = 2f;
	
    public Transform ShieldEfect;
	/// <summary>
	/// When true, Start waits one frame and then clicks the tactic button for the player.
	/// </summary>
	public bool ShowTacticalOnStart = false;

	//Sound
	[Header ("Sound")]
	public AudioClip BackgroundMusic;
	public AudioClip TacticalEnterSFX;
	/// <summary>
	/// LevelEnd plays winSound on a win and loseSound on a loss, both as 2D effects.
	/// </summary>
	public AudioClip winSound;
	public AudioClip loseSound;

	//Scene
	[Header ("Scene")]
	public string MainMenuScene;
	/// <summary>
	/// Start builds this from the active scene's numeric name.
	/// </summary>
	public string NextLevelScene;
	
	public UILabel commonText;  // 공통 UI를 보여준다
	
	//Private properties
	private Transform selectedUIElement;

	// Unit destroy variable
	private RaycastHit hit;
	
	/// <summary>
	/// ToggleFastFoward flips this flag and sets Time.timeScale to match. Writing the field
	/// directly leaves the time scale as it is.
	/// </summary>
	public bool inFastFoward = false;
	/// <summary>
	/// Backing field for TotalObjectsToDestroy. Writing the field directly skips the level-complete
	/// check.
	/// </summary>
	private int totalObjectsToDesrtoy = 0;
	/// <summary>
	/// Passed to IsPointerOverGameObject in Update. Awake sets it to 0, the id of the first touch.
	/// </summary>
	private int pointerID = -1;

	//Management
	private Stack<GameMode> gameModeStack = new Stack<GameMode> ();
	/// <summary>
	/// Start first takes CameraFollow.instance, then replaces it with the component on the UI
	/// manager's main camera.
	/// </summary>
	private CameraFollow cameraFollow;
	private PathManager pathManager;
	private PathNavigation pathNavigation;
	private PoolManager poolManager;
	private UIManager uiManager;

	public bool FastFowardMode
	{
		get
		{
			return this.inFastFoward;
		}
	}

	/// <summary>
	/// Each set at zero or below under the Destroy objective calls LevelEnd(true). Going from 1 to
	/// 0 wins, and setting -1 after that calls LevelEnd a second time.
	/// </summary>
	public int TotalObjectsToDestroy {
		set {
			this.totalObjectsToDesrtoy = value;

			// Level Complete check
			if (this.LevelObjective == Objective.Destroy && this.totalObjectsToDesrtoy <= 0) {
				this.LevelEnd (true);
			}
		}
		get {
			return this.totalObjectsToDesrtoy;
		}
	}

	#region Lifecycle Methods
	
	// Call Order : 1st.
	void Awake () {
		instance = this;
		// Destroy is only a default. Start replaces it from the stage XML unless it returns early.
		LevelObjective = Objective.Destroy;

		pointerID = 0;	// touch id
	}
	
	// Call Order : 3rd.
	void Start () {
	    // With no GameSettings, Start stops here. No mode is pushed, the rewards are not reset,
	    // and LevelObjective stays Destroy.
	    if(GameSettings == null) {
	    	return;
	    }

	    // Both flags come from the stagesetup row whose stageindex equals the active scene name.
	    // int.Parse throws if the returned text is not a number.
	    int mustbedestroyd = int.Parse(AutoXmlParser.Instance.getAttributeFind("stagesetup","stageindex",SceneManager.GetActiveScene().name,"mustbedestroyed"));
		int mustbekeptalive = int.Parse(AutoXmlParser.Instance.getAttributeFind("stagesetup","stageindex",SceneManager.GetActiveScene().name,"mustbekeptalive"));
		// Only the exact pairs (kept alive 1, destroyed -1) and (-1, 1) choose Escort or Destroy.
		// Any other pair, such as 1 and 1 or 0 and 0, falls through to Travel.
		if(mustbekeptalive==1 && mustbedestroyd==-1)
		{
			LevelObjective = Objective.Escort;
		}
		else if(mustbekeptalive==-1 && mustbedestroyd==1)
		{
			LevelObjective = Objective.Destroy;
		}
		else
		{
			LevelObjective = Objective.Travel;
		}

	    // components
	    cameraFollow = CameraFollow.instance;
	    pathManager = PathManager.instance;
	    pathNavigation = PathNavigation.instance;
	    poolManager = PoolManager.instance;
	    uiManager = UIManager.instance;

	    // If any of these four is missing, Start stops before initializing anything. The camera
	    // singleton is not part of this check.
	    if(pathManager == null || pathNavigation == null || poolManager == null || uiManager == null) {
	    	return;
	    }
	    
	    pathManager.Initialize ();
	    pathNavigation.Initialize ();
	    
	    AudioManager.instance.Initialize (BackgroundMusic);
	    this.uiManager.Initialize (this.GameSettings, this.ObjectiveDescription);
		
		this.cameraFollow = uiManager.MainCamera.GetComponent<CameraFollow> ();
		// This runs after PathNavigation.Initialize, so GetFirstUnitT is asked of initialized
		// navigation.
		this.cameraFollow.Initialize (pathNavigation.GetFirstUnitT());
		
		// A missing save key reads as 0 for both values.
		int lastClearStage = PlayerPrefs.GetInt(GameData.SAVE_KEY_LASTCLEARSTAGE, 0);
		this.stageNum = PlayerPrefs.GetInt(GameData.SAVE_KEY_CURRENTSTAGE, 0);

		if(this.stageNum <= lastClearStage){
			// The XML row index is stageNum - 1, so stage 1 reads row 0. A stage at or below the last
			// cleared one is a replay and reads goldreward2. Any other stage reads goldreward1.
			this.TargetScore = int.Parse(AutoXmlParser.Instance.getXmlAttributeIndexItem("stagesetup", (this.stageNum-1), "goldreward2"));
		}else{
			this.TargetScore = int.Parse(AutoXmlParser.Instance.getXmlAttributeIndexItem("stagesetup", (this.stageNum-1), "goldreward1"));
		}
		// Stages above 50 (worlds 6 to 10) go back to the Mars map. All others go back to Earth.
		if(this.stageNum > 50){
			this.MainMenuScene = "StageMap_Mars";
		}else{
			this.MainMenuScene = "StageMap_Earth";
		}

		this.NextLevelScene = "" + (111001 + this.stageNum);
		
		// With the counters at zero, the UI totals equal the saved PlayerPrefs amounts until
		// something is earned.
		this.FuelReward = 0;
		this.GoldReward = 0;
		this.DiaReward = 0;
		this.nAddedGold = 0;
		this.nAddedDia = 0;
		this.nAddedFuel = 0;

		// Time.timeScale is global and survives scene loads, so any scale left from an earlier
		// scene is reset here.
		Time.timeScale = 1f;

		// The active scene name must be an integer, or int.Parse throws. While the name minus
		// 111000 is under 30, the next scene is one higher: 111005 gives 111006, and 111030 stays
		// 111030. This replaces the value set above from stageNum.
		int nextStageNum = int.Parse(SceneManager.GetActiveScene().name);
		if(nextStageNum - 111000 < 30) {
			nextStageNum += 1;
		}
		
		this.NextLevelScene = "" + nextStageNum;

		// Play is pushed first so that popping Briefing leaves Play current. When Start ends,
		// Global.currentMode is Briefing.
		this.PushModeStack (GameMode.Play);
		this.PushModeStack (GameMode.Briefing);
		
		this.SetupShield ();
		// Tactical Mode
		if(this.ShowTacticalOnStart == true) {
			// The coroutine resumes on the next frame, after the Start methods of the scene's
			// objects have run.
			StartCoroutine(WaitForStart());
		}
	}
	
	IEnumerator WaitForStart() {
		yield return null;
		this.PostStart ();
	}
	
	void PostStart() {
		// Opens tactical view by calling the TacticR button's click handler as if the player had
		// pressed it.
		this.uiManager.TacticR.GetComponent<UIClickEvent> ().OnClick ();
	}

	// Call Order : Variable
	void Update () {
	    
		// Unity maps a first touch to mouse button 0 by default, so this also covers taps.
		if (Input.GetMouseButtonDown (0)) {	// touchon
			// Screen click
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			
			// Only the nearest collider within 1000 units on the default raycast layers counts, so
			// an object in front of a pickup or node blocks the click.
			if(Physics.Raycast (ray, out this.hit, 1000)) {
				Transform hitTransform = hit.transform;
				
				// Other modes, such as Briefing, ignore world clicks here.
				switch (Global.currentMode) {
				case GameMode.Play:
					// Object click
					CollectableAbility collectableAbility = hitTransform.GetComponent<CollectableAbility>();
					
					if(collectableAbility != null) {
						collectableAbility.Collect();
					}
					// An object that has both components is collected twice, once as each.
					Collectable collectable = hitTransform.GetComponent<Collectable>();
					
					if(collectable != null) {
						collectable.Collect();
					}
					break;
				case GameMode.Tactic:
					// Link update
					Node node = hitTransform.GetComponent<Node>();

					// In Tactic mode, a clicked node is handed to PathManager to change its path
					// link.
					if (node != null) {
						this.pathManager.UpdateLink(node);
					}
					break;
				}
			}
			
			// Skill Deploy
			if(!EventSystem.current.IsPointerOverGameObject(pointerID) && selectedUIElement != null && selectedUIElement.GetComponent<IngameUnitIcon>() != null) {
				if(Physics.Raycast (ray, out this.hit, 1000, GroundLayer)) {
					this.DeploySkill (this.hit);
				}
			}
		}
		else if( Input.GetMouseButtonUp(0) ) // touchctn
		{
			// Releasing the button clears the flag set by SetIsSkillCloseOver. The flag therefore
			// blocks DeploySkill only until the next release.
			bIsSkillCloseOver = false;
		}
		
		// For android back button
		if(Application.platform == RuntimePlatform.Android) {
			if(Input.GetKeyDown(KeyCode.Escape)) {	// Android back button.
				// Escape is Android's back button. Each press toggles the option screen.
				this.uiManager.ToggleOptionScreenR ();
			}
		}
	}

	#endregion
	
	/// <summary>
	/// Spawns a collectable.
	/// </summary>
	/// <param name="unit">Collectable prefab.</param>
	/// <param name="position">Position.</param>
	public void SpawnCollectable(Collectable unit, Vector3 position) {
		// Spawns the prefab's transform from the pool at the given position with no rotation.
		this.poolManager.Spawn (unit.transform, position, Quaternion.identity);
	}
	
	/// <summary>
	/// The pickup prefab is looked up per unit through the UI manager. When none is found, nothing
	/// spawns and activeAbility is dropped.
	/// </summary>
	public void SpawnAbility(ActiveAbility activeAbility, Unit unit, Vector3 position) {
		GameObject go = this.uiManager.GetCollectableAbility(unit);
		
		if(go != null) {
			Transform t = this.poolManager.Spawn (go.transform, position, Quaternion.identity);
			t.GetComponent<CollectableAbility>().Initialize(activeAbility);
		}
	}
	
	public void DeploySkill(RaycastHit hit) {
		// Assumes selectedUIElement holds an IngameUnitIcon. If the icon's unit is missing, has no
		// HP left, or bIsSkillCloseOver is set, the popup closes and the UI resumes without
		// spawning anything.
		IngameUnitIcon ingameUnitIcon = selectedUIElement.GetComponent<IngameUnitIcon>();
		bool bIsOKSkill = true;
		
		if(ingameUnitIcon.unitObject == null) bIsOKSkill = false;
		// The null test comes first so HP is never read from a missing unit.
		if(bIsOKSkill && ingameUnitIcon.unitObject.HP <= 0f) bIsOKSkill = false;
		if(bIsSkillCloseOver) bIsOKSkill = false;
		
		if(bIsOKSkill == false)
		{
			ingameUnitIcon.VerifyInteractable();
			
			// Skill close
			this.selectedUIElement = null;
			uiManager.skillPopup.SetActive(false);
			uiManager.ResumeUIInSkillReady ();
			return;
		}
		
		AbilityAttribute abilityAttribute = ingameUnitIcon.unitObject.AbilityAttribute;
		// The ability visual spawns AbilityElevation units above the hit point and keeps the
		// prefab's own rotation.
		Vector3 actualPosition = new Vector3(0, uiManager.AbilityElevation, 0);
		Transform ability_clone = this.poolManager.Spawn (abilityAttribute.ActiveAbilityUI.transform, hit.point + actualPosition, abilityAttribute.ActiveAbilityUI.transform.rotation);

		// skill animation
		ingameUnitIcon.unitObject.StartSkillAni (ability_clone);
		// skill animation end
		
		this.uiManager.ActivateSkill (ability_clone, ingameUnitIcon.unitObject);
		
		// Only the TARGET and STRIKE icon names launch projectiles. Any other ability stops after
		// ActivateSkill.
		switch(abilityAttribute.iconName) {
		case "TARGET":
			// One projectile starts 16 units above the raised hit point, scaled to 2 and turned 90
			// degrees on x. It is aimed at the raised point and collides with the Ground layer
			// only. A spawned object without a Projectile is returned to the pool.
			Transform map_ability_clone = PoolManager.instance.Spawn (ingameUnitIcon.unitObject.GetComponent<UnitAni> ().skillProjectile, hit.point + actualPosition + Vector3.up*16.0f, Quaternion.identity); 
			map_ability_clone.localScale = Vector3.one * 2.0f;
			map_ability_clone.eulerAngles = new Vector3 (90.0f, 0.0f, 0.0f);

			Projectile map_ability = map_ability_clone.GetComponent<Projectile>();
			
			if(map_ability != null) {
				LayerMask mask; 
				mask = new LayerMask ();
				// Shifting 1 left by the layer index builds a mask that holds just the Ground
				// layer.
				mask.value = 1 << LayerMask.NameToLayer("Ground");
				map_ability.Launch(ability_clone.GetComponent<ActiveAbility>().PrimaryObject.transform, 0f, null, hit.point + actualPosition, mask);
			}
			else
			{ // depray
				PoolManager.instance.Despawn(map_ability_clone);
			}
			break;
		case "STRIKE":
			// Six projectiles each get a random x and y offset in [-5, 5], with z 0, applied to
			// both spawn point and target. A Random.value of 0.25 gives -2.5. Each also gets a
			// speed from 15 to 30.
			for(int strike_spread = 0, strike_spread_end=6; strike_spread<strike_spread_end; strike_spread++)
			{
				Vector3 strike_spread_position = new Vector3(Random.value * 10.0f - 5.0f, Random.value * 10.0f - 5.0f );
				Transform map_ability_clone2 = PoolManager.instance.Spawn (ingameUnitIcon.unitObject.GetComponent<UnitAni> ().skillProjectile, hit.point + actualPosition + Vector3.up*16.0f + strike_spread_position, Quaternion.identity);
				map_ability_clone2.localScale = Vector3.one * 2.0f;
				map_ability_clone2.eulerAngles = new Vector3 (90.0f, 0.0f, 0.0f);
				
				Projectile map_ability2 = map_ability_clone2.GetComponent<Projectile>();
				if(map_ability2 != null) map_ability2.Velocity = 15.0f + Random.value * 15.0f;
				
				if(map_ability2 != null) 
				{
					LayerMask mask2;
					mask2 = new LayerMask ();
					mask2.value = 1 << LayerMask.NameToLayer("Ground");
					map_ability2.Launch(ability_clone.GetComponent<ActiveAbility>().PrimaryObject.transform, 0f, null, hit.point + actualPosition + strike_spread_position, mask2);
				}
				else
				{ // depray
					PoolManager.instance.Despawn(map_ability_clone2);
				}
			}
			break;
		}
		
		// On success the popup closes the same way as on failure, so the player must pick an icon
		// again before the next deployment.
		this.selectedUIElement = null;
		uiManager.skillPopup.SetActive(false);
		uiManager.ResumeUIInSkillReady ();
	}
	
	/// <summary>
	/// Sells a unit.
	/// </summary>
	public void SellUnit() {
		// The selected element must carry a UISlotClickEvent. The sold unit is swapped forward one
		// step at a time, which keeps the others in order: with 5 units and slot 1 sold, swaps
		// 1-2, 2-3 and 3-4 move it to slot 4, which is then refunded and emptied.
		int orgIndex = selectedUIElement.GetComponent<UISlotClickEvent>().SlotIndex;
		if(!pathNavigation.GetUnit(orgIndex).IsSellable) {
			return;
		}
		int nMaxLength = pathNavigation.GetTotalUnits ();
		for(int i = orgIndex; i < nMaxLength - 1; i++) {
			pathNavigation.SwapUnitT(i, i+1, false);
		}
		
		// The refund goes through AddDia, so it lands in nAddedDia and shows in the toast.
		AddDia(pathNavigation.GetUnit (nMaxLength - 1).SellUnit());	// add refund coin
		pathNavigation.SetUnit (nMaxLength - 1, null);
		// Slot indices have shifted, so neighbour shields must be recomputed.
		this.SetupShield ();
		this.uiManager.RefreshUnitUISlot ();
	}
	
	/// <summary>
	/// Upgrade unit.
	/// </summary>
	public void UpgradeUnit() {
		// Example: 100 stored diamonds, 20 already spent this stage (nAddedDia -20) and a price of
		// 90 give 100 - 20 - 90 = -10, so nothing changes.
		int orgIndex = selectedUIElement.GetComponent<UISlotClickEvent>().SlotIndex;
		Unit targetUnit = pathNavigation.GetUnit (orgIndex);
		int nUpPrice = targetUnit.GetUpgradePrice ();
	
		// The upgrade is refused with no change when the price is above the diamonds held: the stored
		// value plus what this stage has earned or spent so far (saved at the level end).
		if(PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS) + this.nAddedDia - nUpPrice < 0)
		{
			return;	
		}
		
		// The cost only lowers nAddedDia here. PlayerPrefs is changed by it only when LevelEnd
		// saves.
		AddDia(-nUpPrice);
		targetUnit.UpgradeLevel += 1;
		
		// Only a shield unit changes the shield spread, so other units skip the recompute.
		if (targetUnit.IsShieldUnit) {
			this.SetupShield ();
		}
		
		this.uiManager.RefreshUnitUISlot ();
		this.uiManager.ShowUpgradeUnitOption (orgIndex);
	}
	
	/// <summary>
	/// Swaps the unit slot.
	/// </summary>
	/// <param name="firstSlot">First slot.</param>
	/// <param name="secondSlot">Second slot.</param>		
	public void SwapUnitSlot (Transform firstSlot, Transform secondSlot) {
		pathNavigation.SwapUnitT (firstSlot.GetComponent<UISlotClickEvent>().SlotIndex, secondSlot.GetComponent<UISlotClickEvent>().SlotIndex, true);
		this.uiManager.RefreshUnitUISlot ();
	}
	
	public void CreateUnit (Unit unit, int slotIndex) {
		pathNavigation.CreateUnit (unit, slotIndex);		
	}
	
	/// <summary>
	/// Null closes the sub UI. A unit icon opens the skill popup and shows the description for the
	/// unit's skillindex. The locale column is tried first (locale "KO" reads kodescription), then
	/// endescription, then engdescription, each only if the one before came back empty.
	/// </summary>
	public void SetSelectUIElement (Transform uiElement) {
		selectedUIElement = uiElement;
		
		if(uiElement == null)
		{
			this.uiManager.CloseSubUI ();
		}
		else if (uiElement.GetComponent<IngameUnitIcon>() != null)
		{
			IngameUnitIcon ingameUnitIcon = selectedUIElement.GetComponent<IngameUnitIcon>();
			string skillIndex = AutoXmlParser.Instance.getAttributeFind(ingameUnitIcon.unitObject.strUnitType, "index", ingameUnitIcon.unitObject.name, "skillindex");
			uiManager.skillPopup.SetActive(true);
			string itemDesc = AutoXmlParser.Instance.getAttributeFind("skill", "index", skillIndex, GameData.getLocale().ToLower() + "description" );
			if(itemDesc.Length <= 0)
			{
				itemDesc = AutoXmlParser.Instance.getAttributeFind("skill", "index", skillIndex, "endescription" );
			}
			if(itemDesc.Length <= 0)
			{
				itemDesc = AutoXmlParser.Instance.getAttributeFind("skill", "index", skillIndex, "engdescription" );
			}
			uiManager.skillPopup.GetComponentInChildren<UILabel> ().text = itemDesc;
			// Pairs with ResumeUIInSkillReady, which DeploySkill calls when the popup closes.
			this.uiManager.CloseUIInSkillReady ();
		}
	}
	
	public Transform GetSelectedUIElement() {
		return selectedUIElement;
	}

	//static functions
	private static Dictionary<string, int> sy;	// 사용하지 않는 변수
	
	/// <summary>
	/// Zero is ignored, so no toast appears. The UI shows the stored amount plus this stage's
	/// delta: with 500 stored, adding 30 and then 20 shows 530, then 550. PlayerPrefs is not
	/// written until LevelEnd.
	/// </summary>
	public void AddGold (int amount) {
		if (amount == 0) {
			return;
		}
		
		// 획득한 골드
		this.GoldReward += amount;
		this.nAddedGold += amount;
		int nCurGold = PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS, 0) + this.nAddedGold;
		this.uiManager.SetGold(nCurGold);		
		
		ShowRewardToast(amount, 0, 0);
	}
	
	/// <summary>
	/// Same pattern as AddGold. A negative amount lowers both nAddedDia and the shown total.
	/// </summary>
	public void AddDia (int amount) {
		if (amount == 0) {
			return;
		}
		
		// 획득한 다이아
		this.DiaReward += amount;
		this.nAddedDia += amount;
		int nCurDia = PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS, 0) + this.nAddedDia;
		this.uiManager.SetDia(nCurDia);		
		
		ShowRewardToast(0, amount, 0);
	}

	/// <summary>
	/// Same pattern as AddGold, applied to fuel.
	/// </summary>
	public void AddFuel (int amount) {
		if (amount == 0) {
			return;
		}

		// 획득한 연료
		this.FuelReward += amount;
		this.nAddedFuel += amount;
		int nCurFuel = PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL, 0) + this.nAddedFuel;
		this.uiManager.SetFuel(nCurFuel);		
		
		ShowRewardToast(0, 0, amount);
	}
	
	/// <summary>
	/// Returns only the saved amount, without this stage's nAddedDia, unlike the total AddDia shows
	/// and UpgradeUnit checks.
	/// </summary>
	public int GetDia()
	{
		return PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS, 0);
	}

	/// <summary>
	/// Refocus camera on Unit then Enable DragMode.
	/// </summary>
	/// <param name="focusUnit">Focus unit.</param>
	public void RefocusCameraOnUnit(bool disableDragMode = false, Unit focusUnit = null) {
		this.cameraFollow.enabled = true;
		
		// Enable Drag Mode
		if (disableDragMode) {
			
		}
		
		// A Unit's bool test is false for a destroyed Unity object, so a destroyed unit falls back
		// to the first unit.
		if (focusUnit) {
			this.cameraFollow.Target = pathNavigation.GetUnitT(focusUnit);
		} else {
			this.cameraFollow.Target = pathNavigation.GetFirstUnitT();
		}
	}

	/// <summary>
	/// Pushs current mode to stack.
	/// </summary>
	/// <param name="newMode">New mode.</param>
	public void PushModeStack(GameMode newMode) {
		// After every push or pop, Global.currentMode equals the top of the stack.
		this.gameModeStack.Push (newMode);
		Global.currentMode = newMode;
	}
	
	/// <summary>
	/// Pops current mode.
	/// </summary>
	public void PopModeStack() {
		// With one entry left, Pop empties the stack and Peek throws InvalidOperationException.
		if (this.gameModeStack.Count > 0) {
			this.gameModeStack.Pop ();
			Global.currentMode = this.gameModeStack.Peek ();
		}
	}

	/// <summary>
	/// Toggles the fast foward.
	/// </summary>
	public bool ToggleFastFoward() {
		// With FastFowardSpeed 2, game time runs twice as fast; toggling again restores 1. Returns
		// the new state.
		this.inFastFoward = !this.inFastFoward;

		if (this.inFastFoward) {
			Time.timeScale = this.FastFowardSpeed;
		} else {
			Time.timeScale = 1f;
		}
		
		return this.inFastFoward;
	}
	
	/// <summary>
	/// Gets the unit transform.
	/// </summary>
	/// <returns>The unit transform.</returns>
	/// <param name="index">Index.</param>
	public Unit GetUnitTransform(int index) {
		// Despite its name, this returns the Unit component in the slot, not a Transform.
		return this.pathNavigation.GetUnit(index);
	}

	/// <summary>
	/// Checks the total units.
	/// </summary>
	public void CheckTotalUnits() {
		// waiting for register new unit then check total units when Destroy(myself).
		StartCoroutine (CheckTotalUnitsRoutine ());
	}
	
	IEnumerator CheckTotalUnitsRoutine() {
		yield return new WaitForEndOfFrame();
		
		// Zero or fewer units at frame end ends the level as a loss. Otherwise the call does
		// nothing.
		if(GetTotalUnits() <= 0)
		{
			this.LevelEnd (false);
		}
	}
	
	/// <summary>
	/// Gets the total units.
	/// </summary>
	/// <returns>The total units.</returns>
	public int GetTotalUnits() {
		return this.pathNavigation.GetTotalUnits();
	}

	/// <summary>
	/// Setups the shield.
	/// </summary>
	public void SetupShield() {
		// Each shield unit at slot s gives its ExtraSP to s-1 and s+1, limited to 0 through
		// UnitSlot inclusive. Overlaps keep the larger value, and a slot never gets its own unit's
		// shield. Example: shield units at 1 (10) and 2 (4) give {0:10, 1:4, 2:10, 3:4}. Slots
		// with no adjacent shield unit are left out of the dictionary.
		int[] shieldUnitIndex = pathNavigation.GetShieldUnitIndex ().ToArray ();
		Dictionary<int, float> unitSP = new Dictionary<int, float> ();
		
		for(int i = 0; i < shieldUnitIndex.Length; i++) {
			float shield = pathNavigation.GetUnit(shieldUnitIndex[i]).ExtraSP;
			
			for(int j = Mathf.Max(0, shieldUnitIndex[i]-1); j <= Mathf.Min(shieldUnitIndex[i]+1, this.UnitSlot); j++) {
				if (j == shieldUnitIndex[i]) {
					if(!unitSP.ContainsKey(j)) {
						unitSP.Add(j, 0);
					}
            	} else if(!unitSP.ContainsKey(j)) {
					unitSP.Add(j, shield);
				} else {
					unitSP[j] = Mathf.Max(unitSP[j], shield);
				}
			}
		}
		
		this.pathNavigation.ActivateShield(unitSP);
	}
    #region Level Methods
    
	/// <summary>
	/// Saves the current stage as the last cleared stage.
	/// </summary>
	public void Next() {
		// Writes stageNum whether or not it is above the stored last cleared stage.
		PlayerPrefs.SetInt(GameData.SAVE_KEY_LASTCLEARSTAGE, this.stageNum);
	}
	
	/// <summary>
	/// Level Complete... You DID IT! 
	/// </summary>
	/// <param name="win">Win.</param>
	public void LevelEnd(bool win) {
		// A first clear (stageNum above the saved last cleared stage) adds goldreward1 to both
		// gold and score. A replay adds goldreward2 instead. Both branches then add this stage's
		// gold, diamond and fuel deltas. Example: 1000 stored gold, goldreward1 of 200 and
		// nAddedGold of 50 give 1250.
		if (win) {
			AudioManager.instance.Play2DSoundFX(winSound);

			int lastClearStage = PlayerPrefs.GetInt(GameData.SAVE_KEY_LASTCLEARSTAGE, 0);
			
			pathNavigation.StopAllUnitAni();
			
			if(stageNum > lastClearStage) {//최종 클리어 스테이지 보다 많은 스테이지를 클리어 시킴
				int goldreward1 = int.Parse(AutoXmlParser.Instance.getXmlAttributeIndexItem("stagesetup", (stageNum-1), "goldreward1"));
				PlayerPrefs.SetInt (GameData.SAVE_KEY_GOLDS, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS)+goldreward1 );
				this.uiManager.EndUpdateRepeating();	// stop save score or gold function.
				
				// 클리어 보상 적립	
				
				PlayerPrefs.SetInt (GameData.SAVE_KEY_GOLDS, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS) + nAddedGold );	
				PlayerPrefs.SetInt (GameData.SAVE_KEY_DIAMONDS, PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS) + nAddedDia);
				PlayerPrefs.SetInt(GameData.SAVE_KEY_FUEL, PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL) + nAddedFuel );
				PlayerPrefs.SetInt(GameData.SAVE_KEY_SCORE, PlayerPrefs.GetInt(GameData.SAVE_KEY_SCORE)+goldreward1);
				PlayerPrefs.SetInt (GameData.SAVE_KEY_LASTCLEARSTAGE, stageNum);

				// 지역 클리어
				if(stageNum >= 50)
				{
					PlayerPrefs.SetInt (GameData.SAVE_KEY_LASTCLEARMAP, 5); // mars
					GameData.Instance.GetComponent<PlayserviceSupport>().UnlockArchive("ACHIEVEMENT_ID_MAP_5");
				}
				else if(stageNum >= 40)
				{
					PlayerPrefs.SetInt (GameData.SAVE_KEY_LASTCLEARMAP, 4);
					GameData.Instance.GetComponent<PlayserviceSupport>().UnlockArchive("ACHIEVEMENT_ID_MAP_4");
				}
				else if(stageNum >= 30)
				{
					PlayerPrefs.SetInt (GameData.SAVE_KEY_LASTCLEARMAP, 3);
					GameData.Instance.GetComponent<PlayserviceSupport>().UnlockArchive("ACHIEVEMENT_ID_MAP_3");
				}
				else if(stageNum >= 20)
				{
					PlayerPrefs.SetInt (GameData.SAVE_KEY_LASTCLEARMAP, 2);
					GameData.Instance.GetComponent<PlayserviceSupport>().UnlockArchive("ACHIEVEMENT_ID_MAP_2");
				}
				else if(stageNum >= 10)
				{
					PlayerPrefs.SetInt (GameData.SAVE_KEY_LASTCLEARMAP, 1);
					GameData.Instance.GetComponent<PlayserviceSupport>().UnlockArchive("ACHIEVEMENT_ID_MAP_1");
				}
				
				// The submitted score is the saved total after this clear's reward was added.
				GameData.Instance.GetComponent<PlayserviceSupport>().SubmitScore (PlayerPrefs.GetInt (GameData.SAVE_KEY_SCORE));
			}
			else { //최종 클리어 스테이지보다 같거나 작은 스테이지 클리어 시킴
				// A replay leaves the last cleared stage and the cleared map unchanged.
				int goldreward2 = int.Parse(AutoXmlParser.Instance.getXmlAttributeIndexItem("stagesetup", (stageNum-1), "goldreward2"));
				
				PlayerPrefs.SetInt (GameData.SAVE_KEY_GOLDS, PlayerPrefs.GetInt (GameData.SAVE_KEY_GOLDS)+goldreward2);
				this.uiManager.EndUpdateRepeating();	// stop save score or gold function.
				
				// 클리어 보상 적립	

				PlayerPrefs.SetInt (GameData.SAVE_KEY_GOLDS, PlayerPrefs.GetInt (GameData.SAVE_KEY_GOLDS) + nAddedGold );
				PlayerPrefs.SetInt (GameData.SAVE_KEY_DIAMONDS, PlayerPrefs.GetInt (GameData.SAVE_KEY_DIAMONDS) + nAddedDia );
				PlayerPrefs.SetInt(GameData.SAVE_KEY_FUEL, PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL) + nAddedFuel );
				PlayerPrefs.SetInt (GameData.SAVE_KEY_SCORE, PlayerPrefs.GetInt (GameData.SAVE_KEY_SCORE) + goldreward2);
				
				GameData.Instance.GetComponent<PlayserviceSupport>().SubmitScore (PlayerPrefs.GetInt (GameData.SAVE_KEY_SCORE));
			}
			
			// Completed mark
			this.uiManager.ShowCompletedScreen (win);
		}
		else {
			// A loss saves nothing, so this stage's gold, diamond and fuel deltas are dropped,
			// including diamonds spent on upgrades.
			AudioManager.instance.Play2DSoundFX(loseSound);
			// Failed mark
			this.uiManager.ShowCompletedScreen(win);
		}
	}
	
    #endregion
	
	/// <summary>
	/// Does nothing when no label is assigned. Once shown, the label stays active.
	/// </summary>
	public void ShowCommonText (string strText) {
		if(commonText != null) {
			commonText.gameObject.SetActive(true);
			commonText.text = strText;
		}
	}
	
	/// <summary>
	/// Only the first positive amount is shown, checked in the order diamonds, gold, fuel. The
	/// label moves 13 units left per extra digit, up to five digits, then 10 right: 250 gold has
	/// three digits, so m_xpos is -26 and the label's x is -16. With no positive amount the toast
	/// still activates and the label's x becomes 10.
	/// </summary>
	public void ShowRewardToast( int nGoldReward, int nDiaReward, int nFuelReward )
	{
		rewardToast.gameObject.SetActive(true);
		
		int m_xpos = 0;
		if( nDiaReward > 0 )
		{
			if( nDiaReward >= 10000 ){ m_xpos = -52; }
			else if( nDiaReward >= 1000 ){ m_xpos = -39; }
			else if( nDiaReward >= 100 ){ m_xpos = -26; }
			else if( nDiaReward >= 10 ){ m_xpos = -13; }
			else{ m_xpos = 0; }
			
			rewardToast.sprIcon.spriteName = "Diamon";
			rewardToast.sprIcon.MakePixelPerfect();
			rewardToast.lblText.text = "x" + nDiaReward;
		}
		else if( nGoldReward > 0 )
		{
			if( nGoldReward >= 10000 ){ m_xpos = -52; }
			else if( nGoldReward >= 1000 ){ m_xpos = -39; }
			else if( nGoldReward >= 100 ){ m_xpos = -26; }
			else if( nGoldReward >= 10 ){ m_xpos = -13; }
			else{ m_xpos = 0; }
			
			rewardToast.sprIcon.spriteName = "Gold";
			rewardToast.sprIcon.MakePixelPerfect();
			rewardToast.lblText.text = "x" + nGoldReward;
		}
		else if( nFuelReward > 0 )
		{
			if( nFuelReward >= 10000 ){ m_xpos = -52; }
			else if( nFuelReward >= 1000 ){ m_xpos = -39; }
			else if( nFuelReward >= 100 ){ m_xpos = -26; }
			else if( nFuelReward >= 10 ){ m_xpos = -13; }
			else{ m_xpos = 0; }
			
			rewardToast.sprIcon.spriteName = "Fuel";
			rewardToast.sprIcon.MakePixelPerfect();
			rewardToast.lblText.text = "x" + nFuelReward;
		}
		Vector3 tempVec = rewardToast.lblText.transform.localPosition;
		tempVec.x = m_xpos+10;
		rewardToast.lblText.transform.localPosition = tempVec;
	}
	
	// 스킬 성공했음!
	bool bIsSkillCloseOver = false;
	/// <summary>
	/// Blocks DeploySkill until the button is next released, when Update clears the flag. Also logs
	/// the new value.
	/// </summary>
	public void SetIsSkillCloseOver()
	{
		this.bIsSkillCloseOver = true;
		Debug.Log("bIsSkillCloseOver=" + this.bIsSkillCloseOver);
	}	
	
	// 카메라를 흔들리게 만들어 준다
	public void CameraShake()
	{
		// Plays the default clip of the first Animation on the camera's object or its parents.
		// With none found, nothing happens.
		Animation cameraAni = cameraFollow.transform.GetComponentInParent<Animation>();
		if( cameraAni != null )
		{
			cameraAni.Play();
		}
	}
	
	// 대쉬 카메라 연출
	public void StartCameraRotateEffect()
	{
		// Calls the step every 0.05 seconds of scaled time, starting now, until the step cancels
		// itself.
		this.InvokeRepeating("CameraRotateEffectCorutine", 0f, 0.05f);
	}
		
	void CameraRotateEffectCorutine()
	{
		// Each step tilts the camera 2.25 degrees toward 45 on x, clamps at 45, and moves it 1
		// unit back on local z. From 60, the 7th step reaches 44.25 and is clamped to 45, so the
		// effect takes 7 steps and moves 7 units. A camera already at 45 or below moves once and
		// stops.
		Vector3 tempAngle = uiManager.MainCamera.transform.localEulerAngles;
		Vector3 tempPosition = uiManager.MainCamera.transform.localPosition;
		if( tempAngle.x > 45.0f )
		{
			tempAngle.x -= 2.25f;
			if( tempAngle.x <= 45.0f)
			{
				tempAngle.x = 45.0f;
			}
		}
		
		tempPosition.z -= 1f;
		
		uiManager.MainCamera.transform.localEulerAngles = tempAngle;
		uiManager.MainCamera.transform.localPosition = tempPosition;
		
		if( tempAngle.x <= 45.0f )
		{
			CancelInvoke("CameraRotateEffectCorutine");
		}		
	}
}

/// <summary>
/// Serializable so Unity can store it in Inspector fields. The float constructor truncates toward
/// zero: (2.9, -1.7) gives (2, -1).
/// </summary>
[System.Serializable]
public struct Coordinate {
	public int x;
	public int y;

	public Coordinate(int x, int y) {
		this.x = x;
		this.y = y;
	}

	public Coordinate(float x, float y) {
		this.x = (int)x;
		this.y = (int)y;
	}
}
