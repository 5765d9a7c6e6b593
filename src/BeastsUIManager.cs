using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Analytics;
using System.Collections.Generic;
using Facebook.Unity;

// Manages the UI elements in the Beasts menu UI Canvas
public class BeastsUIManager : MonoBehaviour {

    /// <summary>
    /// Raised by ClickUnlock with the centered avatar and CompletePurchaseUnlockSelectedBeast. With
    /// no subscriber an unlock click does nothing, and the unlock completes only if a listener
    /// calls that function back.
    /// </summary>
    public delegate void BeastSelectUnlockEvent(EpicButtonAvatar beastAvatar, ConfirmLayout_Default.ConfirmFunction function);
    public static BeastSelectUnlockEvent onClickUnlockBeast;

	/// <summary>
	/// Raised by ConfirmContinueSave after selectedAvatar has been switched to the saved battle's
	/// beast, so listeners can read selectedBeastData for it.
	/// </summary>
	public delegate void ContinueSaveEvent(BattleSaveBlob blob);
	public static ContinueSaveEvent onContinueSave;

    #region Member Variables
		// Class constants
        const float Orthographic_Pixel_Height = 1920.0f;
		/// <summary>
		/// Scales the platform: 1920 / 2048 = 0.9375 of its native size, before the canvas
		/// correction.
		/// </summary>
		const float Beast_Platform_Native_Pixel_Height = 2048.0f;
		const float Beast_Preview_Native_Pixel_Height = 400.0f;
		/// <summary>
		/// Multiplied by the 4.8 factor in Start: 4.8 * 0.35 = 1.68, before the canvas correction.
		/// </summary>
		const float Beast_Preview_Percent_Of_Screen_Height = 0.35f;

        // Touch Input - The invisible touch layer on top of the UI
        [Header("Touch Input")]

        // Beast Avatar Scroll - Controls how the Beast Avatars scroll across the screen
        [Header("Beast Avatar Scroll")]
        public ScrollRect scrollRectAvatars;

        public GameObject moreScrollLeft;
        public GameObject moreScrollRight;
        
        // Mutation Slots - Contains the slots at the bottom
        [Header("Mutation Slots")]
        public GameObject		    panelMutations;
        public HorizontalLayoutGroup mutationsLayoutGroup;
        public RectTransform	    rectPanelMutations;
        public EpicButton		    btnBattleMutation;
        public EpicButton		    btnBeastMutation;
        public EpicButton		    btnSkinMutation;
        public MutationIconUI_Equipped iconBattleEquipped;
        public MutationIconUI_Equipped iconBeastEquipped;
        public MutationIconUI_Equipped iconSkinEquipped;
		
		// Navigation Buttons - These lead to other top level UI Screens
		[Header("Navigation Buttons")]
		public Image imageCrateAlert;
		public Image imageMutationAlert;
		public EpicButton btnShop;
        public EpicButton btnPlay;
        public EpicButton btnMutations;
        
        // Option Buttons - These lead to other totally lower level UI Screens
        [Header("Option Buttons")]
        public EpicButton btnStats;
        public EpicButton btnLeaders;
        
        // Beast Details - Contains a UI Panel with the name and description of the selected Beast
        [Header("Beast Details")]
        public GameObject panelNamePowerOptions;
        public RectTransform rectTransformNamePowerOptions;
        public TextMeshProUGUI textBeastName;
        public TextMeshProUGUI textBeastPower;

        // Rectangles behind Beast name and power to add contrast for readability - These change when the selected Beast locked/unlocked state changes
        public Image imageGradientUp;
        public Image imageGradientDown;
		
		// Locked Beasts - Contains the Beast and Beast information when it is locked
		[Header("Locked Beasts")]
        public GameObject panelLocked;
        public RectTransform rectTransformPanelLocked;
	    public EpicButton btnUnlock;
	    public TextMeshProUGUI textUnlockPrice;
		
		// Layout - Individual layout sub-elements
		[Header("Layout")]
		public GameObject backgroundBeastPlatform;
		public GameObject panelViewPort;
		public RectTransform rectPanelViewPort;
		public RectTransform rectAvatarRow;			// The horizontal row that contains avatar buttons
		public RectTransform rectAvatarScroll;		// The horizontally scrollable area that contains the rectAvatarRow
		
