/*
 * Runs the screen shown between waves, where the player picks a mutation, uses or buys serums, or
 * saves and quits. SlideInPanels stores the offered mutations and fills the three option buttons,
 * or shows a "Mutations Maxed" continue state. It then slides the mutate menu up from below the
 * screen, and option clicks preview a mutation. ClickMutate applies the chosen mutation and raises
 * onSelectMutation. It then starts the slide-out chain, which fades the serum bar and gradient,
 * clears the options, closes the screen, starts the next wave and opens the options panel. Serum
 * and save/quit clicks go out through static events with confirm callbacks, and the clicked serum
 * is kept in _selectedSerum until its callback runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class WaveOverUIManager : MonoBehaviour {

	#region Delegates
	public delegate void WaveOverBuySerumEvent(EpicButtonSerum btnSerum, ConfirmLayout_Default.ConfirmFunction function);
	public delegate void MutationSelectEvent(Mutation mutation);
	public delegate void SaveQuitEvent();
	#endregion

	/// <summary>
	/// Timings in seconds. The slide-in delay applies only when the map changes between areas, and
	/// the slide-out delay passes before the menu starts moving.
	/// </summary>
	private const float Slide_In_Menu_Duration = 0.75f;
	private const float Slide_In_Menu_Delay = 1.5f;
	private const float Slide_Out_Menu_Duration = 0.5f;
	private const float Slide_Out_Menu_Delay = 1.4f;

	public GameObject loaderParticles;
	public CanvasGroup canvasGroupGradient;

	[Header("Mutate Window")]
	public GameObject menuMutate;
	public GameObject panelMutateOptions;

	[Header("Mutation Options")]
	public EpicButtonWaveOverMutation btnMutateOption1;
	public EpicButtonWaveOverMutation btnMutateOption2;
	public EpicButtonWaveOverMutation btnMutateOption3;

	[Header("Active Mutations")]
	public GameObject panelActiveMutations;

	[Header("Text")]
	public TextMeshProUGUI textMutationName;
	public TextMeshProUGUI textMutationDesc;
	public FontSizer_TMP textMutationDesc_Sizer;

	[Header("Buttons")]
	public EpicButton btnSaveQuit;
	public EpicButton btnMutate;
	public TextMeshProUGUI textBtnMutate;

	[Header("Serums")]
	public GameObject menuSerums;
	public GameObject panelSerums;
	public CanvasGroup canvasGroupSerums;
	public EpicButtonSerum btnSerumHealth;
	public EpicButtonSerum btnSerumStrength;
	public EpicButtonSerum btnSerumReroll;
	public TextMeshProUGUI textSerumHealth;
	public TextMeshProUGUI textSerumStrength;
	public TextMeshProUGUI textSerumReroll;

	/// <summary>
	/// Entry i is the button for _currentMutationOptions[i]. BuildMutationButtons and
	/// ToggleMutationBtns index it that way, so the option list must not hold more than three
	/// entries.
	/// </summary>
	private List<GameObject> _mutateBtns;
	/// <summary>
	/// Set once from Screen.height, so an anchored Y of minus this value puts the mutate menu fully
	/// below the screen.
	/// </summary>
	private float _slideDistanceY;
	/// <summary>
	/// Replaced by SlideInPanels and by rerolls, and cleared once the menu has slid out.
	/// ConfirmSaveQuit saves these ids as the pending choices.
	/// </summary>
	private List<Mutation> _currentMutationOptions;
	/// <summary>
	/// Last serum button clicked; the confirm callbacks act on this button's serum.
	/// </summary>
	private EpicButtonSerum _selectedSerum;

	/// <summary>
	/// Static events are null-checked before each raise, so having no subscriber simply skips the
	/// action.
	/// </summary>
	public static WaveOverBuySerumEvent onClickBuySerum;
	public static WaveOverBuySerumEvent onClickUseSerum;
	public static MutationSelectEvent onSelectMutation;
	public static SaveQuitEvent onSaveQuit;

	private static WaveOverUIManager _instance;
	public static WaveOverUIManager instance { get { return _instance; } }

	void Awake () {
		// Singleton reference; the most recent instance to wake replaces any earlier one.
		_instance = this;

		btnMutateOption1.onClick += ClickMutationPreview;
		btnMutateOption2.onClick += ClickMutationPreview;
		btnMutateOption3.onClick += ClickMutationPreview;

		btnMutate.onClick += ClickMutate;
		// Plain assignment replaces any handler already on this button, unlike the += used for the
		// other buttons.
		btnSaveQuit.onClick = new EpicButton.EpicButtonEvent (ClickSaveQuit);

        btnSerumHealth.onClick += ClickSerum;
        btnSerumStrength.onClick += ClickSerum;
        btnSerumReroll.onClick += ClickSerum;

		btnMutate.onDisabledClick += DisabledClickMutate;
		btnSaveQuit.onDisabledClick += DisabledClickSaveQuit;
        btnSerumHealth.onDisabledClick += DisabledClickSerum;
        btnSerumStrength.onDisabledClick += DisabledClickSerum;
        btnSerumReroll.onDisabledClick += DisabledClickSerum;


        GameManager.onEndGameCleanup += HandleEvent_GameManager_EndGameCleanup;

		// Deactivating here leaves the subscriptions above in place, but Start does not run until
		// Open first activates the object.
		Close ();

        _mutateBtns = new List<GameObject>();
        _mutateBtns.Add(btnMutateOption1.gameObject);
        _mutateBtns.Add(btnMutateOption2.gameObject);
        _mutateBtns.Add(btnMutateOption3.gameObject);

        _slideDistanceY = Screen.height;
		_currentMutationOptions = new List<Mutation> ();
	}

	void Start() {
        DisableSerumPanel();
    }

	void OnDestroy() {
		GameManager.onEndGameCleanup -= HandleEvent_GameManager_EndGameCleanup;
	}

	/// <summary>
	/// When mutation choices are exhausted, the button works as CONTINUE and no selection is
	/// needed. Otherwise a click with nothing selected does nothing.
	/// </summary>
	void ClickMutate(EpicButton btn) {
		EpicButtonWaveOverMutation selectedMutationBtn = (EpicButtonWaveOverMutation)EpicButton.GetSelectedBtnInGroup (EpicButton.BtnGroups.WaveOverMutationOption);
		if (!WaveManager.instance.isPastMutationChoices && selectedMutationBtn == null)
			return;
		
		// Both buttons are disabled at once so that a second click cannot run during the
		// slide-out.
		btnMutate.interactable = false;
		btnSaveQuit.interactable = false;

		if (selectedMutationBtn != null) {
			Mutation mutation = selectedMutationBtn.gameObject.GetComponent<MutationIconUI_WaveOver> ().mutation;

			// The mutation's own confirm actions run before listeners hear of the selection.
			mutation.DoConfirmActions ();

			if (onSelectMutation != null)
				onSelectMutation (mutation);
		} else {
			SlideOutAllPanels ();
		}

		SlideOutAllPanels ();
		DisableSerumPanel();
	}

	void ClickSaveQuit(EpicButton btn) {
		// ConfirmSaveQuit runs only if the player accepts the dialog.
		ConfirmUIManager.instance.OpenConfirmSaveAndQuit (new ConfirmLayout_Default.ConfirmFunction (ConfirmSaveQuit));
	}

	/// <summary>
	/// Builds the run snapshot from the beast, the wave state, the pending mutation ids and each
	/// serum's use count this wave. It saves the battle blob and then the challenge data, closes
	/// the screen, and only then raises onSaveQuit.
	/// </summary>
	public void ConfirmSaveQuit() {
		// Player
		Beast beast = GameManager.instance.activeBeastClass;

		// Mutations
		List<int> mutationIds = new List<int> ();
		foreach (Mutation op in _currentMutationOptions) {
			mutationIds.Add ((int)op.mutId);
		}

		// Serums
		Dictionary<int, int> serumUsedInfo = new Dictionary<int, int> ();
		// Every SerumId value gets one entry, keyed by its int value, so each serum's lookup must
		// return a serum.
		var serumIds = EpicUtils.GetEnumValues<Serum.SerumId> ();
		foreach (Serum.SerumId serumId in serumIds) {
			Serum serum = SerumManager.instance.GetSerumById (serumId);
			serumUsedInfo.Add ((int)serumId, serum.usedCountThisWave);
		}

		BattleSaveBlob battleBlob = new BattleSaveBlob () {
			wave = WaveManager.instance.currentWave, 
			currentAreaId = WaveManager.instance.currentArea.areaId,
			scrap = beast.scrap, 
			bestCombo = beast.bestComboThisRun,
			cooldown = beast.currentPowerCooldown,
			difficulty = GameManager.instance.currentDifficulty, 
			beastType = beast.beastType, 
			botsDestroyed = beast.botsDestroyedThisRun, 
			currentHealth = beast.health,
			hasRevived = beast.hasRevivedThisEscape,
			currentMutations = beast.GetActiveMutationsForSave(), 
			mutationChoices = mutationIds, 
			serumUseCount = serumUsedInfo
		};

		SaveManager.instance.SaveBattleBlob (battleBlob);
		SaveManager.instance.SaveChallengeData ();
		Close ();

		if (onSaveQuit != null)
			onSaveQuit ();
	}

	/// <summary>
	/// A button without a mutation clears the text and leaves the mutate button as it was.
	/// Otherwise it shows the name and description, enables mutate and runs the mutation's preview
	/// actions.
	/// </summary>
	public void ClickMutationPreview(EpicButton btn) {
		Mutation mut = btn.gameObject.GetComponent<MutationIconUI_WaveOver> ().mutation;
		if (mut == null) {
			ClearMutationDetails ();
			Debug.LogError ("This mutation Button does not have a Mutation param defined!");
			return;
		}

		textMutationName.text = mut.name;
		textMutationDesc.text = mut.GetDescription (false);
		btnMutate.interactable = true;
		mut.DoPreviewActions ();
	}

	/// <summary>
	/// With stock on hand, this raises the use flow with CompleteClickUseSerum; with none, the buy
	/// flow with CompletePurchaseBuySerum. The panel is refreshed at once here and again by
	/// whichever callback completes.
	/// </summary>
	void ClickSerum(EpicButton btn) {
        EpicButtonSerum btnSerum = (EpicButtonSerum)btn;
        Serum serum = btnSerum.serum;
        _selectedSerum = btnSerum;

        if (serum.inventoryCount > 0) {
            if (onClickUseSerum != null)
                onClickUseSerum (_selectedSerum, new ConfirmLayout_Default.ConfirmFunction (CompleteClickUseSerum));
        } else {
            if (onClickBuySerum != null)
                onClickBuySerum (_selectedSerum, new ConfirmLayout_Default.ConfirmFunction (CompletePurchaseBuySerum));
        }

        UpdateSerumPanel ();
    }

	void DisabledClickMutate(EpicButton btn) {
		PopupUIManager.instance.CreateDisabledPopup ("Select a Mutation first", null, 3f);
	}

	void DisabledClickSaveQuit(EpicButton btn) {
		// The popup appears only before the first completed run; later disabled clicks show
		// nothing.
		if (PlayerManager.instance.completedRuns == 0)
			PopupUIManager.instance.CreateDisabledPopup ("Cannot save during first escape", null, 3f);
	}

    void DisabledClickSerum(EpicButton btn) {
        EpicButtonSerum btnSerum = (EpicButtonSerum)btn;
        btnSerum.serum.ShowError ();
    }

	public void Close() {
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Does nothing while the active beast is dead. The menu is placed off-screen and the serum bar
	/// made transparent before activation so the old layout never shows. The fade is started after
	/// SetActive because a coroutine cannot start on an inactive object.
	/// </summary>
	public void Open() {
		if (!GameManager.instance.isActiveBeastAlive)
			return;
		
		MoveMutationPanelOffScreenBottom ();
        HideSerumsBar ();

        gameObject.SetActive (true);
        StartCoroutine (UITools.FadeElementRoutine (canvasGroupGradient, 1f, 0f, 0.8f, 1f));
    }

	void ClearMutationDetails() {
		textMutationName.text = string.Empty;
		textMutationDesc.text = string.Empty;
	}

	/// <summary>
	/// Option buttons lock at once, while the movement itself waits Slide_Out_Menu_Delay (1.4 s) in
	/// the routine.
	/// </summary>
	public void SlideOutAllPanels() {
		ToggleMutationBtns (false);
		
		StartCoroutine (SlideOutAllPanelsRoutine ());
	}

	IEnumerator SlideOutAllPanelsRoutine() {
		yield return new EpicUtils.WaitForRealSeconds (Slide_Out_Menu_Delay);
		StartCoroutine (SlideOutMutationPanelRoutine ());
        StartCoroutine (UITools.FadeElementRoutine (canvasGroupSerums, 0.5f, 1f, 0f, 1f));
        StartCoroutine (UITools.FadeElementRoutine (canvasGroupGradient, 1.25f, 1f, 0f, 1f));
    }

	/// <summary>
	/// Serum buttons become usable here through UpdateSerumPanel. Save/quit is enabled only after
	/// at least one completed run. Option buttons stay locked until SlideInMutationPanelRoutine
	/// finishes.
	/// </summary>
	public void SlideInPanels(List<Mutation> mutationOptions) {
        UpdateSerumPanel();
        _currentMutationOptions = mutationOptions;

		if (!WaveManager.instance.isPastMutationChoices) {
			BuildMutationButtons ();
		} else {
			btnMutate.interactable = true;
			textBtnMutate.text = "CONTINUE";
			textMutationName.text = "Mutations Maxed";
			textMutationDesc_Sizer.UpdateText ("No more Mutations available.");
			panelMutateOptions.SetActive (false);
		}

		btnSaveQuit.interactable = PlayerManager.instance.completedRuns >= 1;

		ToggleMutationBtns (false);

		StartCoroutine (SlideInPanelsRoutine ());
	}

	IEnumerator SlideInPanelsRoutine() {
		// The 1.5 s pause happens only when the previous and current areas are on different maps.
		if (WaveManager.instance.previousArea.mapId != WaveManager.instance.currentArea.mapId)
			yield return new EpicUtils.WaitForRealSeconds (Slide_In_Menu_Delay);
		
        StartCoroutine (UITools.FadeElementRoutine (canvasGroupSerums, 0.5f, 0f, 1f, 1f));
		yield return StartCoroutine (SlideInMutationPanelRoutine ());
	}

	/// <summary>
	/// Each non-null option is set up on the button at the same index. A null option or a missing
	/// component is skipped with a warning, so that button keeps its earlier setup. Clearing the
	/// group selection and disabling mutate forces a fresh preview click.
	/// </summary>
	void BuildMutationButtons() {
		textBtnMutate.text = "MUTATE";
		panelMutateOptions.SetActive (true);

		for (int i = 0; i < _currentMutationOptions.Count; i++) {
			Mutation mutation = _currentMutationOptions [i];
			if (mutation == null) {
				Debug.LogWarning ("Unable to setup null mutation in select panel");
				continue;
			}
				
			MutationIconUI_WaveOver btnMutation = _mutateBtns [i].GetComponent<MutationIconUI_WaveOver> ();
			if (btnMutation == null) {
				Debug.LogWarning ("Unable to setup null btn mutation in select panel!");
				continue;
			}

			btnMutation.Setup (mutation);
		}

		EpicButton.DeselectAllInGroup (EpicButton.BtnGroups.WaveOverMutationOption);

		// default select details
		textMutationName.text = "Select Mutation";
		textMutationDesc_Sizer.UpdateText ("Tap a Mutation above to preview");
		btnMutate.interactable = false;
	}

	public void RerollMutations() {
		StartCoroutine (RerollMutationsRoutine ());
	}

	/// <summary>
	/// Passes the current options to GetChoices and stores the returned list. It recycles the
	/// preview loaders before rebuilding the buttons, then waits one frame before the explosion
	/// particle and sound.
	/// </summary>
	IEnumerator RerollMutationsRoutine() {
		List<Mutation> newMutations = MutationManager.instance.GetMutationChoices (_currentMutationOptions);
		_currentMutationOptions = newMutations;

		MapManager.instance.RecyclePreviewLoaders ();
		BuildMutationButtons ();

		yield return null;

		ParticleManager.instance.CreateParticle (ParticleManager.ParticleType.BombExplode, Vector2.zero, 0.0f, loaderParticles, loaderParticles, true, CanvasManager.CanvasSortingLayer.Battle.ToString(), 5);
		AudioManager.instance.PlaySound (AudioManager.instance.explodeClip);
	}

	void MoveMutationPanelOffScreenBottom() {
		menuMutate.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -_slideDistanceY);
	}

	void ToggleMutationBtns(bool interactable) {
		// With choices exhausted, the option panel is hidden, so nothing needs toggling.
		if (WaveManager.instance.isPastMutationChoices)
			return;

		for (int i = 0; i < _currentMutationOptions.Count; i++) {
			Mutation mutation = _currentMutationOptions [i];
			if (mutation == null)
				continue;

			EpicButtonWaveOverMutation mutBtn = _mutateBtns[i].GetComponent<EpicButtonWaveOverMutation> ();
			if (mutBtn == null)
				continue;

			mutBtn.interactable = interactable;
		}
	}

    public void HideSerumsBar () {
        canvasGroupSerums.alpha = 0;
    }

    /// <summary>
    /// Each button is interactable when its serum reports available. A count label shows the
    /// inventory only when it is above zero; for example 2 shows "2" and 0 shows blank.
    /// </summary>
    public void UpdateSerumPanel() {
        btnSerumHealth.interactable = btnSerumHealth.serum.IsAvailable();
        btnSerumStrength.interactable = btnSerumStrength.serum.IsAvailable();
        btnSerumReroll.interactable = btnSerumReroll.serum.IsAvailable ();

        int serumCountHealth = btnSerumHealth.serum.inventoryCount;
        int serumCountStrength = btnSerumStrength.serum.inventoryCount;
        int serumCountReroll = btnSerumReroll.serum.inventoryCount;

        textSerumHealth.text = serumCountHealth > 0 ? serumCountHealth.ToString () : string.Empty;
        textSerumStrength.text = serumCountStrength > 0 ? serumCountStrength.ToString () : string.Empty;
        textSerumReroll.text = serumCountReroll > 0 ? serumCountReroll.ToString () : string.Empty;
	}

	public void DisableSerumPanel() {
		btnSerumHealth.interactable = false;
		btnSerumStrength.interactable = false;
		btnSerumReroll.interactable = false;
	}

	/// <summary>
	/// Slides the menu from -_slideDistanceY to zero over 0.75 s. Only after that does it show the
	/// tutorial and unlock the option buttons.
	/// </summary>
	IEnumerator SlideInMutationPanelRoutine() {
		RectTransform rect = menuMutate.GetComponent<RectTransform> ();
		yield return StartCoroutine (UITools.SlideElementRoutine (rect, new Vector2 (0, -_slideDistanceY), Vector2.zero, Slide_In_Menu_Duration));
		TutorialManager.instance.ShowMutationSelectTutorial ();
		ToggleMutationBtns (true);
	}

	IEnumerator SlideOutMutationPanelRoutine() {
		RectTransform rect = menuMutate.GetComponent<RectTransform> ();
		yield return StartCoroutine (UITools.SlideElementRoutine (rect, Vector2.zero, new Vector2 (0, -_slideDistanceY), Slide_Out_Menu_Duration));
		// Options are cleared only after the menu has left the screen.
		_currentMutationOptions.Clear ();

		yield return new EpicUtils.WaitForRealSeconds (1f);
		// Close deactivates this object, which stops its coroutines at their next yield. StartWave
		// and the options panel still run, because they are in this same step.
		Close ();
		WaveManager.instance.StartWave ();

        // Open Options Panel
		OptionsUIManager.instance.Open();
	}

	void HandleEvent_GameManager_EndGameCleanup() {
		Close ();
	}

    void CompletePurchaseBuySerum() {
        if (_selectedSerum == null) {
            Debug.LogError ("Attempting to buy a null Serum!");
            return;
        }

        // A purchase is followed straight away by using one unit of the serum.
        _selectedSerum.serum.Purchase();
        _selectedSerum.serum.Use ();

        UpdateSerumPanel();

    }

    void CompleteClickUseSerum() {
        if (_selectedSerum == null) {
            Debug.LogError ("Attempting to use a null Serum!");
            return;
        }

        _selectedSerum.serum.Use ();
        UpdateSerumPanel ();
    }
}
