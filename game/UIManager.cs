/*
 * Runs the in-game HUD as a scene singleton. It wires cameras and canvases, builds unit icons and
 * the unit shop from saved player prefs and game settings, and polls currency once per second.
 * Button handlers go through RefreshUI, which flips a per-GameMode flag, pushes or pops the
 * GameManager mode stack, swaps groups of UI objects on or off, and applies each mode's effect,
 * such as pausing time or showing the tactical view. Most visual changes run as coroutines: fades,
 * slides, size toggles, count-ups and typewriter dialogue. Several of these set the shared
 * inTransition flag, and RefreshUI ignores clicks until it is cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// MonoBehaviour whose Awake stores itself in the static instance field, so the last UIManager to
/// wake is the one other code reaches.
/// </summary>
public class UIManager : MonoBehaviour
{
    [Header("Camera")]
    public Camera MainCamera;
    public Camera HUDCamera;
    /// <summary>
    /// Added to the camera's current y by TransitionCameraHeight to give the raised target height.
    /// </summary>
    [Tooltip("Amount of height to add when entering tactical mode")]
    public float CameraTacticHeight = 10;
    [Tooltip("Speed when increasing the tactical height")]
    public float CameraTacticSpeed = 50;
    /// <summary>
    /// Set as the main camera background on entering Tactic mode; defaultCameraBGColor is put back
    /// on leaving it.
    /// </summary>
    public Color CameraTacticBGColor = Color.black;

    [Header("Sound")]
    public AudioClip GUIClickSFX;

    [Header("Canvas")]
    public Canvas OverlayCanvas;
    public Canvas HUDCanvas;

    [Header("HUD Status")]
    public GameObject GoldTextValue;
    public GameObject DiaTextValue;
    public GameObject FuelTextValue;
    public GameObject GamePointsR;
    public GameObject UnitSelectionR;   // 유닛 슬롯에 선택된 유닛 구입및 업그레이드 창
    public GameObject UnitOptionR;
    public GameObject AbilitySetR;      // 유닛 아이콘, HP 바, 트림 스킬 버튼
    public GameObject OptionScreenR;
    public GameObject FastFowardR;
    /// <summary>
    /// Its UISprite switches between "TACT_ON" and "TACT" as Tactic mode is entered and left.
    /// </summary>
    public GameObject TacticR;
    [Header("Result Screen")]
    public CanvasGroup ResultScreenR;
    /// <summary>
    /// ShowCompletedScreenRoutine sets its ClickEvent to LevelCompleted or LevelFailed and fires
    /// OnClick before the result animation starts.
    /// </summary>
    public UIClickEvent completedEvent;
    [Header("Message")]
    public CanvasGroup MessageR;
    [Header("Dialogue")]
    public CanvasGroup DialogueBoxR;
    public DialogueBox DialogueScript;
    [Header("Background Blur")]
    public CanvasGroup BackgroundBlurR;
    /// <summary>
    /// BlurOpacity and BlurSpeed are overwritten with the EndGame values when the result screen
    /// opens.
    /// </summary>
    public float BlurOpacity = 0.7f;
    public float BlurSpeed = 5;
    public float BlurOpacityEndGame = 0.8f;
    public float BlurSpeedEndGame = 2;

    [Header("Unit UI Slot")]
    public StandardUI[] UnitUISlot;
    
    [Header("Unit Status")]
    public Transform UnitStat;
    /// <summary>
    /// Used for an HP bar whose health ratio is above 0.3; UnHealthyColor is used at or below that.
    /// </summary>
    public Color HealthyColor = Color.green;
    public Color UnHealthyColor = Color.red;
    public Color ShieldColor = Color.green;

    [Header("Stat Colors")]
    public Color PositiveStatColor;
    public Color RegularStatColor;
    public Color NegativeStatColor;
    [HideInInspector]
    public Vector2 unitOptionOpenSize;
    [HideInInspector]
    public Vector2 unitOptionClosedSize;

    [Header("HUD")]
    public float OffsetUIAmount = 30;
    public bool ShowObjectiveInTactic = true;
    /// <summary>
    /// Seconds between characters in the dialogue typewriter effect. EndTextDelay is the pause
    /// after each line, and EndDialogueDelay is the pause before the box fades out.
    /// </summary>
    public float TextDisplaySpeed = 0.045f;
    public float EndTextDelay = 1.5f;
    public float EndDialogueDelay = 3f;

    [Header("Indicator")]
    public Transform Indicator;

    [Header("Active Ability")]
    [Tooltip("Amount of space [m] between ground and active ability. (To prevent the ability from appearing inside the ground)")]
    public float AbilityElevation = 0.05f;
#pragma warning disable 0649
		public delegate void UpdateUI();
		public UpdateUI updateUI;
#pragma warning restore 0649
    /// <summary>
    /// One toggle per GameMode value, indexed by the enum's int value. Awake sizes it from the
    /// number of enum names, so every cast mode must fall below that count.
    /// </summary>
    private bool[] uiActive;
    /// <summary>
    /// Clones of the shop item template, filled in reverse order of gameSettings.Units by
    /// SetupUnitShop and read by ShowBuyUnitOption.
    /// </summary>
    private Transform[] availableUnitPurchase;
    /// <summary>
    /// Tint applied to a slot's unit icon when the unit has a sprite.
    /// </summary>
    private Color iconColor = new Color(0.53f, 0.86f, 1f);
    // Handle enabled and disabled UI to restore them back when game-mode change
    private HashSet<GameObject> activatedUI = new HashSet<GameObject>();
    /// <summary>
    /// RefreshUI records objects that were already in the requested state when a mode was entered,
    /// so leaving the mode does not flip them back.
    /// </summary>
    private HashSet<GameObject> deactivatedUI = new HashSet<GameObject>();
    // Store current active ability
    private Dictionary<Unit, AbilityAttribute> activeAbilityAttribute = new Dictionary<Unit, AbilityAttribute>();

    /// <summary>
    /// Read from the main camera in Awake and restored when Tactic mode is left.
    /// </summary>
    private Color defaultCameraBGColor;
    /// <summary>
    /// Kept in step with the navigation agents: after a reorder, UnitIcons[i] pairs with
    /// PathNavigation.getNavAgents(i).
    /// </summary>
    public IngameUnitIcon[] UnitIcons;
    /// <summary>
    /// Set by slide, fade and size coroutines. While it is true, RefreshUI returns at once.
    /// </summary>
    private bool inTransition;
    public bool InTransition { get { return inTransition; } }
    // Reference
    private CameraFollow cameraFollow;
    private GameManager gameManager;
    private PathManager pathManager;
    private PathNavigation pathNavigation;
    private PoolManager poolManager;
    // Singleton
    public static UIManager instance;

	public GameObject  skillPopup;									// 유닛 스킬 팝업
	public GameObject[]	skillCloseObjects;							// 유닛 스킬 팝업이 출력되는 동안 정지 되어야 할 오브젝트
	public GameObject[]	systemPopupCloseObjects;						// 시스템 팝업이 출력되는 동안 정지 되어야 할 오브젝트
	/// <summary>
	/// Object shown by OpenHelpWindow and hidden by CloseHelpWindow; it must carry a HelpWindow
	/// component.
	/// </summary>
	public GameObject	helpWindow;

    /// <summary>
    /// Runs before any Start or Initialize call. It puts panels into their hidden starting state
    /// and sizes the per-mode toggle array.
    /// </summary>
    void Awake()
    {
        instance = this;

        // Initialize default cameras
        if (MainCamera == null) { MainCamera = Camera.main; }
        // The camera's starting background is kept so Tactic mode can restore it.
        if (MainCamera != null)
        {
            defaultCameraBGColor = MainCamera.backgroundColor;
        }

        // Assign worldCamera
        if (OverlayCanvas != null && OverlayCanvas.worldCamera == null && MainCamera != null)
        {
            // Only fills in a canvas camera that is not set yet. A camera assigned in the scene is
            // left as it is.
            OverlayCanvas.worldCamera = MainCamera;
        }
        if (HUDCanvas != null && HUDCanvas.worldCamera == null && HUDCamera != null)
        {
            HUDCanvas.worldCamera = HUDCamera;
        }

        // Disable UI container if they're not required to be enabled on start
        if (BackgroundBlurR != null)
        {
            BackgroundBlurR.alpha = 0;
            BackgroundBlurR.gameObject.SetActive(false);
        }
        if (UnitSelectionR != null)
        {
            // Shifted down by OffsetUIAmount before it is hidden.
            UnitSelectionR.transform.position -= new Vector3(0, OffsetUIAmount, 0);
            UnitSelectionR.SetActive(false);
        }
        if (UnitOptionR != null)
        {
            RectTransform optionRect = UnitOptionR.GetComponent<RectTransform>();

            // Example: an authored size of (300, 200) gives an open size of (300, 200) and a
            // closed size of (300, 0). The panel starts collapsed at the closed size.
            Vector2 size = optionRect.sizeDelta;
            unitOptionOpenSize = size;
            size.y = 0;
            unitOptionClosedSize = size;
            optionRect.sizeDelta = size;
        }
        if (OptionScreenR != null)
        {
            OptionScreenR.SetActive(false);
        }
        if (ResultScreenR != null)
        {
            ResultScreenR.alpha = 0;
            ResultScreenR.gameObject.SetActive(false);
        }
        if (DialogueBoxR != null)
        {
            DialogueBoxR.alpha = 0;
            DialogueBoxR.gameObject.SetActive(false);
        }

        // Every mode starts inactive, so the first RefreshUI call for a mode enters it.
        uiActive = new bool[System.Enum.GetNames(typeof(GameMode)).Length];
    }

    /// <summary>
    /// Called with the level's settings to reset the message box, build the unit icons, the shop
    /// and the slot bar in that order, and load the option screen from saved preferences.
    /// SetupUnitIcon resolves its own manager references, so this can run before Start has cached
    /// them.
    /// </summary>
    public void Initialize(GameSettings gameSettings, string objectiveText)
    {
        // Disable message
        if (this.MessageR != null)
        {
            this.MessageR.GetComponent<StandardUI>().PrimaryText.text = string.Empty;
            this.MessageR.GetComponent<StandardUI>().SecondaryText.text = string.Empty;
            this.MessageR.alpha = 0;
            this.MessageR.gameObject.SetActive(false);
        }
        SetupUnitIcon(gameSettings);
        SetupUnitShop(gameSettings);
        RefreshUnitUISlot();
		// The check reads this.OptionScreenR and instance.OptionScreenR. Both name the same object
		// once Awake has set instance to this component.
		if (this.OptionScreenR != null && instance.OptionScreenR.GetComponent<StandardUI> () != null) {
			// A missing key gives -5 for each volume, and that value goes straight to the slider.
			float fMusicVol = PlayerPrefs.GetFloat (GameData.SAVE_KEY_MUSICVOL, -5);
			float fSoundVol = PlayerPrefs.GetFloat (GameData.SAVE_KEY_SOUNDVOL, -5);
			// bool.Parse accepts only "True" or "False" (case-insensitive). Any other stored
			// string throws FormatException; a missing key reads as "False".
			bool bIsVibeOn = bool.Parse (PlayerPrefs.GetString (GameData.SAVE_KEY_VIBRATION, "False"));
			Debug.Log ("fMusicVol=" + fMusicVol + ",fSoundVol=" + fSoundVol + ",bIsVibeOn=" + bIsVibeOn);
			OptionScreenR.GetComponent<StandardUI> ().PrimarySlider.value = fMusicVol;
			OptionScreenR.GetComponent<StandardUI> ().SecondarySlider.value = fSoundVol;
			if (OptionScreenR.GetComponent<StandardUI> ().PrimaryObject.GetComponent<Toggle> () != null) {
				OptionScreenR.GetComponent<StandardUI> ().PrimaryObject.GetComponent<Toggle> ().isOn = bIsVibeOn;
			}
		}
    }

    /// <summary>
    /// Caches the manager singletons, hides the unit stat and indicator templates so only their
    /// clones appear, and starts the currency polling.
    /// </summary>
    private void Start()
    {
        cameraFollow = CameraFollow.instance;
        gameManager = GameManager.instance;
        pathManager = PathManager.instance;
		pathNavigation = PathNavigation.instance;
        poolManager = PoolManager.instance;
        // Disable and create available UI element
        if (UnitStat != null)
        {
            UnitStat.gameObject.SetActive(false);
        }
        if (Indicator != null)
        {
            Indicator.gameObject.SetActive(false);
        }
        // Update gold, dia, fuel with new value to display

        InvokeRepeating("UpdateGoods", 0, 1);
    }

    // Task Definition - 재화가 네이티브 스크립팅에서 업데이트될 경우,
    //                  게임 UI에도 업데이트 된 수치를 보여줄 수 있도록 한다.
    public void UpdateGoods()
    {
        // Each shown value is the saved balance plus the amount earned this session. Example: a
        // saved gold of 1200 plus nAddedGold of 300 gives SetGold(1500), which shows "1,500".
        SetGold(PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS, 0) + GameManager.instance.nAddedGold);
        SetDia(PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS, 0) + GameManager.instance.nAddedDia);
        SetFuel(PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL, 0) + GameManager.instance.nAddedFuel);
    }

    public void EndUpdateRepeating()
    {
        // Stops the polling, then refreshes once more so the labels show the final values.
        CancelInvoke("UpdateGoods");
        UpdateGoods();
    }

    private void SetupUnitShop(GameSettings gameSettings)
    {
        // The shop item template sits under UnitOptionR's SecondaryObject, at that object's
        // PrimaryObject.
        Transform itemSlot = this.UnitOptionR.GetComponent<StandardUI>().SecondaryObject.GetComponent<StandardUI>().PrimaryObject.transform;
        availableUnitPurchase = new Transform[gameSettings.Units.Length];
        // i counts up while j counts down, so the shop lists units in reverse. Example with 3
        // units: item 0 shows Units[2], item 1 shows Units[1], and item 2 shows Units[0].
        for (int i = 0, j = availableUnitPurchase.Length - 1; i < availableUnitPurchase.Length; i++, j--)
        {
            availableUnitPurchase[i] = CreateUnitOptionItem(itemSlot);
            StandardUI unitUI = availableUnitPurchase[i].GetComponent<StandardUI>();
            // PrimaryObject is pointed at the unit itself so ShowBuyUnitOption can read that
            // unit's Price from the item.
            unitUI.PrimaryObject = gameSettings.Units[j].gameObject;
            unitUI.PrimaryImage.sprite = gameSettings.Units[j].Icon;
            unitUI.PrimaryText.text = gameSettings.Units[j].Name;
            unitUI.SecondaryText.text = string.Format("{0}$", gameSettings.Units[j].Price);
            List<float> unitStats = gameSettings.Units[j].GetRegularStat();
            // The item's AltText must have at least as many entries as the unit has regular stats.
            for (int k = 0; k < unitStats.Count; k++)
            {
                unitUI.AltText[k].text = unitStats[k].ToString();
            }
        }
        // The template is hidden after cloning. The clones keep the active state they had when
        // they were created.
        itemSlot.gameObject.SetActive(false);
    }

    public StandardUI CreateUnitStat()
    {
        // The UnitStat template is deactivated in Start, so each clone is activated here. It also
        // takes the template's parent, rotation and scale.
        StandardUI unitUI = Instantiate(UnitStat).GetComponent<StandardUI>();
        unitUI.transform.rotation = UnitStat.rotation;
        unitUI.transform.SetParent(UnitStat.transform.parent);
        unitUI.transform.localScale = UnitStat.localScale;
        unitUI.gameObject.SetActive(true);
        return unitUI;
    }

    public StandardUI CreateIndicator(Transform target, Color color)
    {
        // Clones the indicator template, tints its image, binds its Indicator component to the
        // target and returns it inactive, so the caller decides when to show it.
        StandardUI indicatorUI = Instantiate(Indicator).GetComponent<StandardUI>();
        indicatorUI.PrimaryImage.color = color;
        indicatorUI.transform.rotation = Indicator.rotation;
        indicatorUI.transform.SetParent(Indicator.transform.parent);
        indicatorUI.transform.localScale = Indicator.localScale;
        indicatorUI.GetComponent<Indicator>().Initialize(target);
        indicatorUI.gameObject.SetActive(false);
        return indicatorUI;
    }

    public void PlaceUnitBar(Vector3 UnitPos, Transform UnitBar)
    {
        // Vector3 is a value type, so only the local copy moves. Example: a unit at (4, 0, 10)
        // puts the bar at (4, 2, 11.5).
        UnitPos.z += 1.5f;
        UnitPos.y += 2f;
        UnitBar.position = UnitPos;
    }

    public void PlaceIndicator(Vector3 Position, Transform IndicatorUI)
    {
        // Allocate indicator to prefab position
        IndicatorUI.position = Position;
    }

    public void ShowMessage(string header, string message, int duration = 5)
    {
        // Each call runs its own coroutine. Overlapping messages overwrite each other's text but
        // fade independently.
        StartCoroutine(ShowMessageRoutine(header, message, duration));
    }
    private IEnumerator ShowMessageRoutine(string header, string message, int duration)
    {
        // Fades in at speed 3 (about a third of a second, unscaled), waits duration seconds of
        // scaled time, then fades out.
        StandardUI messageUI = MessageR.GetComponent<StandardUI>();
        messageUI.PrimaryText.text = header;
        messageUI.SecondaryText.text = message;
        AlphaTransition(MessageR, 1, 3);
        yield return new WaitForSeconds(duration);
        AlphaTransition(MessageR, 0, 3);
    }

    public void SetGold(int amount)
    {
        if (GoldTextValue == null) { return; }

        // The "#,###" format turns zero into an empty string, so zero and negative amounts are
        // written as "0" instead. Example: 1234567 shows as "1,234,567" using the current
        // culture's group separator.
        if (amount <= 0)
        {
            GoldTextValue.GetComponent<UILabel>().text = "0";
            return;
        }

        GoldTextValue.GetComponent<UILabel>().text = string.Format("{0:#,###}", amount);
    }
    // Set diamond
    public void SetDia(int amount)
    {
        if (DiaTextValue == null) { return; }

        if (amount <= 0)
        {
            DiaTextValue.GetComponent<UILabel>().text = "0";
            return;
        }
        DiaTextValue.GetComponent<UILabel>().text = string.Format("{0:#,###}", amount);
    }

    public void SetFuel(int amount)
    {
        if (FuelTextValue == null) { return; }

        if (amount <= 0)
        {
            FuelTextValue.GetComponent<UILabel>().text = "0";
            return;
        }
        FuelTextValue.GetComponent<UILabel>().text = string.Format("{0:#,###}", amount);
    }

    public GameObject GetCollectableAbility(Unit unit)
    {
        // Returns null for any unit that SetupUnitIcon did not register.
        if (activeAbilityAttribute.ContainsKey(unit))
        {
            return activeAbilityAttribute[unit].AbilityCollectable;
        }
        return null;
    }

    // Change the skill UI into the actual ability on the field
    public void ActivateSkill(Transform skillUI, Unit unitObject)
    {
        // Spends the ability's SP cost and starts its delay. The field effect and the cooldown
        // then run as two separate coroutines.
        unitObject.SP -= unitObject.AbilityAttribute.skillConsume;
        unitObject.skill_Delay = unitObject.AbilityAttribute.skillDelay;
        StartCoroutine(TransitionAbility(skillUI, unitObject.AbilityAttribute));
        StartCoroutine(SkillCooldown(unitObject));
		// Snaps the ability set panel back to its local origin.
		AbilitySetR.transform.localPosition = Vector3.zero;
	}
    // Animate and spawn ability
    IEnumerator TransitionAbility(Transform abilityUI, AbilityAttribute abilityAttribute)
    {
        // The skill UI object carries an ActiveAbility component, which supplies the particle
        // object, the fill image and the trigger collider.
        ActiveAbility ui = abilityUI.GetComponent<ActiveAbility>();

        #region Particle
        ParticleSystem abilityField = null;
        // Enable particle
        if (ui.PrimaryObject != null && ui.PrimaryObject.GetComponent<ParticleSystem>() != null)
        {
            // Get the ability particle
            abilityField = ui.PrimaryObject.GetComponent<ParticleSystem>();
            // Enable particle
            var _emission = abilityField.emission;
            // Emission is switched on here and turned off near the end of the fill, so remaining
            // particles can die out before the object is despawned.
            _emission.enabled = true;
        }
        #endregion Particle

        // The collider starts at zero radius and then follows the visual size, so the area of
        // effect grows with the graphic.
        SphereCollider spCol = ui.Initialize(abilityAttribute);
        spCol.radius = 0;
        spCol.enabled = true;

        #region Size Transition
        float sizeTransition = 0;
        RectTransform rectT = abilityUI.GetComponent<RectTransform>();
        rectT.sizeDelta = Vector2.zero;
        #endregion Size Transition

        #region Particle Size
        ParticleSystem[] particles = abilityUI.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; i++)
        {
            // Every child particle system's start size is set to AbilitySize.x.
            particles[i].startSize = abilityAttribute.AbilitySize.x;
        }
        #endregion Particle Size

        float fillTransition = 0;
        // The fill drains over Duration seconds of play time. Example: a Duration of 4 gives 0.25
        // per second, so the loop ends after about 4 seconds spent in Play mode.
        float relativeDuration = 1 / abilityAttribute.Duration;
        while (fillTransition <= 1f)
        {
            // Nothing advances while the game is in any mode other than Play, so the ability
            // freezes during pause or tactical view.
            while (Global.currentMode != GameMode.Play)
            {
                yield return null;
            }

            if (sizeTransition <= 1)
            {
                // Lerps from the current size with a rising t, so growth eases in and t passes 1
                // after about 0.5 s. The collider radius is half the height; for example, an
                // AbilitySize of (6, 6) ends at radius 3.
                rectT.sizeDelta = Vector2.Lerp(rectT.sizeDelta, abilityAttribute.AbilitySize, sizeTransition += 2 * Time.deltaTime);
                spCol.radius = rectT.sizeDelta.y / 2;
            }
            // The fill image runs from 1 to 0 as fillTransition goes from 0 to 1.
            ui.PrimaryImage.fillAmount = Mathf.Lerp(1, 0, fillTransition += relativeDuration * Time.deltaTime);

            // Disable particle when 85% transition
            if (fillTransition > 0.85f && abilityField != null)
            {
                var _emission = abilityField.emission;
                _emission.enabled = false;
            }
            yield return null;
        }

        // The trigger is switched off and tracked units are released before the shrink, so nothing
        // is affected while the graphic disappears.
        spCol.enabled = false;
        ui.RemoveAllUnit();
        // sizeTransition counts down from just above 1 at 2 per second, so the shrink takes about
        // half a second of play time.
        while (sizeTransition >= 0)
        {
            while (Global.currentMode != GameMode.Play)
            {
                yield return null;
            }
            rectT.sizeDelta = Vector2.Lerp(Vector2.zero, abilityAttribute.AbilitySize, sizeTransition -= 2 * Time.deltaTime);
            yield return null;
        }

        // If particle exist
        if (abilityField != null)
        {
            // Wait until no particle exist
            while (abilityField.particleCount != 0)
            {
                yield return null;
            }
        }

        // Returned to the PoolManager instead of being destroyed.
        poolManager.Despawn(abilityUI);

        yield break;
    }
    // Skill Icon Dim
    IEnumerator SkillCooldown(Unit unitObject)
    {
        float relativeDuration = 1 / unitObject.skill_Delay_Max;
        // Counts skill_Delay down only during Play mode, so the cooldown pauses with the game.
        while (unitObject.skill_Delay > 0)
        {
            while (Global.currentMode != GameMode.Play)
            {
                yield return null;
            }
            unitObject.skill_Delay -= Time.deltaTime;
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// Handles an icon dragged downward to local y fYPos. It chooses a target slot among the other
    /// icons whose unit is alive, moves the dragged icon into that slot, and shifts the icons in
    /// between back by one. It then rebinds every unit to the navigation agent at its new index. It
    /// returns true when the order changed.
    /// </summary>
    public bool ReorderUnitIconDragDown(IngameUnitIcon icon, float fYPos)
    {
        LinkedList<IngameUnitIcon> otherIcons = new LinkedList<IngameUnitIcon>();
        for (int i = 0; i < UnitIcons.Length; ++i)
        {
            if (UnitIcons[i] == null) continue;
            if (UnitIcons[i] == icon) continue;
			if (UnitIcons[i].unitObject == null) continue;
            if (UnitIcons[i].unitObject.HP <= 0) continue;

            otherIcons.AddLast(UnitIcons[i]);
        }

        Transform trnSeleted = null;
        foreach (var v in otherIcons)
        {
            if (v == icon) continue;
            // Keeps the last icon in array order whose slot lies at or above fYPos.
            if (fYPos <= v.transform.parent.transform.localPosition.y)
            {
                trnSeleted = v.transform.parent;
            }
        }

        // A downward drag is refused when the chosen slot is higher than the dragged icon's
        // current slot.
        if (trnSeleted != null && trnSeleted.transform.localPosition.y > icon.transform.parent.localPosition.y) 
            return false;

        if (trnSeleted != null)
        {
            // Transform 순서 저장
            Transform[] arrTransform = new Transform[UnitIcons.Length];
            // The slot transforms are saved in their current order. Icons then move between them
            // while the slots themselves stay in place.
            for (int i = 0; i < UnitIcons.Length; ++i)
            {
                arrTransform[i] = UnitIcons[i].transform.parent;
            }

            // UnitIcons 순서 재배치
            for (int i = UnitIcons.Length - 1; i >= 0; --i)
            {
                // Entries without a unit are skipped while searching for the target slot.
                if (UnitIcons[i].unitObject == null) continue;
                if (UnitIcons[i].transform.parent == trnSeleted)
                {
                    IngameUnitIcon tmp = UnitIcons[i];
                    // Example: with [A, B, C, D], dragging A onto C's slot gives i = 2, so [2] = A
                    // and tmp = C. Then [1] = C with tmp = B, and [0] = B with tmp = A, which
                    // stops the loop. The result is [B, C, A, D].
                    UnitIcons[i] = icon;

                    for (int k = i - 1; k >= 0; --k)
                    {
                        var swap = UnitIcons[k];
                        UnitIcons[k] = tmp;
                        tmp = swap;
                        if (tmp == icon) break;
                    }

                    break;
                }
            }


            // Transform 순서 재배치
            for (int i = 0; i < UnitIcons.Length; ++i)
            {
                // Every entry must hold an icon with a unit here. Each icon goes back under the
                // slot saved at its index, and each nav agent takes the unit at the same index,
                // with that unit reparented under the agent and its rotation reset.
                UnitIcons[i].transform.parent = arrTransform[i];
                UnitIcons[i].transform.localPosition = Vector3.zero;
				PathNavigation.instance.getNavAgents(i).unit = UnitIcons [i].unitObject;
				UnitIcons [i].unitObject.transform.parent = PathNavigation.instance.getNavAgents(i).transform;
				UnitIcons [i].unitObject.transform.localEulerAngles = Vector3.zero;
                UnitIcons[i].unitObject.IsOffsetMove = true;
            }

            return true; ;
        }

        return false;
    }

    /// <summary>
    /// Mirror of the downward case for an icon dragged upward. The target slot is found from the
    /// other way, and the in-between icons shift forward by one.
    /// </summary>
    public bool ReorderUnitIconDragUp(IngameUnitIcon icon, float fYPos)
    {
        LinkedList<IngameUnitIcon> otherIcons = new LinkedList<IngameUnitIcon>();
        for (int i = 0; i < UnitIcons.Length; ++i)
        {
            if (UnitIcons[i] == null) continue;
            if (UnitIcons[i] == icon) continue;
			if (UnitIcons[i].unitObject == null) continue;
            if (UnitIcons[i].unitObject.HP <= 0) continue;

            // AddFirst reverses the list, so the last match in the loop below is the first
            // matching icon in array order.
            otherIcons.AddFirst(UnitIcons[i]);
        }

        Transform trnSeleted = null;
        foreach (var v in otherIcons)
        {
            if (v == icon) continue;
            if (fYPos >= v.transform.parent.transform.localPosition.y)
            {
                trnSeleted = v.transform.parent;
            }
        }

        if (trnSeleted != null)
		{
			// An upward drag is refused when the chosen slot is lower than the dragged icon's
			// current slot.
			if( trnSeleted.transform.localPosition.y < icon.transform.parent.localPosition.y)
				return false;
		}
		if (trnSeleted != null)
        {
            // Transform 순서 저장
            Transform[] arrTransform = new Transform[UnitIcons.Length];
            for (int i = 0; i < UnitIcons.Length; ++i)
            {
                arrTransform[i] = UnitIcons[i].transform.parent;
            }

            // UnitIcons 순서 재배치
            for (int i = 0; i < UnitIcons.Length; ++i)
            {
				// The search stops at the first entry without a unit, so slots after it are never
				// targets.
				if (UnitIcons [i].unitObject == null) break;
                if (UnitIcons[i].transform.parent == trnSeleted)
                {
                    IngameUnitIcon tmp = UnitIcons[i];
                    // Example: with [A, B, C, D], dragging D onto B's slot gives i = 1, so [1] = D
                    // and tmp = B. Then [2] = B with tmp = C, and [3] = C with tmp = D, which
                    // stops the loop. The result is [A, D, B, C].
                    UnitIcons[i] = icon;

                    for (int k = i + 1; k < UnitIcons.Length; ++k)
                    {
                        var swap = UnitIcons[k];
                        UnitIcons[k] = tmp;
                        tmp = swap;
                        if(tmp == icon)
                        {
                            break;
                        }
                    }

                    break;
                }
            }


            // Transform 순서 재배치
            for (int i = 0; i < UnitIcons.Length; ++i)
            {
                UnitIcons[i].transform.parent = arrTransform[i];
                UnitIcons[i].transform.localPosition = Vector3.zero;
				PathNavigation.instance.getNavAgents(i).unit = UnitIcons [i].unitObject;
				UnitIcons [i].unitObject.transform.parent = PathNavigation.instance.getNavAgents(i).transform;
				UnitIcons [i].unitObject.transform.localEulerAngles = Vector3.zero;
                UnitIcons[i].unitObject.IsOffsetMove = true;
            }

            return true; ;
        }

        return false;
    }

    /// <summary>
    /// Moves icons of dead units toward the end. Each dead icon swaps with the next entry, so it
    /// moves one place per step of the outer loop. Only slot parents and IsOffsetMove change here;
    /// the nav agents are not rebound.
    /// </summary>
    public void ReorderUnitIcon()
    {
        Transform[] arrTransform = new Transform[UnitIcons.Length];
        for (int i = 0; i < UnitIcons.Length; ++i)
        {
            // Null entries leave their saved slot as null.
            if(UnitIcons[i] != null)
                arrTransform[i] = UnitIcons[i].transform.parent;
        }

        for (int i = 0; i < UnitIcons.Length; ++i)
        {
            if (UnitIcons[i] == null) continue;
			if (UnitIcons [i].unitObject == null)
				break;
            // Example: with [A(dead), B, C], step 0 gives [B, A, C], step 1 gives [B, C, A], and
            // at step 2 there is no later entry, so nothing changes.
            if (UnitIcons[i].unitObject.HP <= 0)
            {
                IngameUnitIcon tmpIcon = null;
                for (int j = i + 1; j < UnitIcons.Length; ++j)
                {
					// If the next entry has no unit, the dead icon stays where it is.
					if (UnitIcons [j].unitObject == null)
						break;
                    tmpIcon = UnitIcons[i];
                    UnitIcons[i] = UnitIcons[j];
                    UnitIcons[i].transform.parent = arrTransform[i];
                    UnitIcons[i].IsOffsetMove = true;
                    UnitIcons[j] = null;
                    break;
                }

                if (tmpIcon != null)
                {
                    // The first null slot after i is always j, which was just emptied, so the dead
                    // icon takes the place its replacement left.
                    for (int j = i +1; j < UnitIcons.Length; ++j)
                    {
                        if (UnitIcons[j] == null)
                        {
                            UnitIcons[j] = tmpIcon;
                            UnitIcons[j].transform.parent = arrTransform[j];
                            UnitIcons[j].IsOffsetMove = true;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds UnitIcons from the saved equipped-unit keys and the units already placed on the
    /// navigation agents. It registers each unit's ability in activeAbilityAttribute.
    /// </summary>
    private void SetupUnitIcon(GameSettings gameSettings)
    {
		if (gameManager == null)
		{
			gameManager = GameManager.instance;
		}
		if( pathNavigation == null )
		{
			pathNavigation = PathNavigation.instance;
		}
		// 모든 유닛 아이콘 제거
		for (int i = 0; i < 5; ++i)
		{
			// Hides every icon under the fixed paths "Slot1/UnitIcon1" to "Slot5/UnitIcon5" before
			// any are turned back on.
			Transform icon = this.AbilitySetR.transform.FindChild("Slot" + (i+1) + "/UnitIcon" + (i+1));
			icon.gameObject.SetActive(false);
		}

		// The array is sized from the saved equipped count, which must be at least the number of
		// non-empty saved unit names, or the indexing below goes out of range.
		int nEquipedUnitCount = PlayerPrefs.GetInt(GameData.SAVE_KEY_EQUIPEDUNITCOUNT, 0);
		if (UnitIcons != null)
			UnitIcons = null;

		// 기존 UnitIcons 최동적 방식에서 고정적 방식으로 수정
		UnitIcons = new IngameUnitIcon[nEquipedUnitCount];

		int idx = 0;
		for (int i = 0; i < 5; ++i)
		{
			// idx counts only slots with a saved name, so gaps are packed. Example: if only saved
			// slots 1 and 3 hold names, they fill icons 1 and 2.
			string unitName = PlayerPrefs.GetString (GameData.SAVE_KEY_EQUIPEDUNIT + (i + 1), string.Empty);
			if (unitName.Length > 0)
			{
				// 기존 배치된 유닛 유무를 확인후 유니아이콘을 등록한다.
				// 보유한 유닛 갯수가 중간 값까지만 나오도록 처리
				Unit unitObject = (Unit)pathNavigation.getNavAgents (idx).unit;
				// A nav agent with no unit leaves that entry null, but idx still advances.
				if (unitObject != null) {
					UnitIcons [idx] = this.AbilitySetR.transform.FindChild ("Slot" + (idx + 1) + "/UnitIcon" + (idx + 1)).GetComponent<IngameUnitIcon> ();

                    IngameUnitIcon ui = UnitIcons[idx];
                    ui.SkillName = unitObject.AbilityAttribute.iconName;
                    ui.gameObject.SetActive(true);

                    // The skill sprite name is "skillIcon_" followed by the ability's icon name.
                    ui.Skill_Icon.GetComponent<UISprite>().spriteName = "skillIcon_"+unitObject.AbilityAttribute.iconName;
                    ui.unitObject = (Unit)pathNavigation.getNavAgents (idx).unit;
					// The robot icon and repair price come from the XML parser, looked up by the
					// unit's type and object name.
					ui.Robot_Icon.GetComponent<UISprite> ().spriteName = AutoXmlParser.Instance.getAttributeFind (ui.unitObject.strUnitType, "index", ui.unitObject.name, "icon");
                    ui.repairPrice.text = AutoXmlParser.Instance.getAttributeFind(ui.unitObject.strUnitType, "index", ui.unitObject.name, "repairprice");
                    activeAbilityAttribute.Add(ui.unitObject, ui.unitObject.AbilityAttribute);
                }
				idx++;
			}
		}
    }

    /// <summary>
    /// Overload for plain HUD events; GameMode.Default skips the mode toggling.
    /// </summary>
    public void RefreshUI(UIDisplay uiDisplaySwitch, UIEvent uiEvent)
    {
        RefreshUI(uiDisplaySwitch, uiEvent, GameMode.Default);
    }

    /// <summary>
    /// Overload for mode switches; UIEvent.Default means only the mode handling runs.
    /// </summary>
    public void RefreshUI(UIDisplay uiDisplaySwitch, GameMode gameMode)
    {
        RefreshUI(uiDisplaySwitch, UIEvent.Default, gameMode);
    }

    public void RefreshUI(UIDisplay uiDisplaySwitch, UIEvent uiEvent, GameMode gameMode)
    {
        // Disable click event
        if (inTransition) { return; }

        bool active = false;

        // Play on click sound effect
        if (GUIClickSFX != null) { AudioManager.instance.Play2DSoundFX(GUIClickSFX); }
        
        if (gameMode != GameMode.Default)
        {
            // Enable and disable UI container 
            int index = (int)gameMode;
            // The same call enters a mode the first time and leaves it the next time.
            uiActive[index] = !uiActive[index];
            active = uiActive[index];
            GameObject[] enableUIArray, disableUIArray;
            UITransitionDirection[] enableUITransition, disableUITransition;
            // On entering, EnableUI is shown and DisableUI is hidden. On leaving, the two lists
            // and their directions are swapped, so one UIDisplay undoes itself.
            if (active)
            {
                // Push current game mode
                if (gameManager != null) { gameManager.PushModeStack(gameMode); }
                enableUIArray = uiDisplaySwitch.EnableUI;
                disableUIArray = uiDisplaySwitch.DisableUI;
                enableUITransition = uiDisplaySwitch.EnableDirection;
                disableUITransition = uiDisplaySwitch.DisableDirection;
            }
            else
            {
                // Pop current game mode
                if (gameManager != null) { gameManager.PopModeStack(); }
                enableUIArray = uiDisplaySwitch.DisableUI;
                disableUIArray = uiDisplaySwitch.EnableUI;
                enableUITransition = uiDisplaySwitch.DisableDirection;
                disableUITransition = uiDisplaySwitch.EnableDirection;
            }

            // An object that is already active is recorded so leaving the mode will not hide it.
            // Example: if Menu is already active when Pause is entered, it is recorded here. When
            // Pause is left, Menu is found in activatedUI, removed from it, and stays visible.
            for (int i = 0; i < enableUIArray.Length; i++)
            {
                if (enableUIArray[i].activeSelf)
                {
                    activatedUI.Add(enableUIArray[i]);
                }
                else if (deactivatedUI.Contains(enableUIArray[i]))
                {
                    deactivatedUI.Remove(enableUIArray[i]);
                }
                else
                {
                    // Direction arrays may be shorter than the object arrays. A missing entry or
                    // None switches the object instantly.
                    if (enableUITransition.Length >= (i + 1) && enableUITransition[i] != UITransitionDirection.None)
                    {
                        StartCoroutine(DirectionAnimate(enableUIArray[i].transform, enableUITransition[i], true));
                    }
                    else
                    {
                        enableUIArray[i].SetActive(true);
                    }
                }
            }

            for (int i = 0; i < disableUIArray.Length; i++)
            {
                // An object that is already inactive is recorded so leaving the mode will not show
                // it.
                if (!disableUIArray[i].activeSelf)
                {
                    deactivatedUI.Add(disableUIArray[i]);
                }
                else if (activatedUI.Contains(disableUIArray[i]))
                {
                    activatedUI.Remove(disableUIArray[i]);
                }
                else
                {
                    if (disableUITransition.Length >= (i + 1) && disableUITransition[i] != UITransitionDirection.None)
                    {
                        StartCoroutine(DirectionAnimate(disableUIArray[i].transform, disableUITransition[i], false));
                    }
                    else
                    {
                        disableUIArray[i].SetActive(false);
                    }
                }
            }
        }

        switch (gameMode)
        {
            case GameMode.Play:
                // Toggles between 0 and 1. Any other value, such as a fast-forward speed, becomes
                // 0.
                Time.timeScale = Time.timeScale == 0 ? 1 : 0;
                OptionScreenR.SetActive(false);
                break;

            case GameMode.Pause:
                Time.timeScale = Time.timeScale == 0 ? 1 : 0;
                OptionScreenR.SetActive(true);
                break;

            case GameMode.Tactic:
                // onTactical runs both on entering and on leaving; active picks the visuals.
                gameManager.onTactical();
                Debug.Log("UIManager.cs 586 isEnter=" + active);
                if (active)
                {
                    // Play tactical enter sound
                    if (gameManager.TacticalEnterSFX != null) { AudioManager.instance.Play2DSoundFX(gameManager.TacticalEnterSFX); }

                    // On entering, path nodes are shown and the drawn path is hidden; leaving
                    // reverses this.
                    pathManager.NodeParent.SetActive(true);
                    pathManager.Path.SetActive(false);
                    MainCamera.backgroundColor = CameraTacticBGColor;

                    TacticR.GetComponent<UISprite>().spriteName = "TACT_ON";
                }
                else
                {
                    pathManager.NodeParent.SetActive(false);
                    pathManager.Path.SetActive(true);
                    MainCamera.backgroundColor = defaultCameraBGColor;
                    TacticR.GetComponent<UISprite>().spriteName = "TACT";
                }
                break;

            case GameMode.UnitSelect:
                break;

            case GameMode.Win:
            case GameMode.Lose:
                break;

            default:
                switch (uiEvent)
                {
                    // HUD Element interaction
                    case UIEvent.Ability:
                        break;
                    case UIEvent.FastFoward:
                        // ToggleFastFoward returns the new state, and every child of FastFowardR
                        // is shown or hidden to match.
                        if (gameManager.ToggleFastFoward())
                        {
                            for (int i = 0; i < this.FastFowardR.transform.childCount; ++i)
                            {
                                this.FastFowardR.transform.GetChild(i).gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < this.FastFowardR.transform.childCount; ++i)
                            {
                                this.FastFowardR.transform.GetChild(i).gameObject.SetActive(false);
                            }
                        }
                        break;
                    // 유닛 배치 UI
                    case UIEvent.SellUnit:
                        // After selling, the selected UI element is cleared.
                        gameManager.SellUnit();
						gameManager.SetSelectUIElement (null);
                        break;
                    case UIEvent.UpgradeUnit:
                        gameManager.UpgradeUnit();
                        break;
                    case UIEvent.BuyUnit:
                        break;
                }
                break;
        }
    }

    public void ShowCompletedScreen(bool win)
    {
        StartCoroutine(ShowCompletedScreenRoutine(win));
    }

    /// <summary>
    /// Sets the result title, colours and button text, fires completedEvent, fades the screen in
    /// and then counts the fuel, gold and diamond rewards up one after another. All count-ups use
    /// scaled time, so they advance only while timeScale is above zero.
    /// </summary>
    public IEnumerator ShowCompletedScreenRoutine(bool win)
    {
        StandardUI resultScreenUI = ResultScreenR.GetComponent<StandardUI>();
        this.BlurOpacity = BlurOpacityEndGame;
        this.BlurSpeed = BlurSpeedEndGame;
        resultScreenUI.AltText[0].text = "0";
        resultScreenUI.AltText[1].text = "0";
        resultScreenUI.AltText[2].text = "0";

        if (win)
        {
            completedEvent.ClickEvent = UIEvent.LevelCompleted;
            resultScreenUI.PrimaryText.text = "Level Completed";
            resultScreenUI.PrimaryText.color = PositiveStatColor;
            resultScreenUI.AltButtons[1].GetComponent<StandardUI>().PrimaryText.text = "Next";
        }
        else
        {
            completedEvent.ClickEvent = UIEvent.LevelFailed;
            resultScreenUI.PrimaryText.text = "Level Failed";
            resultScreenUI.PrimaryText.color = NegativeStatColor;
            resultScreenUI.AltButtons[1].GetComponent<StandardUI>().PrimaryText.text = "Retry";
        }
        completedEvent.OnClick();

        // Fade in result screen
        AlphaTransition(ResultScreenR, 1, 2);
        // Wait until fade-in completed
        while (ResultScreenR.alpha <= 0.85f)
        {
            yield return null;
        }


        float transition = 0;
        if (win)
        {
            while (transition <= 1.0f)
            {
                // Counts up over about one second. Example: a FuelReward of 200 shows 100 halfway
                // through.
                int shownAmount = (int)Mathf.Lerp(0, gameManager.FuelReward, transition += 1 * Time.deltaTime);
                resultScreenUI.AltText[0].text = string.Format("{0}", shownAmount);
                yield return null;
            }
        }
        else
        {
            resultScreenUI.AltText[0].text = "0";
        }

        if (win)
        {
            yield return new WaitForSeconds(0.5f);

            transition = 0;
            while (transition <= 1.0f)
            {
                int shownAmount = (int)Mathf.Lerp(0, gameManager.GoldReward, transition += 1 * Time.deltaTime);
                // Shows the gold count and the target score separately during the count. Example:
                // GoldReward 300 and TargetScore 50 show "150+50" halfway and then "350" below.
                resultScreenUI.AltText[1].text = string.Format("{0}+{1}", shownAmount, gameManager.TargetScore);
                yield return null;
            }
        }
        else
        {
            resultScreenUI.AltText[1].text = "0";
        }

        // 획득 골드 + 최고 점수
        if (win)
        {
            yield return new WaitForSeconds(0.5f);
            resultScreenUI.AltText[1].text = (gameManager.GoldReward+gameManager.TargetScore).ToString();
        }
        else
        {
            resultScreenUI.AltText[1].text = "0";
        }

        if (win)
        {
            yield return new WaitForSeconds(0.5f);

            transition = 0;
            while (transition <= 1.0f)
            {
                int shownAmount = (int)Mathf.Lerp(0, gameManager.DiaReward, transition += 1 * Time.deltaTime);
                resultScreenUI.AltText[2].text = string.Format("{0}", shownAmount);
                yield return null;
            }
        }
        else
        {
            resultScreenUI.AltText[2].text = "0";
        }
    }

    /// <summary>
    /// Slides a panel by OffsetUIAmount in unscaled time, so it also runs while the game is paused.
    /// It activates the panel before the slide when showing and deactivates it after the slide when
    /// hiding.
    /// </summary>
    private IEnumerator DirectionAnimate(Transform rectT, UITransitionDirection direction, bool activate)
    {
        // Disable click event
        inTransition = true;
        // Enable rect if it's not 
        if (activate)
        {
            rectT.gameObject.SetActive(true);
        }

        // The sign makes hiding move the other way from showing. Example: with Up and an offset of
        // 30, showing moves the panel down 30 and hiding moves it up 30, so a hide and show in the
        // same direction end where they began.
        int sign = activate ? -1 : 1;
        float transition = 0;
        Vector3 startPosition = rectT.position;
        Vector3 targetPosition = startPosition;
        switch (direction)
        {
            case UITransitionDirection.Up:
                targetPosition = startPosition + new Vector3(0, OffsetUIAmount * sign, 0);
                break;

            case UITransitionDirection.Down:
                targetPosition = startPosition + new Vector3(0, -OffsetUIAmount * sign, 0);
                break;

            case UITransitionDirection.Left:
                targetPosition = startPosition + new Vector3(-OffsetUIAmount * sign, 0, 0);
                break;

            case UITransitionDirection.Right:
                targetPosition = startPosition + new Vector3(OffsetUIAmount * sign, 0, 0);
                break;
        }

        // Transition its position
        while (transition <= 1f)
        {
            // Speed 5 per second finishes in about 0.2 s.
            rectT.position = Vector3.Lerp(startPosition, targetPosition, transition += 5f * Time.unscaledDeltaTime);
            yield return null;
        }

        if (!activate)
        {
            rectT.gameObject.SetActive(false);
        }
        // Enable click event
        inTransition = false;
    }

    private void AlphaTransition(CanvasGroup canvasGroup, float targetAlpha, float speed, bool blockUIEvent = false)
    {
        StartCoroutine(AlphaTransitionRoutine(canvasGroup, targetAlpha, speed, blockUIEvent));
    }
    /// <summary>
    /// Fades a CanvasGroup from its current alpha to the target in unscaled time. It activates the
    /// group for any non-zero target and deactivates it after reaching zero.
    /// </summary>
    private IEnumerator AlphaTransitionRoutine(CanvasGroup canvasGroup, float targetAlpha, float speed, bool blockUIEvent)
    {
        // Disable click event
        if (blockUIEvent)
        {
            inTransition = true;
        }
        // Enable container if target alpha is 1
        if (targetAlpha != 0)
        {
            canvasGroup.gameObject.SetActive(true);
        }

        float transition = 0;
        float startAlpha = canvasGroup.alpha;
        while (transition <= 1f)
        {
            // Example: speed 3 from 0 to 1 takes about a third of a second.
            canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, transition += speed * Time.unscaledDeltaTime);
            yield return null;
        }
        // disable container if target alpha is 0
        if (targetAlpha == 0)
        {
            canvasGroup.gameObject.SetActive(false);
        }
        // Enable click event
        inTransition = false;
    }

    public void Animate(Button button, Transform rectT, float sizeMultiplier, float scaleSpeed, UIEvent uiEvent, Transform selectedUIElement = null)
    {
        StartCoroutine(AnimateRoutine(button, rectT, sizeMultiplier, scaleSpeed, uiEvent, selectedUIElement));
    }
    /// <summary>
    /// Pulses a button's scale and colour until its trigger ends: fast-forward turning off, or the
    /// GameManager's selected element changing away from selectedUIElement. Scale and colours are
    /// then restored.
    /// </summary>
    public IEnumerator AnimateRoutine(Button button, Transform rectT, float sizeMultiplier, float scaleSpeed, UIEvent uiEvent, Transform selectedUIElement)
    {
        float scaleTransition = 0;
        ColorBlock colorBlock = button.colors;

        Vector2 defaultScale = rectT.localScale;
        ColorBlock defaultColorBlock = button.colors;
        // The target is the scale at the start times the multiplier. Example: a scale of 1 and a
        // multiplier of 1.1 give 1.1.
        Vector2 targetSize = rectT.localScale * sizeMultiplier;
        // Continuous scaling prefab
        bool animating = true;
        while (animating)
        {
            switch (uiEvent)
            {
                case UIEvent.FastFoward:
                    animating = gameManager.FastFowardMode;
                    break;

                default:
                    animating = gameManager.GetSelectedUIElement() == selectedUIElement;
                    break;
            }

            // t grows at scaleSpeed per second until it passes 1 and then stays fixed. Lerping
            // from the current scale makes the growth ease in.
            rectT.localScale = Vector2.Lerp(rectT.localScale, targetSize, scaleTransition <= 1 ? scaleTransition += scaleSpeed * Time.deltaTime : scaleTransition);

            // PingPong over Time.time moves t between 0 and 0.5 once per second, so the colour
            // swings between white and halfway to grey.
            colorBlock.normalColor = Color.Lerp(Color.white, Color.grey, Mathf.PingPong(Time.time, 0.5f));
            colorBlock.highlightedColor = Color.Lerp(Color.white, Color.grey, Mathf.PingPong(Time.time, 0.5f));
            button.colors = colorBlock;
            yield return null;
        }

        rectT.localScale = defaultScale;
        button.colors = defaultColorBlock;
    }



    // Change the size of the UI window
    public void ToggleUISize(RectTransform rectT, Vector2 targetSize, bool enable)
    {
        StartCoroutine(ToggleUISizeRoutine(rectT, targetSize, enable));
    }
    /// <summary>
    /// Resizes a RectTransform over about 0.2 s of scaled time. Opening first activates the object,
    /// and ends at once if it is already at the target size. Closing always runs and deactivates
    /// the object afterwards.
    /// </summary>
    private IEnumerator ToggleUISizeRoutine(RectTransform rectT, Vector2 targetSize, bool enable)
    {
        // Enable UI if current size is not equal to target size
        if (enable && rectT.sizeDelta != targetSize)
        {
            rectT.gameObject.SetActive(true);
        }
        else if (enable)
        {
            yield break;
        }
        inTransition = true;

        Vector2 defaultSize = rectT.sizeDelta;
        float sizeTransition = 0;
        while (sizeTransition <= 1)
        {
            // Example: closing the option panel goes from (300, 200) to (300, 0), then the panel
            // is deactivated.
            rectT.sizeDelta = Vector2.Lerp(defaultSize, targetSize, sizeTransition += 5 * Time.deltaTime);
            yield return null;
        }

        if (!enable)
        {
            rectT.gameObject.SetActive(false);
        }
        inTransition = false;
    }
    // Raise Camera Height using different coroutine
    // Because we don't want to mess up the zooming proccess
    private IEnumerator TransitionCameraHeight()
    {
        // The target is fixed once from the starting height. Example: a height of 10 at speed 50
        // takes about 0.2 s.
        float targetHeight = cameraFollow.transform.position.y + CameraTacticHeight;
        // Stops early if the mode leaves Tactic before the target is reached.
        while (cameraFollow.transform.position.y < targetHeight && Global.currentMode == GameMode.Tactic)
        {
            cameraFollow.transform.position += new Vector3(0, CameraTacticSpeed * Time.deltaTime, 0);
            yield return null;
        }
    }
    
    public void ToggleOptionScreenR()
    {
        // Uses activeInHierarchy, so the screen also counts as closed when a parent is inactive.
        if (!this.OptionScreenR.activeInHierarchy)
        {
            showOptionScreenR();
        }
        else
        {
            closeOptionScreenR();
        }
    }

    public void showOptionScreenR()
    {
        // Freezes scaled time while the options are open and hides the objects listed for system
        // popups.
        Time.timeScale = 0;
        AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);
        this.OptionScreenR.SetActive(true);
        for (int i = 0; i < this.systemPopupCloseObjects.Length; ++i)
        {
            this.systemPopupCloseObjects[i].SetActive(false);
        }
    }

    public void closeOptionScreenR()
    {
        // Resumes at the fast-forward speed if fast-forward is on, otherwise at 1.
        Time.timeScale =Time.timeScale =  GameManager.instance.inFastFoward ? GameManager.instance.FastFowardSpeed : 1;
        this.OptionScreenR.SetActive(false);
        for (int i = 0; i < this.systemPopupCloseObjects.Length; ++i)
        {
            this.systemPopupCloseObjects[i].SetActive(true);
        }
    }		

    // Animate unit option UI down/up
    // Assume index 0 is always the upgrade UI and 1 is always the buy slot UI
    // SubObject = Information
    // Sub2Object = Button Event
    // Item Option UI
    public void ShowUpgradeUnitOption(int slotIndex)
    {
		// Fills the upgrade view for the unit in slotIndex, switches the option panel from the buy
		// view to the upgrade view, and opens the panel.
		Unit unit = PathNavigation.instance.GetUnit (slotIndex);

        StandardUI unitOptionUI = this.UnitOptionR.GetComponent<StandardUI>().PrimaryObject.GetComponent<StandardUI>();
        if (!unitOptionUI.gameObject.activeSelf)
        {
            unitOptionUI.gameObject.SetActive(true);
            this.UnitOptionR.GetComponent<StandardUI>().SecondaryObject.gameObject.SetActive(false);
        }
        // Set and update unit info UI
        Text unitValue = unitOptionUI.AltText[0];
        Text unitHealthStatus = unitOptionUI.PrimaryObject.GetComponent<StandardUI>().AltText[0];

        // Health ratio used for the sell display.
        float healthMultiplier = unit.HP / unit.TotalHP;
        // Can't sell unit while it still alive
        if (!unit.IsSellable)
        {
            unitValue.text = "-";
            unitHealthStatus.text = "Unavailale";
            unitHealthStatus.color = this.NegativeStatColor;
        }
        else
        {
            unitValue.text = string.Format("{0}$", unit.UnitValue());
            // Full health shows "100%" in the positive colour. Otherwise the loss is shown as a
            // negative percentage; for example, a ratio of 0.75 shows "-25%" in the negative
            // colour.
            if (healthMultiplier == 1)
            {
                unitHealthStatus.text = string.Format("{0}%", healthMultiplier * 100);
                unitHealthStatus.color = this.PositiveStatColor;
            }
            else
            {
                unitHealthStatus.text = string.Format("{0:0}%", (healthMultiplier - 1) * 100);
                unitHealthStatus.color = this.NegativeStatColor;
            }
        }

        // Can't sell unit while it's still alive
        unitOptionUI.AltButtons[0].GetComponent<Button>().interactable = unit.IsSellable ? true : false;

        int upgradeCost = unit.GetUpgradePrice();
        // Upgrade price is -1 when no upgrade is available
        if (upgradeCost != -1)
        {
            // Check option availablility
            unitOptionUI.AltButtons[1].GetComponent<Button>().interactable = gameManager.GetDia() - upgradeCost < 0 ? false : true;
            unitOptionUI.AltText[1].text = string.Format("{0}$", upgradeCost);
        }
        else
        {
            unitOptionUI.AltButtons[1].GetComponent<Button>().interactable = false;
            unitOptionUI.AltText[1].text = "-";
        }

        // Initialize new upgrade option UI
        Color color = this.PositiveStatColor;
        Text[] informationText = unitOptionUI.SecondaryObject.GetComponent<StandardUI>().AltText;
        // Get unit stat when it's upgraded
        List<float> unitStats = unit.GetAllUpgradeStat();
        // Get regular stat if it's not available
        if (unitStats == null)
        {
            unitStats = unit.GetRegularStat();
            color = RegularStatColor;
        }
        // Log updated stat
        for (int i = 0; i < unitStats.Count; i++)
        {
            // informationText must have at least as many entries as the stat list.
            informationText[i].text = unitStats[i].ToString();
            informationText[i].color = color;
        }
        // Enables item option UI
        ToggleUISize(UnitOptionR.GetComponent<RectTransform>(), unitOptionOpenSize, true);
    }

    public void ShowBuyUnitOption(int slotIndex)
    {
        StandardUI buyUnitOptionUI = this.UnitOptionR.GetComponent<StandardUI>().SecondaryObject.GetComponent<StandardUI>();

        // Update option availablity
        StandardUI availableUnitUI;
        // Diamonds are read once, and each shop item is enabled when its unit's Price does not
        // exceed them. Example: 100 diamonds with a price of 100 is enabled.
        int diaBuffer = gameManager.GetDia();
        for (int i = 0; i < this.availableUnitPurchase.Length; i++)
        {
            availableUnitUI = availableUnitPurchase[i].GetComponent<StandardUI>();
            if (availableUnitUI.PrimaryObject.GetComponent<Unit>().Price > diaBuffer)
            {
                availableUnitUI.GetComponent<Button>().interactable = false;
            }
            else
            {
                availableUnitUI.GetComponent<Button>().interactable = true;
            }
        }
        // Open buy option UI
        if (!buyUnitOptionUI.gameObject.activeSelf)
        {
            buyUnitOptionUI.gameObject.SetActive(true);
            this.UnitOptionR.GetComponent<StandardUI>().PrimaryObject.SetActive(false);
        }
        // Enables item option UI
        ToggleUISize(UnitOptionR.GetComponent<RectTransform>(), unitOptionOpenSize, true);
    }

    /// <summary>
    /// Fills one UI slot per owned unit, limited by the owned count, the UI slot count and
    /// GameManager.UnitSlot. The next slot becomes an add-unit button when capacity remains, and
    /// the rest are hidden.
    /// </summary>
    public void RefreshUnitUISlot()
    {
        int i = 0;
        Unit unit;
        for (i = 0; i < gameManager.GetTotalUnits() && i < this.UnitUISlot.Length && i < gameManager.UnitSlot; i++)
        {
            this.UnitUISlot[i].AltButtons[0].gameObject.SetActive(true);
            this.UnitUISlot[i].AltButtons[1].gameObject.SetActive(false);
            // The unit button is given its slot index and true; the add button below gets false.
            this.UnitUISlot[i].AltButtons[0].GetComponent<UISlotClickEvent>().Initialize(i, true);

            unit = gameManager.GetUnitTransform(i);

            // Toggle unit info, true if no information is available
            if (unit.Icon == null)
            {
                this.UnitUISlot[i].PrimaryImage.color = Color.clear;
            }
            else
            {
                this.UnitUISlot[i].PrimaryImage.color = iconColor;
                this.UnitUISlot[i].PrimaryImage.sprite = unit.Icon;
            }
            // Update HP Bar
            float healthMultiplier = unit.CurrentHP / unit.TotalHP;
            this.UnitUISlot[i].AltImages[0].fillAmount = healthMultiplier;
            if (healthMultiplier > 0.3f)
            {
                this.UnitUISlot[i].AltImages[0].color = HealthyColor;
            }
            else
            {
                this.UnitUISlot[i].AltImages[0].color = UnHealthyColor;
            }

            // Update SP Bar
            if (unit.HasShield)
            {
                float shieldMultiplier = unit.CurrentSP / unit.TotalSP;
                this.UnitUISlot[i].AltImages[1].enabled = true;
                this.UnitUISlot[i].AltImages[1].fillAmount = shieldMultiplier;
            }
            else
            {
                this.UnitUISlot[i].AltImages[1].enabled = false;
            }

            // Update star level upgrade
            Image[] upgradeStars = this.UnitUISlot[i].PrimaryObject.GetComponent<StandardUI>().AltImages;
            for (int j = 0; j < upgradeStars.Length; j++)
            {
                // The first UpgradeLevel stars are shown. Example: level 2 with three stars shows
                // on, on, off.
                if (j < unit.UpgradeLevel)
                {
                    upgradeStars[j].enabled = true;
                }
                else
                {
                    upgradeStars[j].enabled = false;
                }
            }
        }

        // Append 'add unit button' if there's an empty slot
        if (i != gameManager.UnitSlot)
        {
            StandardUI buyButton = this.UnitUISlot[i++].GetComponent<StandardUI>();
            buyButton.gameObject.SetActive(true);
            buyButton.AltButtons[0].gameObject.SetActive(false);
            buyButton.AltButtons[1].gameObject.SetActive(true);
            buyButton.AltButtons[1].GetComponent<UISlotClickEvent>().Initialize(i - 1, false);
        }

        // Disable the remaining unit slot
        for (; i < this.UnitUISlot.Length; i++)
        {
            this.UnitUISlot[i].gameObject.SetActive(false);
        }
    }

    public void CloseSubUI()
    {
        // Collapses the option panel to zero height, after which ToggleUISizeRoutine deactivates
        // it.
        if (UnitOptionR != null && UnitOptionR.activeSelf)
        {
            ToggleUISize(UnitOptionR.GetComponent<RectTransform>(), unitOptionClosedSize, false);
        }
    }

	public void CloseUIInSkillReady()
	{
		// Hides the objects that must stop while a skill target is being chosen;
		// ResumeUIInSkillReady shows them again.
		for (int i = 0; i < this.skillCloseObjects.Length; ++i) {
			this.skillCloseObjects[i].SetActive (false);
		}
	}

	public void ResumeUIInSkillReady()
	{
		for (int i = 0; i < this.skillCloseObjects.Length; ++i) {
			this.skillCloseObjects[i].SetActive (true);
		}
	}

	public void ResumeUIInSystemPopupOpen()
	{
		// Shows the system popup objects again; showOptionScreenR is what hides them.
		for (int i = 0; i < this.systemPopupCloseObjects.Length; ++i) {
			this.systemPopupCloseObjects[i].SetActive (true);
		}
	}

    private Transform CreateUnitOptionItem(Transform item)
    {
        // The clone takes the template's parent, world position and scale.
        Transform itemClone = Instantiate(item);

        itemClone.SetParent(item.parent);
        itemClone.position = item.position;
        itemClone.localScale = item.localScale;

        return itemClone;
    }

    public void ReadDialogueBox(int scenarioIndex, string header = "", string message = "", int duration = 5)
    {
        bool showMessage = false;
        // showMessage is true when a header or message was given. It is passed to the callback,
        // which here does nothing.
        if (header != string.Empty || message != string.Empty)
        {
            showMessage = true;
        }

        // Only the upper bound is checked, so scenarioIndex must also be non-negative.
        if (DialogueScript.DialogueScenario.Length - 1 >= scenarioIndex)
        {
            StartCoroutine(ReadDialogueBoxRoutine(DialogueScript.DialogueScenario[scenarioIndex], showMessage, (x) =>
            {
            }));
        }
    }

    /// <summary>
    /// Fades the dialogue box in, types each line of the dialogue with its voice clip, pauses,
    /// fades the box out and then invokes the callback.
    /// </summary>
    private IEnumerator ReadDialogueBoxRoutine(Dialogue dialogue, bool showMessage, System.Action<bool> callback)
    {
        // Fade in dialogue box
        AlphaTransition(DialogueBoxR, 1, 1.5f);

        StandardUI standardUI = DialogueBoxR.GetComponent<StandardUI>();

        Text dialogueNameUI = standardUI.PrimaryText;
        Text dialogueTextUI = standardUI.SecondaryText;
        dialogueNameUI.text = dialogue.SpeakerName;
        dialogueTextUI.text = string.Empty;
        // Wait until fade-in completed
        while (DialogueBoxR.alpha <= 0.75f)
        {
            yield return null;
        }

        for (int i = 0; i < dialogue.DialogueContent.Length; i++)
        {
            AudioClip audio = dialogue.DialogueContent[i].SpeechVoice;
            string text = dialogue.DialogueContent[i].DialogueText;
            // Play speech voice
            if (audio != null)
            {
                AudioManager.instance.Play2DSoundFX(audio);
            }
            // Typewriter effect
            for (int j = 1; j <= text.Length; j++)
            {
                dialogueTextUI.text = text.Substring(0, j);
                yield return new WaitForSeconds(TextDisplaySpeed);
            }
            // Wait before move to the next text
            yield return new WaitForSeconds(EndTextDelay);
        }
        // Wait before dialogue disappear
        yield return new WaitForSeconds(EndDialogueDelay);

        AlphaTransition(DialogueBoxR, 0, 1.5f);

        callback(showMessage);
    }
	// 유닛 스킬 선택시 팝업창 닫기
	public void CloseSkillPopup()
	{
		// Closing the popup also clears the GameManager's selected UI element.
		skillPopup.SetActive (false);
		gameManager.SetSelectUIElement (null);
	}

	// 인스펙터에서 메뉴등록
	public void OpenHelpWindow()
	{
		// Opens the window on its default page, since no page key is given.
		this.OpenHelpWindow (string.Empty);
	}

	// 도움말 윈도우를 출력한다.
	public void OpenHelpWindow(string strIndex = "")
	{
		// 게임모드를 잠시 포즈모드로 전환한다.
		gameManager.PushModeStack (GameMode.Pause);

		// The window must carry a HelpWindow component.
		HelpWindow helpScript = this.helpWindow.GetComponent<HelpWindow> ();

		this.helpWindow.SetActive (true);
		 
		// Each known key opens its help page; any other key leaves the window on its current page.
		if (strIndex.Length > 0) {
			if (strIndex == "tilt") {
				helpScript.OnClickButtonTilt ();
			} else if (strIndex == "zoom") {
				helpScript.OnClickButtonZoomIn ();
			} else if (strIndex == "route") {
				helpScript.OnClickButtonTact ();
			} else if (strIndex == "rotate") {
				helpScript.OnClickButtonRotate ();
			} else if (strIndex == "skill") {
				helpScript.OnClickButtonSkill ();
			} 
		}
	}

	public void CloseHelpWindow()
	{
		this.helpWindow.SetActive (false);
		// Pops the Pause mode that OpenHelpWindow pushed, so each open needs a matching close.
		gameManager.PopModeStack ();
	}

    public void GiveUp()
    {
        // Time scale is reset to 1 first, so the next scene does not start frozen or in
        // fast-forward.
        Time.timeScale = 1;
        PathNavigation.instance.ReleaseAllUnits();

        // Each block of ten stages is one world. Example: stage 47 saves world 5. Stage 0 or
        // anything above 100 leaves the saved world unchanged.
        int nCurrentStage = PlayerPrefs.GetInt(GameData.SAVE_KEY_CURRENTSTAGE, 0);
        if (nCurrentStage > 90 && nCurrentStage <= 100) PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 10);
        else if (nCurrentStage > 80 && nCurrentStage <= 90) PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 9);
        else if (nCurrentStage > 70 && nCurrentStage <= 80) PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 8);
        else if (nCurrentStage > 60 && nCurrentStage <= 70) PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 7);
        else if (nCurrentStage > 50 && nCurrentStage <= 60) PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 6);
        else if (nCurrentStage > 40 && nCurrentStage <= 50) PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 5);
        else if (nCurrentStage > 30 && nCurrentStage <= 40) PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 4);
        else if (nCurrentStage > 20 && nCurrentStage <= 30) PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 3);
        else if (nCurrentStage > 10 && nCurrentStage <= 20) PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 2);
        else if (nCurrentStage > 0 && nCurrentStage <= 10) PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 1);

        // Stages above 50 (worlds 6 to 10) pick the Mars map.
        if (nCurrentStage > 50)
        {
            SceneManager.LoadScene("StageMap_Mars");
        }
        else
        {
            SceneManager.LoadScene("StageMap_Earth");
        }
        SceneManager.LoadScene(GameManager.instance.MainMenuScene);
    }

    public void Restart()
    {
        // Setting the mode to Lose stops the mode-gated ability and cooldown coroutines from
        // advancing before the active scene is reloaded by name.
        Global.currentMode = GameMode.Lose;
        PathNavigation.instance.ReleaseAllUnits();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