        // Loaders - Where the Beasts and effects end up when loaded
        [Header("Loaders")]
		public GameObject loaderPlatform;			// The Beast is loaded under the platform
        public GameObject loaderParticles;
        public GameObject loaderBeastPreview;
        public GameObject loaderLockEffects;		// Lock effects are loaded under the alpha locked preview

        // State Data
        bool _initialized = false;					// Flag useful for a Debug reset button - can be set to false to force a re-layout
        /// <summary>
        /// Stays true until the first Update, which turns the mutation layout group off once. After
        /// that its children keep the positions laid out on that frame.
        /// </summary>
        bool _disableLayoutGroups = true; 			// Flag used to disable LayoutGroup components on the first frame only
		List<GameObject> _avatarList;				// References to all the other Avatars
		float _avatarPixelHeight;					// The pixel size of the Avatar
		float _avatarPixelWidth;
		Dictionary<BeastManager.BeastType, EpicButtonAvatar> _avatarLookup = new Dictionary<BeastManager.BeastType, EpicButtonAvatar>();
		/// <summary>
		/// Null means no selection. selectedBeastData and every handler that reads it throw when
		/// this is null, so they rely on Open having selected an avatar.
		/// </summary>
		public EpicButtonAvatar selectedAvatar { get; private set; } // Currently centered Avatar - should be null if there isn't one!
		GameObject _activeBeastPreview;				// When an Avatar is selected this is the loaded preview
        public BeastData selectedBeastData { get { return selectedAvatar.beastData; } }
		
		// Singleton Reference
		static BeastsUIManager _instance;
        public static BeastsUIManager instance
        {
            get { return _instance; }
        }
    #endregion

    #region Public Getters
		public List<GameObject> avatarList { 
            get { return _avatarList; }
        }
    #endregion

    #region Unity Lifecycle
		void Awake() {
            // The last Awake wins, so only one instance of this screen is expected in a scene.
            _instance = this;
			btnUnlock.onClick += new EpicButton.EpicButtonEvent(ClickUnlock);
			btnPlay.onClick += new EpicButton.EpicButtonEvent(ClickPlay);
			btnPlay.onDisabledClick += new EpicButton.EpicButtonEvent(DisabledClickPlay);
			btnBattleMutation.onClick += new EpicButton.EpicButtonEvent(ClickBattleMutation);
			btnBeastMutation.onClick += new EpicButton.EpicButtonEvent(ClickBeastMutation);
			btnSkinMutation.onClick += new EpicButton.EpicButtonEvent(ClickBeastSkin);
			btnStats.onClick += new EpicButton.EpicButtonEvent(ClickStats);
			btnLeaders.onClick += new EpicButton.EpicButtonEvent(ClickLeaders);
			btnShop.onClick += new EpicButton.EpicButtonEvent(ClickShop);
            btnMutations.onClick += new EpicButton.EpicButtonEvent(ClickMutations);
            
            // Universe : When a new game is requested, get rid of the Beast Preview
            LoadingDoorsUIManager.onLoadNewGame += HandleLoad_NewGame;
            SaveManager.onFileLoadComplete += HandleEvent_SaveManager_FileLoadComplete;
			
            // Initialize variables
			_avatarList = new List<GameObject>();
			selectedAvatar = null;

			// Avatars are square and sized from the screen at Awake. Example: a 1920 px screen, a
			// row filling 0.5 of the viewport and a viewport filling 0.2 of its parent give 1920 *
			// 0.5 * 0.2 = 192 px.
			_avatarPixelHeight = Screen.height * UITools.GetPercentOfParentHeight(rectAvatarRow) * UITools.GetPercentOfParentHeight(rectPanelViewPort);
			_avatarPixelWidth = _avatarPixelHeight;

            // Set the equipped slot types
			iconBattleEquipped.equipSlot = Mutation.Type.Battle;
			iconBeastEquipped.equipSlot = Mutation.Type.Beast;
			iconSkinEquipped.equipSlot = Mutation.Type.Skin;
			
			// Start deactivated since the canvas group is always active, managing its own visibility
			Close();
		}

		// Use this for initialization
		void Start () {
            // Since the Beasts are the closest layer (in UI) to the camera, they don't have a Separate Canvas and rely on default Sorting Order
            SetSortingDetails(backgroundBeastPlatform, CanvasManager.CanvasSortingLayer.Beasts.ToString(), 1);

            // In addition to adjusting for the resolution of the screen, we need to adjust for the zoom level of Beasts Canvas (it changes the size)
            float canvasScaleFactor = CanvasManager.instance.canvasBeasts.transform.localScale.x;
            // Undoes the canvas zoom: a canvas scaled to 0.5 gives a factor of 2.
            float beastScaleFactor = 1.0f / canvasScaleFactor;
            
            // scale the preview to take up 1/3rd the screen
            float desiredPercentOfScreen = 4.8f;
            // With a factor of 2 this gives 2 * 4.8 * 0.35 = 3.36.
            float finalBeastScale = beastScaleFactor * desiredPercentOfScreen * Beast_Preview_Percent_Of_Screen_Height;
            loaderBeastPreview.transform.localScale = new Vector3(finalBeastScale, finalBeastScale, 1.0f);

            // Lock effects get the same scale so they line up with the preview.
            loaderLockEffects.transform.localScale = new Vector3(finalBeastScale, finalBeastScale, 1.0f);

            // scale the platform to be the height we want
            float desiredPixelSize = 1920.0f;
            // With a factor of 2 the platform scale is 2 * 1920 / 2048 = 1.875.
            float finalPlatformScale = beastScaleFactor * (desiredPixelSize / Beast_Platform_Native_Pixel_Height);
            backgroundBeastPlatform.transform.localScale = new Vector3(finalPlatformScale, finalPlatformScale, 1.0f);
		}	
		
		// Update is called once per frame
		void Update () {
            // During the first Update (necessary because the RectTransform doesn't resize 
            // until then), disable the LayoutGroup component
            if (_disableLayoutGroups) {
                mutationsLayoutGroup.enabled = false;
                _disableLayoutGroups = false;
            }
            
			// Handle back navigation on Android OS
			if (Input.GetKeyDown(KeyCode.Escape)
                && !SettingsUIManager.instance.gameObject.activeInHierarchy 
                && !ChallengesUIManager.instance.gameObject.activeInHierarchy 
                && !ConfirmUIManager.instance.gameObject.activeInHierarchy
                && !MutationsUIManager.instance.gameObject.activeInHierarchy
                && !ShopUIManager.instance.gameObject.activeInHierarchy
                && !MutationEquipUIManager.instance.gameObject.activeInHierarchy
                && !BeastStatsUIManager.instance.gameObject.activeInHierarchy
                && !NotificationUIManager.instance.gameObject.activeInHierarchy
                && !PlayGameUIManager.instance.gameObject.activeInHierarchy 
                && !DisablerGlobalUIManager.instance.gameObject.activeInHierarchy) {
                ConfirmUIManager.instance.OpenConfirm_Quit();
			}
            
            
            // The 0.01 and 0.99 margins let the arrows hide at the ends even when the scroll
            // position stops just short of exactly 0 or 1.
            moreScrollLeft.SetActive(scrollRectAvatars.horizontalNormalizedPosition > 0.01f); 
            moreScrollRight.SetActive(scrollRectAvatars.horizontalNormalizedPosition < 0.99f);
		}
    #endregion
	
	#region Event Handlers
		void ClickAvatar(EpicButton btn) {
			EpicButtonAvatar newAvatar = btn as EpicButtonAvatar;
			// Invalid clicks also clear the selection and destroy previews, so nothing stays
			// centered.
			if (newAvatar == null) {
				Debug.LogWarning("Clicked Avatar Button is null");
                ResetDetails();
				return;
			}

			if (newAvatar.beastData == null) {
				Debug.LogWarning("Avatar " + newAvatar.name + " is missing a Beast Prefab!");
                ResetDetails();
				return;
			}

			// Determine if the scroll rect will be manually shifting...this happens when 
			// the avatar is at one of the ends of the scrollable area and can't be
			// normally centered
			// Read the current pixel value of the avatar
			float relativeRight = btn.gameObject.GetComponent<RectTransform>().offsetMax.x + rectAvatarScroll.offsetMin.x;
			float relativeLeft = btn.gameObject.GetComponent<RectTransform>().offsetMin.x + rectAvatarScroll.offsetMin.x;
			float shiftAmount = 0.0f;
			if (relativeRight > Screen.width) {
				shiftAmount = Screen.width - (relativeRight);
				UITools.Shift(rectAvatarScroll.gameObject, shiftAmount);
            } else if (relativeLeft < 0.00f) {
				shiftAmount = -relativeLeft;
				UITools.Shift(rectAvatarScroll.gameObject, shiftAmount);
			}
			
			// The beast details are being changed, reset them to remove any temporary info:
            ResetDetails(true);
            selectedAvatar = newAvatar;

            // Update the beast preview
			CreateBeastPreview(selectedAvatar.beastType);

			// Update the text data
			BeastData beastData = selectedAvatar.beastData;
			if (beastData != null) {
				textBeastName.text = beastData.beastName;

                textBeastPower.text = beastData.description;
				
				// Lock Info
				textUnlockPrice.text = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit) + EpicUtils.AddCommas(beastData.price);

				ShowMutationsForSelectedBeast(beastData);

				UpdateButtons();
			}
		}

        void ClickPlay(EpicButton btn) {
            // At 20 or more batteries the battery confirm comes first, and a saved battle is not
            // offered on this path. ClickPlayProceed runs only if the player confirms.
            if (PlayerManager.instance.batteries >= PlayerManager.Max_Batteries) {
                ConfirmUIManager.instance.OpenConfirm_PlayMaxBatteries(new ConfirmLayout_Default.ConfirmFunction(ClickPlayProceed));
            } else if (SaveManager.instance.DoesBattleSaveExist()) {
				BattleSaveBlob blob = SaveManager.instance.LoadBattleBlob();
				ConfirmUIManager.instance.OpenConfirmResumeGame(blob);
            } else {
                ClickPlayProceed();
            }
        }

        /// <summary>
        /// Requires a selected avatar.
        /// </summary>
        public void ClickPlayProceed() {
            // Open the dialog - it will create the Battle and close this screen
            PlayGameUIManager.instance.Open(selectedBeastData, selectedAvatar.colorHead);
        }

		public void ConfirmContinueSave() {
			// Setup the UI
			BattleSaveBlob blob = SaveManager.instance.LoadBattleBlob();
			// Throws KeyNotFoundException if the saved beast type has no avatar, or if Open never
			// built the avatars. Only the selection changes here; the preview, text and buttons
			// are not refreshed.
			selectedAvatar = _avatarLookup[blob.beastType];

			if (onContinueSave != null) {
				onContinueSave(blob);
			}
		}
		
        public void ClickBattleMutation(EpicButton btn) {
            // The wave number in the message is fixed text, not read from the beast data.
            if (!selectedBeastData.canEquipMutations) {
                PopupUIManager.instance.CreateDisabledPopup("Reach wave " + BeastData.Wave_To_Unlock_Equip_Slots + " to equip Mutations", null, 4);
				return;
			}
			MutationEquipUIManager.instance.Open(selectedBeastData.beastType, Mutation.Type.Battle);
		}
		
        public void ClickBeastMutation(EpicButton btn) {
            if (!selectedBeastData.canEquipMutations) {
                PopupUIManager.instance.CreateDisabledPopup("Reach wave " + BeastData.Wave_To_Unlock_Equip_Slots + " to equip Mutations", null, 4);
				return;
			}

			// Unlike the battle slot, the beast and skin slots refuse to open when there is
			// nothing to equip.
			if (MutationManager.instance.GetEquippableMutations(selectedBeastData.beastType, Mutation.Type.Beast).Count == 0) {
				PopupUIManager.instance.CreateDisabledPopup("No Beast Mutations unlocked for " + selectedBeastData.beastName, null, 3);
				return;
			}
			
			MutationEquipUIManager.instance.Open(selectedBeastData.beastType, Mutation.Type.Beast);
        }
		public void ClickBeastSkin(EpicButton btn) {
            if (!selectedBeastData.canEquipMutations) {
                PopupUIManager.instance.CreateDisabledPopup("Reach wave " + BeastData.Wave_To_Unlock_Equip_Slots + " to equip Mutations", null, 4);
				return;
			}

        	if (MutationManager.instance.GetEquippableMutations(selectedBeastData.beastType, Mutation.Type.Skin).Count == 0) {
				PopupUIManager.instance.CreateDisabledPopup("No Skins unlocked for " + selectedBeastData.beastName, null, 3);
				return;
			}
			
			MutationEquipUIManager.instance.Open(selectedBeastData.beastType, Mutation.Type.Skin);
        }

		void ClickLeaders(EpicButton btn) {
			PlatformServicesManager.instance.ShowLeaderboardMainMenu();
		}
        
        public void ClickStats(EpicButton btn) {
            BeastStatsUIManager.instance.Open(selectedBeastData, selectedAvatar.colorHead);
        }

		void ClickShop(EpicButton btn) {
			ShopUIManager.instance.Open(ShopUIManager.ScrollHeader.Specials);
		}

        void ClickMutations(EpicButton btn) {
            MutationsUIManager.instance.Open();
        }

        void ClickUnlock(EpicButton btn) {
			if (selectedAvatar == null) {
                return;
            }

			if (onClickUnlockBeast != null) {
				// The listener handles the purchase itself. CompletePurchaseUnlockSelectedBeast is
				// handed over as the step to run once it succeeds.
				onClickUnlockBeast(selectedAvatar, CompletePurchaseUnlockSelectedBeast);
			}
        }
		
        void DisabledClickPlay(EpicButton btn) {
            PopupUIManager.instance.CreateDisabledPopup("Choose an unlocked Beast to play.", null, 3);
		}
	
		void HandleLoad_NewGame() {
            Close();
		}
        
        void HandleEvent_SaveManager_FileLoadComplete() {
            // Reopening reruns the selection, lock and alert updates against the newly loaded
            // save. _initialized stays true, so the avatars are not rebuilt.
            if (gameObject.activeInHierarchy) {
                // reload the beast menu
                Close();
                Open();
            }
        }
    #endregion
	
	#region Class Methods
        public void Open() {
			// Activated first so the simulated click and any coroutine it starts run on an active
			// object; StartCoroutine fails on an inactive one.
			gameObject.SetActive(true);
			
			if (!_initialized) {
				BuildBeastAvatars();
				
				// Take the height and scale it by 3.1 to accommodate each mutation
				float mutPanelHeight, mutPanelWidth, mutPanelWidthContainer;
				Rect rRect = UITools.GetRectTransformPixelSize(rectPanelMutations);

				mutPanelHeight = rRect.height; 
				// Example: a 300 px tall panel gives slots 250 px wide and a 775 px container, and
				// the name panel gets 775 * 1.07 = 829.25 px. A y of 0 in sizeDelta leaves the
				// height to the anchors.
				mutPanelWidth = 0.83333f * mutPanelHeight;
				mutPanelWidthContainer = 3.1f * mutPanelWidth;
                
				rectPanelMutations.sizeDelta = new Vector2(mutPanelWidthContainer, 0.0f);
                rectTransformPanelLocked.sizeDelta = new Vector2(mutPanelWidthContainer, 0.0f);
                rectTransformNamePowerOptions.sizeDelta = new Vector2(mutPanelWidthContainer * 1.07f, 0.0f);

				_initialized = true;
			}

            // Select the first Avatar:
            if (selectedAvatar == null) {
                // Throws if no avatars were built. Re-clicking an existing selection refreshes the
                // preview, text and mutation slots.
                _avatarList[0].GetComponent<EpicButtonAvatar>().SimulateClick();
            } else {
                selectedAvatar.SimulateClick();
            }
            
            // Update the locks:
            UpdateAvatarLocks();
            
            // Update the button for locking/unlocking (this fixes a bug when we open from the results screen all at once)
            UpdateButtons();

			UpdateAlerts();

			// Only runs 0 through 9 are reported.
			if (PlayerManager.instance.completedRuns < 10) {
				Analytics.CustomEvent("main_menu", new Dictionary<string, object> {
					{ "completedRuns", PlayerManager.instance.completedRuns }
				});
			}

			// See if we should be showing a tutorial
			TutorialManager.instance.ShowBeastSelectTutorial();
		}
		
		void Close() {
			gameObject.SetActive(false);
		}
		
        void CreateBeastPreview(BeastManager.BeastType beastType) {
            // The preview should be a sibling to the platform!
            _activeBeastPreview = BeastManager.instance.CreateBeastPreview(beastType);
			// With a null preview, _activeBeastPreview stays null and the skin update later
			// receives null.
			if (_activeBeastPreview == null) {
				return;
			}
			
            // Beast scaling done in Prefab from BeastPool by only applying screen resize ratio
            _activeBeastPreview.transform.SetParent(loaderBeastPreview.transform, false);

            // Order 3 draws above the platform (1) and below the unlock particles (6 and 7).
            SetSortingDetails(_activeBeastPreview, CanvasManager.CanvasSortingLayer.Beasts.ToString(), 3);
        }
		
        void BuildBeastAvatars() {
			foreach (GameObject prefab in BeastDataManager.instance.avatarPrefabList) {
                GameObject avatarBtn = Instantiate(prefab);
				
				// Prefabs without an EpicButtonAvatar are still parented and listed but are never
				// clickable, and UpdateAvatarLocks stops at them.
				EpicButtonAvatar avatarButton = avatarBtn.GetComponent<EpicButton>() as EpicButtonAvatar;
				if (avatarButton != null) {
                    avatarButton.parentScrollRect = scrollRectAvatars;
					avatarButton.SetGroup(EpicButton.BtnGroups.BeastAvatars);
					avatarButton.onClick += new EpicButton.EpicButtonEvent(ClickAvatar);

                    if (avatarButton.tempLock) {
                        avatarButton.interactable = false;
                    }

					// Dictionary.Add throws on a duplicate beast type, so each prefab must carry a
					// distinct one.
					_avatarLookup.Add(avatarButton.beastType, avatarButton);
				}

				avatarBtn.transform.SetParent(rectAvatarScroll.transform, false);
				avatarBtn.transform.localScale = Vector3.one;

				// The width follows the count of beast data, not the count of prefabs. Example: 8
				// beasts at 192 px give 1536 px. The same value is reassigned on every pass.
				rectAvatarScroll.sizeDelta = new Vector2(_avatarPixelWidth * BeastDataManager.instance.allBeastData.Count, 0.0f);
				
                _avatarList.Add(avatarBtn);
            }
        }

		/// <summary>
		/// With true, only the current preview is recycled. Otherwise a coroutine destroys all
		/// previews, which requires this object to be active.
		/// </summary>
		void ResetDetails(bool recycleBeastPreview = false) {
            selectedAvatar = null;

			if (recycleBeastPreview) {
				if (_activeBeastPreview != null) {
					ObjectPool.Recycle(_activeBeastPreview);
				}
			} else {
				StartCoroutine(BeastManager.instance.DestroyBeastPreviews());
			}
		}
        void SetSortingDetails(GameObject sortObject, string sortingLayerName, int sortingOrder) {
            // Inactive children are skipped, so renderers activated later keep their old sorting.
            SpriteRenderer[] allSpriteRenderers = sortObject.GetComponentsInChildren<SpriteRenderer>();
            foreach(SpriteRenderer spriteRndr in allSpriteRenderers) {
                spriteRndr.sortingLayerName = sortingLayerName;
                spriteRndr.sortingOrder = sortingOrder;
            }
        }

		void UpdateAvatarLocks() {
            // Returns at the first avatar without the component and leaves the rest unchanged.
            for(int ii = 0; ii < _avatarList.Count; ii++) {
                EpicButtonAvatar avatarButton = _avatarList[ii].GetComponent<EpicButtonAvatar>();
                if (avatarButton == null) {
                    Debug.LogError("Avatar is Null when attempting to update locks");
                    return;
                }
				if (avatarButton.isUnlocked) {
					avatarButton.ShowAsUnlocked();
				} else {
					avatarButton.ShowAsLocked();
				}

				avatarButton.imageStar.SetActive(avatarButton.isMaxed);
            }
		}

		void UpdateButtons() {
			if (selectedAvatar == null) {
				return;
			}

			if (selectedAvatar.isUnlocked) {
				panelMutations.SetActive(true);
                panelLocked.SetActive(false);

                // Both gradients take their color from the upper one, so the lower image also gets
                // the upper image's RGB. Locked beasts use the darker 0.72 alpha.
                Color alphaColor = imageGradientUp.color;
                alphaColor.a = 0.3f; // Theme alpha value
                imageGradientUp.color = alphaColor;
                imageGradientDown.color = alphaColor;

				btnPlay.interactable = true;
                loaderLockEffects.SetActive(false);
			} else {
				panelMutations.SetActive(false);
                panelLocked.SetActive(true);

                Color alphaColor = imageGradientUp.color;
                alphaColor.a = 0.72f; // Theme alpha value
                imageGradientUp.color = alphaColor;
                imageGradientDown.color = alphaColor;

				btnPlay.interactable = false;
                loaderLockEffects.SetActive(true);
			}
		}
        
        public void CompletePurchaseUnlockSelectedBeast() {
			if (selectedAvatar == null) {
				Debug.LogError("Attempting to unlock a null beast!");
				return;
			}

			selectedAvatar.Unlock();
            // Re-clicking the avatar refreshes the panels, buttons and preview for the unlocked
            // state.
            selectedAvatar.SimulateClick();

			ParticleManager.instance.CreateParticle(ParticleManager.ParticleType.DebrisExplodeFull, Vector2.zero, 0.0f, loaderParticles, loaderParticles, true, CanvasManager.CanvasSortingLayer.Beasts.ToString(), 6);
			ParticleManager.instance.CreateParticle(ParticleManager.ParticleType.BombExplodeLarge, Vector2.zero, 0.0f, loaderParticles, loaderParticles, true, CanvasManager.CanvasSortingLayer.Beasts.ToString(), 7);
            AudioManager.instance.PlaySound(AudioManager.instance.explodeClip);
        }
		public void EquipMutationForSelectedBeast(Mutation.Type slotType, Mutation mutation) {
			switch(slotType) {
            case Mutation.Type.Battle:
                selectedBeastData.battleMutation = mutation;
				UpdateBattleMutation(selectedBeastData);
				break;
			case Mutation.Type.Beast:
                selectedBeastData.beastMutation = mutation;
				UpdateBeastMutation(selectedBeastData);
				break;
			case Mutation.Type.Skin:
                selectedBeastData.skinMutation = mutation;
				UpdateSkinMutation(selectedBeastData);
				break;
            }
        }
		
		public void ShowMutationsForSelectedBeast(BeastData beastData) {
            UpdateBattleMutation(beastData);
			UpdateBeastMutation(beastData);
			UpdateSkinMutation(beastData);
        }

		void UpdateBattleMutation(BeastData beastData) {
			MutationIconUI_Equipped mutationIcon = btnBattleMutation.GetComponent<MutationIconUI_Equipped>();
            mutationIcon.Setup(beastData.battleMutation);

            mutationIcon.ToggleLocked(!beastData.canEquipMutations);
		}

		void UpdateBeastMutation(BeastData beastData) {
			MutationIconUI_Equipped mutationIcon = btnBeastMutation.GetComponent<MutationIconUI_Equipped>();
            mutationIcon.Setup(beastData.beastMutation);
			
            mutationIcon.ToggleLocked(!beastData.canEquipMutations);
		}

		void UpdateSkinMutation(BeastData beastData) {
			MutationIconUI_Equipped mutationIcon = btnSkinMutation.GetComponent<MutationIconUI_Equipped>();
			mutationIcon.Setup(beastData.skinMutation);

            mutationIcon.ToggleLocked(!beastData.canEquipMutations);

            // The fallback reads selectedBeastData rather than beastData, so a selected avatar is
            // needed even when a beast is passed in.
            string newSkinName = (beastData.skinMutation != null) ? beastData.skinMutation.GetSkinValue().ToString() : selectedBeastData.defaultSkin.ToString();
            BeastManager.instance.ApplySkinToBeast(_activeBeastPreview, newSkinName, beastData.beastType);

            // Runs on every skin refresh, including each avatar click and each equip, and scans
            // all loaded assets each time.
            Resources.UnloadUnusedAssets();
		}

		
		int GetCurrentAvatarIndex() {
			// Avatars use the beast type as a name
			int index = (int)selectedBeastData.beastType;
			return (index-1);
		}

		public Mutation GetEquippedMutationByType(Mutation.Type mutationType) {
			switch(mutationType) {
            case Mutation.Type.Battle:
                return selectedBeastData.battleMutation;
			case Mutation.Type.Beast:
				return selectedBeastData.beastMutation;
			case Mutation.Type.Skin:
				return selectedBeastData.skinMutation;
			default:
				return null;
			}
		}

		public void ShowBeastPreview() {
			loaderBeastPreview.SetActive(true);
		}

		public void UpdateAlerts() {
			imageCrateAlert.gameObject.SetActive(ShouldShowCrateAlert());
			imageMutationAlert.gameObject.SetActive(ShouldShowMutationAlert());
		}

		public void HideBeastPreview() {
			loaderBeastPreview.SetActive(false);
		}

		bool ShouldShowCrateAlert() {
			if (PlayerManager.instance == null) {
				return false;
			}

			return PlayerManager.instance.canStartUnlockingAnyCrate || PlayerManager.instance.canTeleportCrate || PlayerManager.instance.isAnyCrateUnlocked;
		}
		
		bool ShouldShowMutationAlert() {
			if (MutationManager.instance == null) {
				return false;
			}

			// Only one of the two alerts shows, and the crate alert takes priority.
			return !ShouldShowCrateAlert() && MutationManager.instance.AreAnyMutationsUnseen();
		}
	#endregion
}
