/*
 * Runs the in-game menus: the pause/settings panel, the player-settings tabs for weapons, skills
 * and store, inventory, loot, quests, full map, help pages, popups and item info, plus saving and
 * store purchases. Each open method dismisses whichever other panel flag is set, sets its own
 * flag, brings in its panel and calls pauseGame; close methods clear the flag and call
 * unPauseGame, and anyPanelOpened reads those flags so a popup only unpauses when nothing else is
 * open. Gold purchases are settled locally in buyItem against the Character singleton. Real-money
 * purchases go through purchaseJNICall to an AndroidJavaClass and end in handle, which passes
 * error codes to herr, and both clear the in-progress lock through releaseI. Many private methods
 * are reached only through a button's methodToInvoke string, so renaming one silently breaks its
 * button.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System.Collections.Generic;
using System.Linq;

public class PauseMenu : MonoBehaviour {

    #region Variables Declaration
	/// <summary>
	/// The BILLING_RESPONSE_RESULT_* values are compared in herr against the integer parsed from
	/// the purchase result string, and each one selects a popup index for showPopup.
	/// </summary>
	private static int BILLING_RESPONSE_RESULT_USER_CANCELED 			=  1;
	private static int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE 	    =  3;
	private static int BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE 		=  4;
	private static int BILLING_RESPONSE_RESULT_DEVELOPER_ERROR 		    =  5;
	private static int BILLING_RESPONSE_RESULT_ERROR 					=  6;
	private static int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED 	    =  7;
	private static int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED 			=  8;

	/// <summary>
	/// The IABHELPER_* codes are all negative and distinct from the positive billing codes, so herr
	/// can test every constant in one else-if chain without overlap.
	/// </summary>
	private static int IABHELPER_ERROR_BASE 							= -1000;
	private static int IABHELPER_REMOTE_EXCEPTION 						= -1001;
	private static int IABHELPER_BAD_RESPONSE 							= -1002;
	private static int IABHELPER_VERIFICATION_FAILED 					= -1003;
	private static int IABHELPER_SEND_INTENT_FAILED 					= -1004;
	private static int IABHELPER_USER_CANCELLED 						= -1005;
	private static int IABHELPER_UNKNOWN_PURCHASE_RESPONSE 			    = -1006;
	private static int IABHELPER_MISSING_TOKEN 						    = -1007;
	private static int IABHELPER_UNKNOWN_ERROR 						    = -1008;
	private static int IABHELPER_SUBSCRIPTIONS_NOT_AVAILABLE 	        = -1009;
	private static int IABHELPER_INVALID_CONSUMPTION 					= -1010;

	/// <summary>
	/// BR_1 to BR_9 are the success codes 100 to 108 that handle grants against; handle sends any
	/// value below BR_1 to herr, so every error code must stay below 100 to be treated as an error.
	/// </summary>
	private static int BR_1 											=  100;
	private static int BR_2 											=  101;
	private static int BR_3 											=  102;
	private static int BR_4 											=  103;
	private static int BR_5 											=  104;
	private static int BR_6 											=  105;
	private static int BR_7 											=  106;
    private static int BR_8 											=  107;
    private static int BR_9                                             =  108;
    /// <summary>
    /// Both of these are below BR_1, so handle routes them to herr, which tests them before the
    /// billing and helper codes.
    /// </summary>
    private static int ERROR_NO_INTERNET = -1;
    private static int ERROR_SERVER_DOWN = -2;

    //Assigned on the inspector
    public UIButton[] panelSettingsButton;
    public GameObject storePreviewLight;

    /// <summary>
    /// panelSaveGame is brought in by the save methods before SaveGameAfter runs, and
    /// panelSaveGameText receives its result message.
    /// </summary>
    public UIPanelManager panelSaveGame;
    public UIButton panelSaveGameText;
    public SkillManager skillManagerScript;
    public UIPanelManager panelMOGAManager;

    public UIPanelManager panelHelp;
    public UIPanelManager panelHelpContent;
    /// <summary>
    /// Indexes 0 to 21 are written by showPanelHelpContent; index 0 is the page title on every
    /// page, and index 13 is the line cleared by hideAPanel and refilled by restoreAPanel.
    /// </summary>
    public SpriteText[] panelHelpSpriteText;
    /// <summary>
    /// panelHelpAux indexes 0 to 6 are toggled on help page 0, with 1 to 5 shown for touch controls
    /// and 0 or 6 shown for the IsMogaAvailable layouts.
    /// </summary>
    public UIButton[] panelHelpAux;
    public UIButton panelHelpNextButton;
    public UIButton panelHelpPreviousButton;
    public UIButton panelHelpRA;

    public UIPanelManager panelExpandInventory;
    public UIButton expandInventoryText;
    public UIButton expandButtonYes;

    public UIPanelManager panelFinal;
    public UIButton panelFinalText;

    public UIPanelManager panelSettings;

    public UIPanelManager panelPlayerSettings;

    public UIPanelManager panelPopupManager;
    public UIButton popupWindow;

    public UIPanelManager panelsManager;

    public UIPanelManager panelInventory;

    public UIPanelManager panelLoot;

    public UIPanelManager panelQuests;

    public UIPanelManager panelMap;
    public FullMap fullMapCamera;

    public UIPanelManager panelItemInfo;

    public UIPanelManager panelRA;

    public UIButton selectedQuestFrame;
    public SpriteText[] questList;
    public SpriteText questCounter;
    public SpriteText questText;
    public SpriteText questTitle;
    public UIButton questRewardIcon;
    public SpriteText questRewardTitle;
    public SpriteText questRewardValue;
    public UIButton questDeclineButton;
    public UIButton questDeclineButtonTick;
    public UIButton questSelectButton;
    public UIButton questSelectButtonTick;
    public UIButton questRewardFrame;

    public UIButton itemInfoIcon;
    public UIButton itemInfoBlackTag;
    public SpriteText itemInfoTitle;
    public UIButton itemInfoDesc;
    public UIButton useOrEquipInfoButton;
    public UIButton useOrEquiInfoButtonTick;
    public SpriteText itemInfoSubTitle;
    public UIButton itemInfoQuality;
    public SpriteText itemInfoError;
    public SpriteText itemInfoQuantity;
    public UIButton itemInfoExtra;

    /// <summary>
    /// Each loot slot transform must carry BeginDrag and UIButton components and children named
    /// "Loot Title", "Loot Desc" and "Black Tag", since Awake looks them up by those names.
    /// </summary>
    public Transform[] lootItem;
    public Transform lootAll;
    public Transform lootAllTick;
    public Transform lootAllText;
    public Transform dropAll;
    public Transform dropAllTick;
    public Transform dropAllText;
    private Transform[] lootItemBlackTag;

    /// <summary>
    /// These arrays are filled in Awake in the same order as lootItem, so one index refers to the
    /// same visual loot slot in every array and matches the position of the item in
    /// currentLootList.
    /// </summary>
    private BeginDrag[] lootItemScript;
    private UIButton[] lootItemButton;
    private SpriteText[] lootItemTitle;
    private SpriteText[] lootItemDesc;
    private Transform[] lootItemCount;
    public BeginDrag[] inventorySlot;
    public BeginDrag[] weaponsSlot;

    public Transform lootFrameTransform;
    public Transform lootFrameIconTransform;
    /// <summary>
    /// The *IniPos fields are captured once in Start; openInventory shifts the loot panel pieces to
    /// fixed x positions while the inventory is open beside it, and closeInventory, openLootPanel
    /// and closeLootPanel put them back from these values.
    /// </summary>
    private Vector3 lootFrameIniPos;
    private Vector3 lootFrameIconIniPos;
    private Vector3 lootButtonIniPos;
    private Vector3 lootItemCountIniPos;
    private Vector3 lootAllIniPos;
    private Vector3 lootAllTickIniPos;
    private Vector3 lootAllTextIniPos;
    private Vector3 dropAllIniPos;
    private Vector3 dropAllTickIniPos;
    private Vector3 dropAllTextIniPos;

    public SpriteText playerName;
    public UIPanel panelWeapons;
    public UIPanel panelSkills;
    public UIPanel panelStore;
    public UIButton[] storeBuyButton;
    public UIButton[] storeWeaponStats;
    public UIButton storeStatsButton;
    public MeshRenderer storeRenderObject;
    public SpriteText storeItemName;
    public UIButton storePrice;
    public UIButton storeDollar;
    /// <summary>
    /// storeItem is the store catalogue shown eight per page; storeCurrentItem is an absolute index
    /// into this array, not a slot position.
    /// </summary>
    public StoreItem[] storeItem;
    public UIButton[] storeSlot;
    /// <summary>
    /// storeCurrentItem is the absolute catalogue index of the selected item, e.g. the third slot
    /// on page 2 is index 10; getOriginalStorePos turns it back into a slot position.
    /// </summary>
    [HideInInspector]
    public int storeCurrentItem;
    public SpriteText storeGold;
    public UIButton[] blinkGold;

    public UIButton weaponsButton;
    public UIButton skillsButton;
    public UIButton storeButton;

    private SpriteText weaponsButtonText;
    private SpriteText skillsButtonText;
    private SpriteText storeButtonText;
    /// <summary>
    /// storeCurrentRow is the 1-based store page; storePagePrev and storePageNext wrap it between 1
    /// and totalStorePages.
    /// </summary>
    private int storeCurrentRow = 1;
    /// <summary>
    /// While storePreview is true the selected item shows its 3D preview and the stat lines stay
    /// hidden; showStoreStats flips it.
    /// </summary>
    private bool storePreview = true;
    /// <summary>
    /// Tab label colour for the active player-settings tab; colorNormal is used for the other two.
    /// </summary>
    private Color colorSelected = new Color(0.745f, 0.667f, 0.314f, 1f);
    private Color colorNormal = new Color(1f, 1f, 1f, 1f);

    public SpriteText skillPoints;
    public UIButton skillLeftArrow;
    public UIButton skillRightArrow;
    /// <summary>
    /// currentSkill takes the values 0, 1 and 2, which updateSkills maps to the Shadows, Traps and
    /// Weapons disciplines; the arrow handlers wrap it around that range.
    /// </summary>
    private int currentSkill = 0;
    public SpriteText skillText;

    /// <summary>
    /// The open methods each dismiss the other panels and clear their flags, so normally only one
    /// of these is true, except that lootPanelOpened may stay set beside inventoryOpened; Update
    /// and anyPanelOpened decide closing and unpausing from them.
    /// </summary>
    private bool settingsOpened = false;
    [HideInInspector]
    public bool playerSettingsOpened = false;
    private bool inventoryOpened = false;
    [HideInInspector]
    public bool lootPanelOpened = false;
    private bool questsPanelOpened = false;
    /// <summary>
    /// While mapPanelOpened is set, pauseGame leaves Time.timeScale and the minimap camera alone
    /// and unPauseGame does not re-enable the minimap camera, because the full map runs with the
    /// game unpaused.
    /// </summary>
    public bool mapPanelOpened = false;
    [HideInInspector]
    public bool userManualOpened = false;
    /// <summary>
    /// canCloseUserManual starts false and is set only by closePanelHelp; Update will not close the
    /// help panel with Escape or Return until it is true.
    /// </summary>
    public bool canCloseUserManual = false;
    public UIButton mainWeaponSlot;
    public UIButton offhandWeaponSlot;
    public SpriteText offhandWeaponQuantity;
    public UIButton offhandWeaponQuantityBlackTag;
    public UIButton[] playerStatsText;

    public UIButton[] availableSkills;
    private BeginDrag[] availableSkillsScript;
    /// <summary>
    /// currentPlayerTab is 0 for weapons, 1 for skills and 2 for store; openPlayerSettingsMenu
    /// reopens on this tab and the tab button handlers ignore a press on the tab already shown.
    /// </summary>
    [HideInInspector]
    public int currentPlayerTab;

    /// <summary>
    /// iaProce is true while a real-money purchase is in flight; purchaseJNICall refuses a second
    /// call until releaseI clears it.
    /// </summary>
    public bool iaProce;

    /// <summary>
    /// One glow button per visible store slot, found in Awake under each slot's "Glow" child;
    /// exactly one is shown, on the selected item's slot position.
    /// </summary>
    private UIButton[] storeItemGlow;

    /// <summary>
    /// Set the first time bloom is turned on so the warning popup in changeBloom appears at most
    /// once for this component's lifetime.
    /// </summary>
    private bool bloomPopup;

    //Skills description variables
    public SpriteText skillDescTitle;
    /// <summary>
    /// skillDescButton indexes 0, 1 and 2 hold the cooldown, damage or duration, and description
    /// lines written by updateSkillDesc.
    /// </summary>
    public UIButton[] skillDescButton;

    /// <summary>
    /// These three are found by GameObject name in Awake, so the objects must exist and be active
    /// in the scene at that time.
    /// </summary>
    private UIButton inventoryArrowLeft;
    private UIButton inventoryArrowRight;
    private UIButton inventoryCurrentPage;

    private Camera minimapCamera;

    /// <summary>
    /// Number of eight-slot store pages, computed once in Awake from storeItem.Length.
    /// </summary>
    private int totalStorePages;

    //Sound settings
    public UISlider musicSlider;
    /// <summary>
    /// All three sliders share sliderDelegate for value changes, which tells them apart by
    /// reference, and each has its own input delegate for press and release.
    /// </summary>
    public UISlider effectsSlider;
    public UISlider voiceSlider;
    /// <summary>
    /// MusicEnum selects which GameManager volume getVolumePercent reads and which label
    /// getVolumeText builds.
    /// </summary>
    private enum MusicEnum{ MUSIC, EFFECTS, VOICE };

    //Character Info
    [HideInInspector]
    public CheckMOGAInput checkMOGAInput;

    /// <summary>
    /// popupOpened tracks the generic popup; popupExpandInventoryOpened is shared by the
    /// expand-inventory and cant-remove popups because both use panelExpandInventory.
    /// </summary>
    public bool popupOpened = false;
    public bool popupExpandInventoryOpened = false;
    /// <summary>
    /// currentHelpPanelContent is the help page index from 0 to 5; helpNextPanel closes the help
    /// when it passes currentHelpPanelContentEnd.
    /// </summary>
    [HideInInspector]
    public int currentHelpPanelContent = 0;
    /// <summary>
    /// finalTextCount counts how many closing texts have been shown; finalTouch counts touches
    /// toward the next advance in nextFinal.
    /// </summary>
    private int finalTextCount = 0;
    private int finalTouch = 0;

    //MOGA
    private int currentHelpPanelContentEnd = 4;

    /// <summary>
    /// Index into Character.currentQuests of the quest shown in the quest panel; activateQuest and
    /// deleteQuest act on it.
    /// </summary>
    private int lastQuestSelected = 0;

    /// <summary>
    /// Holds the Java class used for an in-flight purchase so releaseI can dispose it when the
    /// result arrives.
    /// </summary>
    private AndroidJavaClass dataClass;

    /// <summary>
    /// This is the caller's list object, not a copy, so removing or clearing items here also
    /// empties the list the loot source holds.
    /// </summary>
    private List<ItemManager> currentLootList;

    private GameObject currentLootGameObject;

    /// <summary>
    /// The item last shown in the item info panel; parseUseItem uses or equips this item when the
    /// use button is pressed.
    /// </summary>
    private ItemManager lastItem;
    #endregion

    /// <summary>
    /// Caches components and registers input delegates; it runs before Start, which reads
    /// lootItemButton[0] and lootItemCount[0] filled here, so this order must stay.
    /// </summary>
    void Awake () {
        this.checkMOGAInput = GetComponent<CheckMOGAInput>();
        // Each tab button's first child must carry the SpriteText label that the tab methods
        // recolour.
        this.weaponsButtonText = weaponsButton.transform.GetChild(0).GetComponent<SpriteText>();        
        this.skillsButtonText = skillsButton.transform.GetChild(0).GetComponent<SpriteText>();        
        this.storeButtonText = storeButton.transform.GetChild(0).GetComponent<SpriteText>();

        this.weaponsButton.AddInputDelegate(parseWeaponsButton);
        this.skillsButton.AddInputDelegate(parseSkillsButton);
        this.storeButton.AddInputDelegate(parseStoreButton);

        skillLeftArrow.AddInputDelegate(parseSkillsLeftArrowButton);
        skillRightArrow.AddInputDelegate(parseSkillsRightArrowButton);

        // availableSkillsScript is parallel to availableSkills, and updateSkills fills its
        // BeginDrag entries in order.
        this.availableSkillsScript = new BeginDrag[this.availableSkills.Length];
        for(int i = 0; i < this.availableSkills.Length; i++) {
            this.availableSkillsScript[i] = (this.availableSkills[i]).GetComponent<BeginDrag>();
        }

        this.lootItemScript = new BeginDrag[this.lootItem.Length];
        this.lootItemButton = new UIButton[this.lootItem.Length];
        this.lootItemTitle = new SpriteText[this.lootItem.Length];
        this.lootItemDesc = new SpriteText[this.lootItem.Length];
        this.lootItemCount = new Transform[this.lootItem.Length];
        this.lootItemBlackTag = new Transform[this.lootItem.Length];
        // i2 walks the lootItem transforms in order so every parallel array lines up with the slot
        // index; a missing named child makes FindChild return null and the chained GetComponent
        // throw.
        int i2 = 0;
        foreach(Transform t in this.lootItem) {
            this.lootItemScript[i2] = t.GetComponent<BeginDrag>();
            this.lootItemButton[i2] = t.GetComponent<UIButton>();
            this.lootItemTitle[i2] = t.FindChild("Loot Title").GetComponent<SpriteText>();
            this.lootItemDesc[i2] = t.FindChild("Loot Desc").GetComponent<SpriteText>();
            this.lootItemBlackTag[i2] = t.FindChild("Black Tag").GetComponent<Transform>();
            // The count label is the slot button's own spriteText, so moving lootItemCount moves
            // that text rather than a separate child.
            this.lootItemCount[i2] = this.lootItemButton[i2].spriteText.transform;
            i2 = i2 + 1;
        }

        this.useOrEquipInfoButton.AddInputDelegate(parseUseItem);

        //Store items glow
        this.storeItemGlow = new UIButton[8];
        for(int i = 0; i < 8; i++) {
            this.storeItemGlow[i] = this.storeSlot[i].transform.FindChild("Glow").GetComponent<UIButton>();
        }

        this.inventoryArrowLeft = GameObject.Find("Inventory Arrow Left").GetComponent<UIButton>();
        this.inventoryArrowRight = GameObject.Find("Inventory Arrow Right").GetComponent<UIButton>();
        this.inventoryCurrentPage = GameObject.Find("Inventory Current Page").GetComponent<UIButton>();

        this.minimapCamera = GameObject.Find("Minimap Camera").GetComponent<Camera>();

        // Pages are rounded up so a partial last page still counts; e.g. 19 catalogue items give
        // 19 / 8 = 2.375, which CeilToInt turns into 3 pages.
        this.totalStorePages = Mathf.CeilToInt(this.storeItem.Length / 8.0f);

        // The same value-changed delegate is attached to every slider; sliderDelegate compares the
        // sender with each field to decide which volume to write.
        this.musicSlider.AddValueChangedDelegate(this.sliderDelegate);
        this.effectsSlider.AddValueChangedDelegate(this.sliderDelegate);
        this.voiceSlider.AddValueChangedDelegate(this.sliderDelegate);

        this.musicSlider.AddInputDelegate(sliderMusicDelegate);
        this.effectsSlider.AddInputDelegate(sliderPressDelegate);
        this.voiceSlider.AddInputDelegate(sliderVoiceDelegate); 
    }

    /// <summary>
    /// Runs after every Awake, so the component lookups above are available; it records where each
    /// loot layout piece starts so later methods can put the panel back.
    /// </summary>
    void Start () {
        if(Character.GetInstance().name != null) {
            this.playerName.Text = Character.GetInstance().name;
        }

        // Only the x of lootButtonIniPos and lootItemCountIniPos is reused later, applied to every
        // slot, so slot 0 stands for all slots horizontally.
        this.lootFrameIniPos = this.lootFrameTransform.localPosition;
        this.lootFrameIconIniPos = this.lootFrameIconTransform.localPosition;
        this.lootButtonIniPos = this.lootItemButton[0].transform.localPosition;
        this.lootItemCountIniPos = this.lootItemCount[0].transform.localPosition;
        this.lootAllIniPos = this.lootAll.localPosition;
        this.lootAllTickIniPos = this.lootAllTick.localPosition;
        this.lootAllTextIniPos = this.lootAllText.localPosition;
        this.dropAllIniPos = this.dropAll.localPosition;
        this.dropAllTickIniPos = this.dropAllTick.localPosition;
        this.dropAllTextIniPos = this.dropAllText.localPosition;

        // The input component is only active when IsMogaAvailable() reports true at start.
        this.checkMOGAInput.enabled = GameManager.GetInstance().IsMogaAvailable();
    }
	
    /// <summary>
    /// Escape or Return closes the topmost layer, one per key press: the expand popup first, then
    /// the generic popup, then the map; if nothing is paused it opens settings, otherwise it closes
    /// whichever panel flag is set.
    /// </summary>
    void Update () {
        // While uiManager.blockInput is set nothing here runs, including help paging; the save
        // methods call LockInput before their coroutine.
        if (GameManager.playerScript.uiManager.blockInput)
            return;

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return)) {
            // Menu keys do nothing while the player is dead.
            if (GameManager.playerScript.playerState != PlayerMain.state.death) {
                if (this.popupExpandInventoryOpened) {
                    this.hideExpandInventoryPopup();
                    return;
                } else if (this.popupOpened) {
                    // A popup over an open panel is closed with hidePopupKeepPause so the panel
                    // underneath stays paused; with no panel open, hidePopup may unpause.
                    if(this.settingsOpened || this.inventoryOpened || this.mapPanelOpened || this.playerSettingsOpened || this.questsPanelOpened || this.userManualOpened) {
                        this.hidePopupKeepPause();
                    } else {
                        this.hidePopup();
                    }
                    return;
                } else if (this.mapPanelOpened) {
                    this.closeMapPanel();
                } else if (!GameManager.gameIsPaused) {
                    this.openSettingsMenu();
                } else if(this.settingsOpened) {
                    this.Resume();
                } else if(this.inventoryOpened) {
                    this.closeInventory();
                } else if(this.mapPanelOpened) {
                    this.closeMapPanel();
                } else if(this.playerSettingsOpened) {
                    this.closePlayerSettings();
                } else if(this.questsPanelOpened) {
                    // Interface sound 12 is played here because closeQuestsPanel itself plays
                    // nothing, matching what openQuests and closeQuestsPanelSFX play.
                    GameManager.playerScript.effectManagerScript.playInterfaceSFX(12);
                    this.closeQuestsPanel();
                } else if(this.userManualOpened && this.canCloseUserManual) {
                    this.closePanelHelp();
                }
            }
        }

        // Help paging by gamepad keys is only checked while the help is open and IsMogaAvailable()
        // is true; going back needs a page above 0.
        if (this.userManualOpened && GameManager.GetInstance().IsMogaAvailable())
        {
            if (this.currentHelpPanelContent > 0)
            {
                if (MogaInput.GetKeyDown("joystick button 2") || MogaInput.GetKeyDown(KeyCode.LeftAlt) || MogaInput.GetKeyDown(KeyCode.LeftShift))
                {
                    this.helpPrevPanel();
                    // Returning after going back stops the same frame from also reading the
                    // next-page keys and undoing the step.
                    return;
                }
            }
            if (MogaInput.GetKeyDown("joystick button 0") || MogaInput.GetKeyDown(KeyCode.RightAlt) || MogaInput.GetKeyDown(KeyCode.RightShift))
                this.helpNextPanel();
        }
    }

    /// <summary>
    /// Both map-centering handlers only play the click sound; nothing here moves a camera.
    /// </summary>
    public void centerMapToPlayer() {
        playClickSFX();
    }

    public void centerMapToQuest() {
        playClickSFX();
    }

    /// <summary>
    /// Pauses, marks popupOpened and sets the popup text from Translations.getError for the given
    /// index; when _replace is given its "%STRING" token is replaced, e.g. showPopup(33, "48") puts
    /// 48 into that message.
    /// </summary>
    public void showPopup(int _translation, string _replace = null) {
        this.pauseGame();
        this.popupOpened = true;
        this.popupWindow.Text = string.Empty;
        if(_replace != null) {
            this.popupWindow.Text = Translations.GetInstance().getError(_translation).Replace("%STRING", _replace);
        } else {
            this.popupWindow.Text = Translations.GetInstance().getError(_translation);
        }

        GameManager.playerScript.showTranslucidScreen();
        this.panelPopupManager.BringIn("Panel Popup");
    }

    /// <summary>
    /// Unpausing is skipped when any of the six panel flags in anyPanelOpened is set, so a popup
    /// over the inventory leaves the game paused.
    /// </summary>
    public void hidePopup() {
        this.popupOpened = false;
        if (!this.anyPanelOpened())
        {
            this.unPauseGame();
        }
        this.panelPopupManager.Dismiss();
        GameManager.playerScript.closeTranslucidScreen();
    }

    /// <summary>
    /// Shows popup 21 with a click; reached as a button target.
    /// </summary>
    public void showPopupProjectiles() {
        this.playClickSFX();
        this.showPopup(21, null);
    }

    /// <summary>
    /// Only the six main panel flags are counted; lootPanelOpened, popupOpened and
    /// popupExpandInventoryOpened do not keep the game paused through this check.
    /// </summary>
    public bool anyPanelOpened()
    {
        if (settingsOpened || inventoryOpened || mapPanelOpened || playerSettingsOpened || questsPanelOpened || userManualOpened)
            return true;
        else
            return false;            
    }

    /// <summary>
    /// When the game is running it cures through an item: it consumes Antidote, else Elixir, from
    /// the inventory, otherwise it presses the action bar slot holding Antidote, else Elixir; popup
    /// 18 is shown when paused or when none is found.
    /// </summary>
    void showPoisonedDesc() {
        this.playClickSFX();
        if (!GameManager.gameIsPaused) {
            if(Character.GetInstance().hasItem(ItemManager.ItemName.Antidote) || Character.GetInstance().hasItem(ItemManager.ItemName.Elixir)) {
                // hasItem only says one of the two exists, so Antidote is looked up first and
                // Elixir is the fallback when the Antidote lookup returns null.
                Item _item = (Item)Character.GetInstance().getItemByName(ItemManager.ItemName.Antidote);
                if(_item == null) {
                    _item = (Item)Character.GetInstance().getItemByName(ItemManager.ItemName.Elixir);
                }
                if(_item != null) {
                    Character.GetInstance().consumeItem(ref _item);
                } else {
                    this.showPopup(18, null);
                }
            } else {
                int itemSlot = Character.GetInstance().isOnActionBarSlotByName(ItemManager.ItemName.Antidote);
                if(itemSlot != -1) {
                    // Reuses the player's stored pressEvt to drive the action bar slot as if it
                    // had been pressed, so the slot's own use logic runs.
                    Character.GetInstance().actionBarSlots[itemSlot].parseSlotButton(ref GameManager.playerScript.pressEvt);
                } else {
                    itemSlot = Character.GetInstance().isOnActionBarSlotByName(ItemManager.ItemName.Elixir);
                    if(itemSlot != -1) {
                        Character.GetInstance().actionBarSlots[itemSlot].parseSlotButton(ref GameManager.playerScript.pressEvt);
                    } else if(itemSlot == -1) {
                        this.showPopup(18, null);
                    }
                }
            }            
        } else {
            this.showPopup(18, null);
        }                
    }

    /// <summary>
    /// The three immune-status handlers only play the click and show a fixed popup: 34, 35 and 36.
    /// </summary>
    void showImmunePoisonDesc() {
        this.playClickSFX();
        this.showPopup(34, null);        
    }

    void showImmuneCurseDesc() {
        this.playClickSFX();
        this.showPopup(35, null);
    }

    void showImmuneIceDesc() {
        this.playClickSFX();
        this.showPopup(36, null);
    }

    /// <summary>
    /// Same flow as showPoisonedDesc for IceBreaking: consume it from the inventory if owned,
    /// otherwise press its action bar slot, otherwise popup 37, which is also shown while paused.
    /// </summary>
    void showIceDesc() {
        this.playClickSFX();
        if (!GameManager.gameIsPaused) {
            if(Character.GetInstance().hasItem(ItemManager.ItemName.IceBreaking)) {
                Item _item = (Item)Character.GetInstance().getItemByName(ItemManager.ItemName.IceBreaking);
                if(_item != null) {
                    Character.GetInstance().consumeItem(ref _item);
                } else {
                    this.showPopup(37, null);
                }
            } else {
                int itemSlot = Character.GetInstance().isOnActionBarSlotByName(ItemManager.ItemName.IceBreaking);
                if(itemSlot != -1) {
                    Character.GetInstance().actionBarSlots[itemSlot].parseSlotButton(ref GameManager.playerScript.pressEvt);
                } else {
                    this.showPopup(37, null);
                }
            }            
        } else {
            this.showPopup(37, null);
        }         
    }

    /// <summary>
    /// saveGameSettings closes the settings panel and unpauses, then showPanelHelp pauses again, so
    /// the help opens over a clean state with the options saved.
    /// </summary>
    private void openHelpPanel() {
        this.saveGameSettings();
        this.showPanelHelp(0);
    }

    /// <summary>
    /// Returns true when the help has not been marked as seen: a missing HELP key or a stored false
    /// both give true.
    /// </summary>
    public bool showInitialPopup() {
        if (PreviewLabs.PlayerPrefs.HasKey("HELP"))
            return !PreviewLabs.PlayerPrefs.GetBool("HELP");
        else
            return true;
    }

    /// <summary>
    /// Writing HELP as true and flushing makes showInitialPopup return false on later runs.
    /// </summary>
    public void saveInitialPopup() {
        PreviewLabs.PlayerPrefs.SetBool("HELP", true);
        PreviewLabs.PlayerPrefs.Flush();
    }

    /// <summary>
    /// Clears help text 13 and hides the next, previous and panelHelpRA buttons; RAD calls it when
    /// the help content panel is showing, and restoreAPanel reverses it.
    /// </summary>
    void hideAPanel() {
        this.panelHelpSpriteText[13].Text = string.Empty;
        this.panelHelpNextButton.Hide(true);
        this.panelHelpPreviousButton.Hide(true);
        this.panelHelpRA.Hide(true);
    }

    /// <summary>
    /// panelHelpRA is only shown back when hasIna("a1") is false, the same test helpNextPanel and
    /// helpPrevPanel use for page 3.
    /// </summary>
    public void restoreAPanel() {
        this.panelHelpSpriteText[13].Text = Translations.GetInstance().getMainMenuText(26);
        this.panelHelpNextButton.Hide(false);
        this.panelHelpPreviousButton.Hide(false);
        this.panelHelpRA.Hide(Character.GetInstance().hasIna("a1"));
    }

    /// <summary>
    /// Opens the help at page _start, pauses, and recomputes the last page; e.g. expandMyInventory
    /// calls showPanelHelp(5) once a second bag exists, the end becomes 5, and the next button
    /// reads Close straight away.
    /// </summary>
    public void showPanelHelp(int _start) {
        this.userManualOpened = true;
        this.pauseGame();
        GameManager.playerScript.showTranslucidScreen();
        this.panelHelp.BringIn("Panel Help");
        this.panelHelpNextButton.Text = string.Empty;
        // The previous and RA buttons start hidden whatever _start is; helpNextPanel and
        // helpPrevPanel set them as pages change.
        this.panelHelpRA.Hide(true);
        this.panelHelpPreviousButton.Hide(true);

        this.currentHelpPanelContent = _start;

        if (Character.GetInstance().getInventoryTotalPages() > 1) {
            this.currentHelpPanelContentEnd = 5;
        }
        else {
            this.currentHelpPanelContentEnd = 4;
        }

        if(_start == currentHelpPanelContentEnd) {
            this.panelHelpNextButton.Text = Translations.GetInstance().getText(8); //Close
        } else {
            this.panelHelpNextButton.Text = Translations.GetInstance().getText(47); //next            
        }

        this.showPanelHelpContent(this.currentHelpPanelContent);
    }

    /// <summary>
    /// Unpauses only when no other panel flag is set, dismisses the controller overlay if one is
    /// up, and sets canCloseUserManual so Escape can close the help from now on.
    /// </summary>
    public void closePanelHelp() {        
        this.userManualOpened = false;
        if (!this.anyPanelOpened())
        {
            this.unPauseGame();
        }
        GameManager.playerScript.closeTranslucidScreen();
        if (this.panelMOGAManager.CurrentPanel != null)
        {
            this.panelMOGAManager.Dismiss();
        }
        this.panelHelpContent.Dismiss();
        this.panelHelp.Dismiss();
        this.canCloseUserManual = true;
    }

    /// <summary>
    /// Steps back one page and skips page 3 when hasIna("a1") is true, e.g. from page 4 it lands on
    /// 2; on page 3 otherwise the RA button is shown, and the index is clamped at 0 where the
    /// previous button hides.
    /// </summary>
    void helpPrevPanel() {
        this.playClickSFX();

        this.currentHelpPanelContent--;

        if (this.currentHelpPanelContent == 3) {
            if (Character.GetInstance().hasIna("a1")) {
                this.panelHelpRA.Hide(true);
                this.currentHelpPanelContent--;
            } else {
                this.panelHelpRA.Hide(false);
            }            
        } else {
            this.panelHelpRA.Hide(true);
        }

        if (this.currentHelpPanelContent <= 0) {
            this.currentHelpPanelContent = 0;
            this.panelHelpPreviousButton.Hide(true);
        } else {
            this.panelHelpPreviousButton.Hide(false);
        }
        this.panelHelpNextButton.Text = string.Empty;
        // Going back never reaches the last page, so the next button always returns to the next
        // label here.
        this.panelHelpNextButton.Text = Translations.GetInstance().getText(47);
        this.showPanelHelpContent(this.currentHelpPanelContent);
    }

    /// <summary>
    /// Steps forward one page; passing currentHelpPanelContentEnd resets to 0 and closes the help,
    /// and page 3 is skipped when hasIna("a1") is true, e.g. with end 4, page 2 goes to 3 and then
    /// 4, which shows Close.
    /// </summary>
    void helpNextPanel() {
        this.playClickSFX();

        this.currentHelpPanelContent++;
        if (this.currentHelpPanelContent > currentHelpPanelContentEnd) {
            this.currentHelpPanelContent = 0;
            this.closePanelHelp();
            return;
        } else if (this.currentHelpPanelContent == 3) {
            if (Character.GetInstance().hasIna("a1")) {
                this.panelHelpRA.Hide(true);
                this.currentHelpPanelContent++;
            } else {
                this.panelHelpRA.Hide(false);
            }
        } else {
            this.panelHelpRA.Hide(true);
        }

        this.panelHelpPreviousButton.Hide(false);
        this.panelHelpNextButton.Text = string.Empty;
        // The button reads Close on the last page, so the next press goes past the end and closes.
        if(this.currentHelpPanelContent >= this.currentHelpPanelContentEnd) {
            this.panelHelpNextButton.Text = Translations.GetInstance().getText(8); //Close
        } else {
            this.panelHelpNextButton.Text = Translations.GetInstance().getText(47); //next            
        }
        this.showPanelHelpContent(this.currentHelpPanelContent);
    }

    /// <summary>
    /// Fills the texts for one help page and brings in the child panel with the same index, so
    /// panelHelpContent's panels must be ordered to match page numbers 0 to 5.
    /// </summary>
    void showPanelHelpContent(int _panelIndex) {
        this.currentHelpPanelContent = _panelIndex;
        if (this.currentHelpPanelContent == 0) {
            for (int i = 0; i <= 4; i++)
                this.panelHelpSpriteText[i].Text = string.Empty;

            this.panelHelpSpriteText[0].Text = Translations.GetInstance().getMainMenuText(10); //Getting Started
            this.panelHelpAux[0].Hide(true);
            this.panelHelpAux[6].Hide(true);
            // Page 0 has two layouts: with IsMogaAvailable() true the controller overlay is shown
            // and the touch hints in panelHelpAux 1 to 5 are hidden; otherwise those hints are
            // shown with their labels.
            if (GameManager.GetInstance().IsMogaAvailable())
            {
                for (int i = 1; i < 6; i++)
                    this.panelHelpAux[i].Hide(true);

                EZScreenPlacement panelHelpSpriteText20 = panelHelpSpriteText[20].GetComponent<EZScreenPlacement>();
                // getMogaProduct() picks between two overlay layouts that place text 20 and show
                // either panelHelpAux 6 or 0.
                if (GameManager.GetInstance().getMogaProduct() == 0)
                {
                    panelHelpAux[6].Hide(false);
                    panelHelpSpriteText[15].Text = Translations.GetInstance().getMainMenuText(36); //Menu
                    // The offset is scaled by the ratio of the current screen size to resizeGUI's
                    // reference size, so a screen twice as wide as the reference doubles the
                    // horizontal offset.
                    float panelHelpSpriteText20x = 40 * Screen.width / resizeGUI.originalWidth;
                    float panelHelpSpriteText20y = -90 * Screen.height / resizeGUI.originalHeight;
                    panelHelpSpriteText20.screenPos = new Vector3(panelHelpSpriteText20x, panelHelpSpriteText20y, 0.44f);
                    panelHelpSpriteText20.PositionOnScreenRecursively();
                    panelHelpSpriteText[20].Text = Translations.GetInstance().getMainMenuText(41); //A: Change Tab
                }
                else
                {
                    panelHelpAux[0].Hide(false);
                    panelHelpSpriteText[15].Text = Translations.GetInstance().getMainMenuText(31); //Move your Character
                    float panelHelpSpriteText20x = -200 * Screen.width / resizeGUI.originalWidth;
                    float panelHelpSpriteText20y = -40 * Screen.height / resizeGUI.originalHeight;
                    panelHelpSpriteText20.screenPos = new Vector3(panelHelpSpriteText20x, panelHelpSpriteText20y, 0.44f);
                    panelHelpSpriteText20.PositionOnScreenRecursively();
                    panelHelpSpriteText[20].Text = Translations.GetInstance().getMainMenuText(37); //Right Analog
                }
                panelHelpSpriteText[16].Text = Translations.GetInstance().getMainMenuText(32); //Attack
                panelHelpSpriteText[17].Text = Translations.GetInstance().getMainMenuText(34); //Open your inventory
                panelHelpSpriteText[18].Text = Translations.GetInstance().getMainMenuText(33); //Use your spells
                panelHelpSpriteText[19].Text = Translations.GetInstance().getMainMenuText(35); //Open the Menu
                // The overlay brought in here is dismissed on page 1 and in closePanelHelp.
                panelMOGAManager.BringIn(0);
            }
            else
            {
                for (int i = 1; i < 6; i++)
                    this.panelHelpAux[i].Hide(false);
                this.panelHelpSpriteText[1].Text = Translations.GetInstance().getMainMenuText(12); //Move your Character
                this.panelHelpSpriteText[2].Text = Translations.GetInstance().getMainMenuText(13); //Attack
                this.panelHelpSpriteText[3].Text = Translations.GetInstance().getMainMenuText(14); //Use your spells
                this.panelHelpSpriteText[4].Text = Translations.GetInstance().getMainMenuText(15); //Open your inventory
                this.panelHelpSpriteText[5].Text = Translations.GetInstance().getMainMenuText(11); //Open the Menu
            }
        } else if (this.currentHelpPanelContent == 1) {
            // Leaving page 0 forward removes the controller overlay, which is only meant for the
            // first page.
            if (panelMOGAManager.CurrentPanel != null)
            {
                panelMOGAManager.Dismiss();
            }
            this.panelHelpSpriteText[0].Text = string.Empty;
            this.panelHelpSpriteText[0].Text = Translations.GetInstance().getMainMenuText(16); //Remove Annoying Advertisement
            this.panelHelpSpriteText[6].Text = string.Empty;
            this.panelHelpSpriteText[6].Text = Translations.GetInstance().getMainMenuText(17); //Secrets
            this.panelHelpSpriteText[7].Text = string.Empty;
            this.panelHelpSpriteText[7].Text = Translations.GetInstance().getMainMenuText(18); //Bloom effect on/off
        } else if (this.currentHelpPanelContent == 2) {
            this.panelHelpSpriteText[0].Text = string.Empty;
            this.panelHelpSpriteText[0].Text = Translations.GetInstance().getMainMenuText(19); //Skills
            this.panelHelpSpriteText[8].Text = string.Empty;
            this.panelHelpSpriteText[8].Text = Translations.GetInstance().getMainMenuText(20); //Read
            this.panelHelpSpriteText[9].Text = string.Empty;
            this.panelHelpSpriteText[9].Text = Translations.GetInstance().getMainMenuText(21); //Healing
            this.panelHelpSpriteText[10].Text = string.Empty;
            this.panelHelpSpriteText[10].Text = Translations.GetInstance().getMainMenuText(22); //Withering Touch
            this.panelHelpSpriteText[11].Text = string.Empty;
            this.panelHelpSpriteText[11].Text = Translations.GetInstance().getMainMenuText(23); //Spirit Shield
            this.panelHelpSpriteText[14].Text = string.Empty;
            this.panelHelpSpriteText[14].Text = Translations.GetInstance().getMainMenuText(28); //Thick skin
        } else if (this.currentHelpPanelContent == 3) {
            this.panelHelpSpriteText[0].Text = string.Empty;
            this.panelHelpSpriteText[0].Text = Translations.GetInstance().getMainMenuText(27); //Achivements
            this.panelHelpSpriteText[13].Text = string.Empty;
            this.panelHelpSpriteText[13].Text = Translations.GetInstance().getMainMenuText(26); //Restore Achivements Purchases

        } else if (this.currentHelpPanelContent == 4) {
            this.panelHelpSpriteText[0].Text = string.Empty;
            this.panelHelpSpriteText[0].Text = Translations.GetInstance().getMainMenuText(24); //Quests
            this.panelHelpSpriteText[12].Text = string.Empty;
            this.panelHelpSpriteText[12].Text = Translations.GetInstance().getMainMenuText(25); //Track them on the map
        } else if (this.currentHelpPanelContent == 5) {
            this.panelHelpSpriteText[0].Text = string.Empty;
            this.panelHelpSpriteText[0].Text = Translations.GetInstance().getMainMenuText(38); //NEW
            this.panelHelpSpriteText[21].Text = string.Empty;
            this.panelHelpSpriteText[21].Text = Translations.GetInstance().getMainMenuText(39); //Row of the Bag
        }

        // _panelIndex doubles as the panelHelpContent child index.
        this.panelHelpContent.BringIn(_panelIndex);
    }

    /// <summary>
    /// Does nothing when the bag limit is reached; otherwise it pauses and points the yes button at
    /// expandInventory by method name.
    /// </summary>
    public void showExpandInventoryPopup() {
        if (this.canExpandInventory()) {
            this.pauseGame();
            this.popupExpandInventoryOpened = true;
            this.expandInventoryText.Text = string.Empty;
            this.expandInventoryText.Text = Translations.GetInstance().getError(40);
            this.expandButtonYes.methodToInvoke = "expandInventory";
            GameManager.playerScript.showTranslucidScreen();
            this.panelExpandInventory.BringIn("Panel Expand Inventory");
        }
    }

    /// <summary>
    /// Reuses the expand-inventory panel and flag with a different text, pointing the yes button at
    /// radFromPopup instead.
    /// </summary>
    public void showCantRemovePopup()
    {
        this.pauseGame();
        this.popupExpandInventoryOpened = true;
        this.expandInventoryText.Text = string.Empty;
        this.expandInventoryText.Text = Translations.GetInstance().getError(45);
        this.expandButtonYes.methodToInvoke = "radFromPopup";
        GameManager.playerScript.showTranslucidScreen();
        this.panelExpandInventory.BringIn("Panel Expand Inventory");
    }

    /// <summary>
    /// Called after a successful BR_9 purchase; it adds 16 slots, one inventory page as
    /// refreshInventory lays them out, e.g. 16 to 32 slots; when that makes two pages the help
    /// opens on page 5, otherwise popup 33 reports the new slot count, e.g. 48.
    /// </summary>
    public void expandMyInventory() {
        if(this.canExpandInventory()) {
            int inventoryTmpSize = Character.GetInstance().getMaxInventorySlots() + 16;
            Character.GetInstance().resizeInventory(inventoryTmpSize);

            if (Character.GetInstance().getInventoryTotalPages() == 2) {
                // hidePopup closes the progress popup that purchaseJNICall opened before the help
                // is shown.
                this.hidePopup();
                this.showPanelHelp(5);
            } else {
                this.showPopup(33, Character.GetInstance().getMaxInventorySlots().ToString());
            }
        } else {
            // Reaching the limit plays interface sound 0 and shows popup 47.
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
            this.showPopup(47, null);
        }
    }

    /// <summary>
    /// Closes the shared popup first, then starts the purchase through RAD.
    /// </summary>
    private void radFromPopup()
    {
        this.cancelExpandInventory();
        this.RAD();
    }

    /// <summary>
    /// Unpauses only when no panel flag is set, the same rule as hidePopup.
    /// </summary>
    public void hideExpandInventoryPopup() {
        this.popupExpandInventoryOpened = false;
        if (!this.anyPanelOpened())
        {
            this.unPauseGame();
        }
        this.panelExpandInventory.Dismiss();
        GameManager.playerScript.closeTranslucidScreen();
    }

    public void cancelExpandInventory() {
        this.playClickSFX();
        this.hideExpandInventoryPopup();
    }

    /// <summary>
    /// The limit is checked again after the popup closes, because the yes button can be pressed any
    /// time after showing; the product id is "i" plus the next page number, e.g. two pages give
    /// "i3".
    /// </summary>
    public void expandInventory() {
        this.playClickSFX();
        this.hideExpandInventoryPopup();
        if (!canExpandInventory())
        {
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
            this.showPopup(47, null);
            return;
        }
        int temporal = Character.GetInstance().getInventoryTotalPages() + 1;
        string _id = "i" + temporal;
        this.purchaseJNICall(_id);
    }

    /// <summary>
    /// Same flow as showPoisonedDesc with Medecine then Elixir, and popup 19 for the failures and
    /// the paused case.
    /// </summary>
    void showCursedDesc() {
        this.playClickSFX();        
        if (!GameManager.gameIsPaused) {            
            if(Character.GetInstance().hasItem(ItemManager.ItemName.Medecine) || Character.GetInstance().hasItem(ItemManager.ItemName.Elixir)) {
                Item _item = (Item)Character.GetInstance().getItemByName(ItemManager.ItemName.Medecine);
                if(_item == null) {
                    _item = (Item)Character.GetInstance().getItemByName(ItemManager.ItemName.Elixir);
                }                                
                if(_item != null) {                    
                    Character.GetInstance().consumeItem(ref _item);
                } else {
                    this.showPopup(19, null);
                }
            } else {
                int itemSlot = Character.GetInstance().isOnActionBarSlotByName(ItemManager.ItemName.Medecine);
                if(itemSlot != -1) {
                    Character.GetInstance().actionBarSlots[itemSlot].parseSlotButton(ref GameManager.playerScript.pressEvt);
                } else {
                    itemSlot = Character.GetInstance().isOnActionBarSlotByName(ItemManager.ItemName.Elixir);
                    if(itemSlot != -1) {
                        Character.GetInstance().actionBarSlots[itemSlot].parseSlotButton(ref GameManager.playerScript.pressEvt);
                    } else if(itemSlot == -1) {
                        this.showPopup(19, null);
                    }
                }
            }                            
        } else {
            this.showPopup(19, null);
        }
    }

    /// <summary>
    /// Shows popup 17 with a click.
    /// </summary>
    void showDangerPlacePopup() {
        this.playClickSFX();
        this.showPopup(17, null);
    }

    /// <summary>
    /// Closes the popup without touching the pause state, for when a panel below still needs the
    /// game paused.
    /// </summary>
    public void hidePopupKeepPause() {
        this.popupOpened = false;
        this.panelPopupManager.Dismiss();
        GameManager.playerScript.closeTranslucidScreen();
    }

    /// <summary>
    /// Sets the discipline title, hides every skill slot, then fills slots in order with the
    /// character's non-passive spells of the current discipline; availableSkills needs at least as
    /// many slots as one discipline has active spells.
    /// </summary>
    public void updateSkills() {
        if(this.currentSkill == 0) {
            this.skillText.Text = Translations.GetInstance().getText(5);
        } else if(this.currentSkill == 1) {
            this.skillText.Text = Translations.GetInstance().getText(6);
        } else if(this.currentSkill == 2) {
            this.skillText.Text = Translations.GetInstance().getText(2);
        }
        
        foreach(UIButton itm in availableSkills) {
			itm.Hide(true);
		}
        
        int cont = 0;
        foreach(Spell s in Character.GetInstance().currentSpells) {
            if(s.typeSpell == Spell.TypeSpell.Passive) {
                continue;
            }

            if(this.currentSkill == 0) {
                if(s.spellDiscipline == Spell.Discipline.Shadows) {
                    this.availableSkillsScript[cont].setItem(s);
                    cont++;
                }
            } else if(this.currentSkill == 1) {
                if(s.spellDiscipline == Spell.Discipline.Traps) {
                    this.availableSkillsScript[cont].setItem(s);
                    cont++;
                }
            } else if(this.currentSkill == 2) {
                if(s.spellDiscipline == Spell.Discipline.Weapons) {
                    this.availableSkillsScript[cont].setItem(s);
                    cont++;
                }
            }
        }
    }

    /// <summary>
    /// Plays sound 2, leaves unlock mode if it is on, moves to the previous discipline with 0
    /// wrapping to 2, and refreshes both the spell list and the skill panel.
    /// </summary>
    private void parseSkillsLeftArrowButton(ref POINTER_INFO ptr) {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
            if(this.skillManagerScript.unlockMode) {
                skillManagerScript.switchUnlockMode(false);
            }
            this.currentSkill--;
            if(this.currentSkill < 0) {
                this.currentSkill = 2;
            }
            this.updateSkills();
            skillManagerScript.showPanel(this.currentSkill);
        }
    }

    /// <summary>
    /// Mirror of the left arrow: 2 wraps to 0.
    /// </summary>
    private void parseSkillsRightArrowButton(ref POINTER_INFO ptr) {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
            if(this.skillManagerScript.unlockMode) {
                skillManagerScript.switchUnlockMode(false);
            }
            this.currentSkill++;
            if(this.currentSkill > 2) {
                this.currentSkill = 0;
            }
            this.updateSkills();
            skillManagerScript.showPanel(this.currentSkill);
        }
    }

    /// <summary>
    /// The three tab handlers react only to PRESS and ignore a press on the tab already active, so
    /// the tab is not rebuilt for nothing.
    /// </summary>
    private void parseWeaponsButton(ref POINTER_INFO ptr) {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS && this.currentPlayerTab != 0) {
            this.playClickSFX();
            this.touchWeaponsButton();
        }
    }

    private void parseSkillsButton(ref POINTER_INFO ptr) {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS && this.currentPlayerTab != 1) {
            this.playClickSFX();
            this.touchSkillsButton();
        }
    }

    private void parseStoreButton(ref POINTER_INFO ptr) {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS && this.currentPlayerTab != 2) {
            this.playClickSFX();
            this.touchStoreButton();
        }
    }

    /// <summary>
    /// Closes the store preview and skill panel, marks the weapons tab active, puts the equipped
    /// weapon icons on layer 20, refreshes the list, stats and offhand count, then brings in the
    /// weapons panel.
    /// </summary>
    void touchWeaponsButton() {
        this.closeStorePreview();
        this.skillManagerScript.dismissPanel();
        this.currentPlayerTab = 0;
        weaponsButton.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
        skillsButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        storeButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);        

        this.weaponsButtonText.SetColor(this.colorSelected);
        this.skillsButtonText.SetColor(this.colorNormal);
        this.storeButtonText.SetColor(this.colorNormal);

        GameManager.playerScript.setSlotTexture(mainWeaponSlot, Character.GetInstance().mainWeapon.iconId);
        this.mainWeaponSlot.gameObject.layer = 20;
        GameManager.playerScript.setSlotTexture(offhandWeaponSlot, Character.GetInstance().offhandWeapon.iconId);
        this.offhandWeaponSlot.gameObject.layer = 20;

        this.refreshWeapons();
        this.refreshWeaponStats();
        this.refreshOffhandWeaponQuantity();

        panelsManager.BringIn("Panel Weapons");
    }

    /// <summary>
    /// The quantity and its black tag show only for more than one offhand item; a count of 0 or 1
    /// shows neither.
    /// </summary>
    public void refreshOffhandWeaponQuantity() {
        this.offhandWeaponQuantity.Text = string.Empty;
        int offhandQuantity = Character.GetInstance().offhandWeapon.quantity;
        if(offhandQuantity > 1) {
            this.offhandWeaponQuantity.Text = offhandQuantity.ToString();
            this.offhandWeaponQuantityBlackTag.Hide(false);
        } else {
            this.offhandWeaponQuantityBlackTag.Hide(true);
        }
    }

    /// <summary>
    /// Builds each stat line as "label: value" plus bonus or penalty suffixes; Insert(0, ...) puts
    /// the curse penalty in front of any bonus, e.g. bonus 2 and cursed penalty 3 give " (-3)
    /// (+2)".
    /// </summary>
    public void refreshWeaponStats() {
        foreach(UIButton itm in this.playerStatsText) {
            itm.Text = string.Empty;
        }

        System.Text.StringBuilder mainWD = new System.Text.StringBuilder();
        System.Text.StringBuilder mainWDBonif = new System.Text.StringBuilder();

        System.Text.StringBuilder offWD = new System.Text.StringBuilder();
        System.Text.StringBuilder offWDBonif = new System.Text.StringBuilder();

        System.Text.StringBuilder strBonif = new System.Text.StringBuilder();

        System.Text.StringBuilder dexBonif = new System.Text.StringBuilder();

        System.Text.StringBuilder resBonif = new System.Text.StringBuilder();

        if(Character.GetInstance().mainWeapon.damageBonif > 0f) {
            mainWDBonif.Insert(0, " (+" + Character.GetInstance().mainWeapon.damageBonif + ")");
        }

        if(Character.GetInstance().offhandWeapon.damageBonif > 0f) {
            offWDBonif.Insert(0, " (+" + Character.GetInstance().offhandWeapon.damageBonif + ")");
        }

        // While cursed the weapon values come from the WithGem getters and dexterity and
        // resistance show their own full value as the penalty, e.g. dexterity 7 reads "7 (-7)";
        // otherwise the raw weapon damage is used.
        if(Character.GetInstance().cursed) {
            mainWDBonif.Insert(0, " (-" + Character.GetInstance().getMainWeaponDamageCursed()+ ")");
            offWDBonif.Insert(0, " (-" + Character.GetInstance().getOffhandDamageCursed()+ ")");

            strBonif.Insert(0, " (-" + Character.GetInstance().getStrengthCursed()+ ")");

            dexBonif.Insert(0, " (-" + Character.GetInstance().dexterity +  ")");

            resBonif.Insert(0, " (-" + Character.GetInstance().resistance +  ")");

            mainWD.Insert(0, Character.GetInstance().getMainWeaponDamageWithGem());
            offWD.Insert(0, Character.GetInstance().getOffhandDamageWithGem());
        } else {
            mainWD.Insert(0, Character.GetInstance().mainWeapon.damage);
            offWD.Insert(0, Character.GetInstance().offhandWeapon.damage);
        }

        this.playerStatsText[0].Text = Translations.GetInstance().getText(18) + ": " + mainWD.ToString() + mainWDBonif.ToString();
        this.playerStatsText[1].Text = Translations.GetInstance().getText(19) + ": " + offWD.ToString() + offWDBonif.ToString();
        this.playerStatsText[2].Text = Translations.GetInstance().getText(20) + ": " + Character.GetInstance().strength.ToString() + strBonif.ToString();
        this.playerStatsText[3].Text = Translations.GetInstance().getText(21) + ": " + Character.GetInstance().dexterity.ToString() + dexBonif.ToString();
        this.playerStatsText[4].Text = Translations.GetInstance().getText(22) + ": " + Character.GetInstance().resistance.ToString() + resBonif.ToString();
    }

    /// <summary>
    /// Both paging methods let Character move the weapons page and then redraw the eight slots.
    /// </summary>
    public void nextPageWeapons() {
        GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
        Character.GetInstance().setNextWeaponsPage();
        this.refreshWeapons();
    }

    public void prevPageWeapons() {
        GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
        Character.GetInstance().setPreviousWeaponsPage();
        this.refreshWeapons();
    }

    public void refreshWeapons() {
        // Page p is 1-based and covers weaponsList indexes 8p-8 to 8p-1, e.g. page 2 shows 8 to
        // 15, so weaponsList needs eight entries per page.
        int initPage = Character.GetInstance().getCurrentWeaponsPage() * 8 - 8;

        for(int i = 0; i < 8; i++) {
            this.weaponsSlot[i].gameObject.layer = 20;

            int j = initPage + i;
            if(Character.GetInstance().weaponsList[j] != null) {
                this.weaponsSlot[i].setItem(Character.GetInstance().weaponsList[j]);
            } else {
                this.weaponsSlot[i].setItem(null);
            }
        }
    }

    public void setSkillPoints() {
        this.skillPoints.Text = Character.GetInstance().skillPoints.ToString();
    }
    
    /// <summary>
    /// Unlike the other tabs it does not dismiss the skill panel; it shows the panel for
    /// currentSkill after refreshing the list and skill points.
    /// </summary>
    void touchSkillsButton() {
        this.closeStorePreview();
        this.currentPlayerTab = 1;
        weaponsButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        skillsButton.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
        storeButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);

        this.weaponsButtonText.SetColor(this.colorNormal);
        this.skillsButtonText.SetColor(this.colorSelected);
        this.storeButtonText.SetColor(this.colorNormal); 

        this.updateSkills();
        this.setSkillPoints();
        this.skillManagerScript.showPanel(this.currentSkill);

        panelsManager.BringIn("Panel Skills");
    }

    /// <summary>
    /// Resets the counter to 0 and shows the first closing text; nextFinal and advanceFinalText
    /// carry it forward.
    /// </summary>
    public void showPanelFinal() {
        this.finalTextCount = 0;
        this.panelFinalText.Text = string.Empty;
        this.panelFinalText.Text = Translations.GetInstance().getText(160);//"It's done. Played?";
        this.panelFinal.BringIn("Panel Final");
    }

    /// <summary>
    /// Advances only on every second touch while canTouch is true, then blocks touches for three
    /// seconds, e.g. touch 1 is counted, touch 2 advances and resets the count.
    /// </summary>
    void nextFinal() {
        if (!this.canTouch) {
            return;
        }

        this.finalTouch++;
        if(this.finalTouch >= 2) {
            this.canTouch = false;            
            this.StartCoroutine(this.enableTouch());
            this.finalTouch = 0;
            this.advanceFinalText();
        }
    }

    /// <summary>
    /// Fades the text in over one second and shows texts 161 to 164 for counts 1 to 4; the fifth
    /// advance dismisses the panel instead.
    /// </summary>
    void advanceFinalText() {
        this.finalTextCount++;
        this.panelFinalText.Text = string.Empty;
        FadeText.Do(this.panelFinalText.spriteText, EZAnimation.ANIM_MODE.FromTo, Color.clear, new Color(0.725f, 0.627f, 0.294f, 1.0f), EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.SinusoidalIn), 1.0f, 0f, null, null);
        if(this.finalTextCount == 1) {
            this.panelFinalText.Text = Translations.GetInstance().getText(161);//"...Sort of.";
        } else if(this.finalTextCount == 2) {
            this.panelFinalText.Text = Translations.GetInstance().getText(162);//"You had to reach volume L.";
        } else if(this.finalTextCount == 3) {
            this.panelFinalText.Text = Translations.GetInstance().getText(163);//"Get ready!";
        } else if(this.finalTextCount == 4) {
            this.panelFinalText.Text = Translations.GetInstance().getText(164);//"Sorry for the make up!.";
        } else {            
            this.panelFinal.Dismiss();
        }
    }

    /// <summary>
    /// Cleared by nextFinal and set back by enableTouch.
    /// </summary>
    private bool canTouch = true;
    /// <summary>
    /// WaitForSeconds runs on scaled time, so the three seconds only pass while Time.timeScale is
    /// above zero.
    /// </summary>
    private IEnumerator enableTouch() {
        yield return new WaitForSeconds(3.0f);
        this.canTouch = true;
    }

    /// <summary>
    /// Dismisses the skill panel, marks the store tab active, shows current gold with the blinking
    /// gold icons hidden, rebuilds the visible page and sets the buy button for the selected item.
    /// </summary>
    void touchStoreButton() {
        this.skillManagerScript.dismissPanel();
        this.currentPlayerTab = 2;
        weaponsButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        skillsButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        storeButton.SetControlState(UIButton.CONTROL_STATE.ACTIVE);

        this.weaponsButtonText.SetColor(this.colorNormal);
        this.skillsButtonText.SetColor(this.colorNormal);
        this.storeButtonText.SetColor(this.colorSelected);

        this.storeGold.Text = string.Empty;
        this.storeGold.Text = Character.GetInstance().formatGold(Character.GetInstance().getGold());

        foreach(UIButton itm in this.blinkGold) {
			itm.Hide(true);
		}

        this.prepareStore();
        this.updateBuyButton(this.storeCurrentItem);


        panelsManager.BringIn("Panel Store");        
    }

    /// <summary>
    /// Toggles between preview mode and stats mode: leaving preview fills the stat lines, entering
    /// it hides them, and the selected item's preview and storeRenderObject follow the new
    /// storePreview value.
    /// </summary>
    void showStoreStats() {
        GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
        this.storeStatsButton.Text = string.Empty;
        if(this.storePreview) {
            this.storePreview = false;
            this.storeStatsButton.Text = Translations.GetInstance().getText(99);//Hide the stats
            this.updateStoreItemStats();
        } else {
            this.storePreview = true;
            this.storeStatsButton.Text = Translations.GetInstance().getText(98);
            this.hideStoreItemStats();
        }
        this.storeItem[this.storeCurrentItem].activatePreview(this.storePreview);
        this.storeRenderObject.enabled = this.storePreview;
    }

    private void hideStoreItemStats() {
        foreach(UIButton itm in this.storeWeaponStats) {
			itm.Hide(true);
		}
    }

    private void updateStoreItemStats() {
        this.storeWeaponStats[0].Text = string.Empty;
        this.storeWeaponStats[1].Text = string.Empty;
        this.storeWeaponStats[2].Text = string.Empty;
        
        if (this.storeItem[this.storeCurrentItem].typeItem == StoreItem.TypeItem.Weapon) {
            Weapon _weapon = (Weapon)this.storeItem[this.storeCurrentItem].getItem();

            if(_weapon.lootType == ItemManager.LootType.Epic) {
                this.storeWeaponStats[0].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                this.storeWeaponStats[0].Text = Translations.GetInstance().getText(100);//Epic Item!!
                this.storeWeaponStats[0].Hide(false);
            } else if(_weapon.weaponType == Weapon.WeaponType.offhandWeapon) {
                this.storeWeaponStats[0].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                this.storeWeaponStats[0].Text = Translations.GetInstance().getText(26);//Off Hand Weapon
                this.storeWeaponStats[0].Hide(false);
            } else {
                this.storeWeaponStats[0].Hide(true);
            }

            this.storeWeaponStats[1].Text = Translations.GetInstance().getText(12) + ": " + _weapon.damage;
            this.storeWeaponStats[1].Hide(false);

            if(_weapon.weaponDebuff == EnemyAI.DeBuff.poison) {
                this.storeWeaponStats[2].Text = Translations.GetInstance().getTextReplaced(101, _weapon.debuffProbability.ToString()); //%STRING% chance to poison the target
                this.storeWeaponStats[2].Hide(false);
            } else if(_weapon.weaponDebuff == EnemyAI.DeBuff.fire) {
                this.storeWeaponStats[2].Text = Translations.GetInstance().getTextReplaced(102, _weapon.debuffProbability.ToString()); //%STRING% chance to set the target on fire
                this.storeWeaponStats[2].Hide(false);
            } else if(_weapon.weaponDebuff == EnemyAI.DeBuff.ice) {
                this.storeWeaponStats[2].Text = Translations.GetInstance().getTextReplaced(103, _weapon.debuffProbability.ToString()); //%STRING% chance to freeze the target
                this.storeWeaponStats[2].Hide(false);
            } else if(_weapon.weaponDebuff == EnemyAI.DeBuff.protect) {
                this.storeWeaponStats[2].Text = Translations.GetInstance().getTextReplaced(104, _weapon.debuffProbability.ToString()); //%STRING% chance to protect against magic
                this.storeWeaponStats[2].Hide(false);
            } else if(_weapon.weaponDebuff == EnemyAI.DeBuff.vampiric) {
                this.storeWeaponStats[2].Text = Translations.GetInstance().getTextReplaced(168, _weapon.debuffProbability.ToString());
                this.storeWeaponStats[2].Hide(false);
            } else if (_weapon.weaponDebuff == EnemyAI.DeBuff.undead) {
                this.storeWeaponStats[2].Text = Translations.GetInstance().getTextReplaced(169, _weapon.debuffProbability.ToString());
                this.storeWeaponStats[2].Hide(false);
            } else if (_weapon.weaponDebuff == EnemyAI.DeBuff.heavyweapon) {
                this.storeWeaponStats[2].Text = Translations.GetInstance().getText(177);//This is a heavy weapon.
                this.storeWeaponStats[2].Hide(false);
            } else if(_weapon.weaponType == Weapon.WeaponType.offhandWeapon) {
                this.storeWeaponStats[2].Text = Translations.GetInstance().getText(165);//"Can be used for Projectiles.";
                this.storeWeaponStats[2].Hide(false);
            } else {
                this.storeWeaponStats[2].Hide(true);
            }
        } else {
            // Non-weapon entries hide all stat lines first and then show only those that apply.
            foreach(UIButton itm in this.storeWeaponStats) {
			    itm.Hide(true);
		    }

            Item _item = (Item)this.storeItem[this.storeCurrentItem].getItem();
            if (this.storeItem[this.storeCurrentItem].permanentItem) {
                this.storeWeaponStats[0].SetControlState(UIButton.CONTROL_STATE.OVER);
                this.storeWeaponStats[0].Text = Translations.GetInstance().getText(122); //Permanent
                this.storeWeaponStats[0].Hide(false);
            } else if(_item.lootType == ItemManager.LootType.Epic) {
                this.storeWeaponStats[0].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                this.storeWeaponStats[0].Text = Translations.GetInstance().getText(171);
                this.storeWeaponStats[0].Hide(false);
            } else {
                this.storeWeaponStats[0].Hide(true);
            }
            
            if(_item.magicAttribute == Item.MagicAttribute.addStrengthToWeapon) {
                // addStrengthToWeapon items append their value to the description, e.g. a value of
                // 2 adds " +2".
                this.storeWeaponStats[2].Text = Translations.GetInstance().getItemDesc(_item.translationNameIdx) + " +" + _item.magicAttributeValue;
            } else {
                this.storeWeaponStats[2].Text = Translations.GetInstance().getItemDesc(_item.translationNameIdx);
            }
            this.storeWeaponStats[2].Hide(false);
            if(_item.shapeType == Item.ShapeType.gem) {
                this.storeWeaponStats[1].Text = Translations.GetInstance().getText(174);//Needed on Inventory to Apply
                this.storeWeaponStats[1].Hide(false);
            } else {
                this.storeWeaponStats[1].Hide(true);
            }
        }

    }

    /// <summary>
    /// Shows or hides every button in storeBuyButton together.
    /// </summary>
    void hideBuyButton(bool _hide) {
        foreach(UIButton itm in this.storeBuyButton) {
			itm.Hide(_hide);
		}
    }

    /// <summary>
    /// Asks the selected StoreItem to buy itself and acts on the code: 1 with gold currency is
    /// settled here, 2 starts a real-money purchase, and 0, -1, -2 and -3 show their popups; a 1
    /// for non-gold currency or any other code ends in popup 14.
    /// </summary>
    private void buyItem() {
        this.playClickSFX();        
        if(this.storeItem[this.storeCurrentItem] == null) {
            return;
        }

        int _tryBuying = this.storeItem[this.storeCurrentItem].buyItem();
        if(_tryBuying == 1 && this.storeItem[this.storeCurrentItem].currency == StoreItem.Currency.gold) {
                bool _bought = false;
                int _ipos = -1;

                // damageBonif is reset to 0 on the weapon object returned by getItem before it is
                // given to the player.
                ItemManager _item = this.storeItem[this.storeCurrentItem].getItem(); 
                if(this.storeItem[this.storeCurrentItem].typeItem == StoreItem.TypeItem.Weapon) {
                    Weapon theWeapon = (Weapon)_item;
                    theWeapon.damageBonif = 0f;

                    bool _dontAddWeapon = false;
                    // Offhand weapons stack: the same weapon as the equipped one only gains
                    // quantity, any other is merged into the carried copy or added, then equipped
                    // in place of the current offhand weapon.
                    if(theWeapon.weaponType == Weapon.WeaponType.offhandWeapon) {
                        if(theWeapon.itemName == Character.GetInstance().offhandWeapon.itemName) {
                            Character.GetInstance().offhandWeapon.quantity += this.storeItem[this.storeCurrentItem].itemQuantity;
                            Character.GetInstance().updateAmmoTextValue();
                            _bought = true;
                            _dontAddWeapon = true;
                        } else {
                            int invSlot = -1;
                            int weaponArraySlot = -1;
                            Weapon _tmpWeapon = Character.GetInstance().getWeaponByName(theWeapon.itemName);
                            // newWeapon starts as a copy of the catalogue weapon and is replaced
                            // by the carried instance whenever one exists.
                            Weapon newWeapon = new Weapon(theWeapon);
                            Weapon _oldWeapon = Character.GetInstance().offhandWeapon;
                            if(_tmpWeapon != null) {
                                newWeapon = _tmpWeapon;
                                newWeapon.quantity += this.storeItem[this.storeCurrentItem].itemQuantity;
                                _bought = true;
                                invSlot = Character.GetInstance().getInventorySlotExistingWeapon(_tmpWeapon.itemName);
                                weaponArraySlot = Character.GetInstance().getWeaponArraySlotExistingWeapon(_tmpWeapon.itemName);
                            } else {
                                theWeapon.quantity = this.storeItem[this.storeCurrentItem].itemQuantity;
                                _item.quantity = this.storeItem[this.storeCurrentItem].itemQuantity;
                                // _ipos is still -1 here, the same position value LootAll passes
                                // to addItemOnInventoryArray.
                                _bought = Character.GetInstance().addItemOnInventoryArray(_item, _ipos);
                                if(_bought) {
                                    _tmpWeapon = Character.GetInstance().getWeaponByName(theWeapon.itemName);
                                    _tmpWeapon.quantity = this.storeItem[this.storeCurrentItem].itemQuantity;
                                    newWeapon = _tmpWeapon;
                                    invSlot = Character.GetInstance().getInventorySlotExistingWeapon(_item.itemName);
                                    weaponArraySlot = Character.GetInstance().getWeaponArraySlotExistingWeapon(_item.itemName);
                                } else {
                                    _bought = false;
                                }
                            }

                            // The old offhand weapon takes over the inventory and weapons-list
                            // slots of the weapon being equipped, and is deleted with those slots
                            // cleared when its quantity is 0 or less.
                            if(_bought) {
                                if(invSlot != -1) {
                                    Character.GetInstance().inventoryList[invSlot] = _oldWeapon;
                                }
                                if(weaponArraySlot != -1) {
                                    Character.GetInstance().weaponsList[weaponArraySlot] = _oldWeapon;
                                }                                
                                if(_oldWeapon.quantity <= 0) {
                                    Character.GetInstance().deleteItem(_oldWeapon);
                                    if(invSlot != -1) {
                                        Character.GetInstance().inventoryList[invSlot] = null;
                                    }
                                    if(weaponArraySlot != -1) {
                                        Character.GetInstance().weaponsList[weaponArraySlot] = null;
                                    }
                                }                                
                                // The equipped offhand is a new Weapon built from newWeapon, and
                                // the ammo icon and count are refreshed to match.
                                Character.GetInstance().offhandWeapon = new Weapon(newWeapon);
                                GameManager.playerScript.setSlotTexture(GameManager.playerScript.ammoIcon, newWeapon.iconId);
                                Character.GetInstance().updateAmmoTextValue();                                
                            }
                            // Set even when nothing was bought so the main-weapon path below is
                            // skipped; _bought stays false and the failure popup follows.
                            _dontAddWeapon = true;
                        }
                    } else {
                        // Main weapons are bought one at a time and go to the first empty
                        // inventory slot; with no empty slot the purchase fails.
                        _item.quantity = 1;
                        _dontAddWeapon = false;
                    }

                    if(!_dontAddWeapon) {
                        _ipos = Character.GetInstance().getInventoryEmptySlot();
                        if(_ipos == -1) {
                            _bought = false;
                        } else {
                            bool _addedOnInventoryArray = Character.GetInstance().addItemOnInventoryArray(_item, _ipos);
                            if(_addedOnInventoryArray) {
                                // A bought main weapon is equipped at once, and the previous main
                                // weapon takes the new one's entry in weaponsList.
                                if(theWeapon.weaponType == Weapon.WeaponType.mainWeapon) {
                                    ItemManager _tmpWeapon = Character.GetInstance().mainWeapon;
                                    Character.GetInstance().setMainWeapon(theWeapon);
                                    int _iposW = Character.GetInstance().getWeaponArraySlot(theWeapon);
                                    if(_iposW != -1) {
                                        Character.GetInstance().weaponsList[_iposW] = _tmpWeapon;
                                    }
                                }                                
                                _bought = true;
                            } else {
                                _bought = false;
                            }
                        }
                    }                    
                } else if(this.storeItem[this.storeCurrentItem].typeItem == StoreItem.TypeItem.Item) {
                    // The item is copied with the catalogue quantity; a new item goes into an
                    // empty slot, while an owned one gains the quantity on its action bar slot if
                    // there, otherwise on its inventory slot.
                    Item newItem = new Item((Item)_item);
                    newItem.quantity = this.storeItem[this.storeCurrentItem].itemQuantity;
                    
                    bool checkIfExists = Character.GetInstance().checkIfItemExists(newItem);
                    if(!checkIfExists) {
                        _ipos = Character.GetInstance().getInventoryEmptySlot();
                        _bought = Character.GetInstance().addItemOnInventoryArray(newItem, _ipos);
                        if(_bought) {
                            Character.GetInstance().inventoryList[_ipos] = newItem;
                        }
                    } else {
                        int slotNumberItem = Character.GetInstance().isOnActionBarSlot(newItem);
                        if(slotNumberItem == -1) {
                            int invSlot = Character.GetInstance().getInventorySlotExistingItem(_item.itemName);
                            Character.GetInstance().inventoryList[invSlot].quantity += this.storeItem[this.storeCurrentItem].itemQuantity;
                        } else {
                            Character.GetInstance().actionBarSlots[slotNumberItem].currentItemSlot.currentItem.quantity += this.storeItem[this.storeCurrentItem].itemQuantity;
                            Character.GetInstance().actionBarSlots[slotNumberItem].currentItemSlot.refreshQuantity();
                        }
                        _bought = true;
                    }
                    // This runs before delGold, so it checks the buy button against the gold held
                    // before paying; the call in the _bought block runs after payment.
                    this.updateBuyButton(this.storeCurrentItem);
                }

                // A successful purchase deducts the price; one-time items hide the buy buttons and
                // tick their slot, repeatable items re-check the button, and every purchase except
                // the InventoryBag shows popup 38 for weapons or 25 for items.
                if(_bought) {
                    Character.GetInstance().delGold(this.storeItem[this.storeCurrentItem].price);
                    if(!this.storeItem[this.storeCurrentItem].buyMultipleTimes) {
                        this.hideBuyButton(true);
                        this.storeUpdateSlotTick(this.getOriginalStorePos(this.storeCurrentItem), true);
                    } else {
                        this.updateBuyButton(this.storeCurrentItem);
                    }                    
                    GameManager.playerScript.effectManagerScript.playInterfaceSFX(14);
                    this.storeGold.Text = string.Empty;
                    this.storeGold.Text = Character.GetInstance().formatGold(Character.GetInstance().getGold());
                    if(this.storeItem[this.storeCurrentItem].getItem().itemName != ItemManager.ItemName.InventoryBag) {
                        if (this.storeItem[storeCurrentItem].typeItem == StoreItem.TypeItem.Weapon) {
                            this.showPopup(38, null);
                        } else {
                            this.showPopup(25, null);
                        }
                    }
                } else {
                    // Bonif entries fail silently here; other types get sound 0 and popup 14.
                    if (this.storeItem[storeCurrentItem].typeItem != StoreItem.TypeItem.Bonif) {
                        GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
                        this.showPopup(14, null);
                    }
                }
        } else if(_tryBuying == 0) {            
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
            this.showPopup(23, null);            
        } else if(_tryBuying == -1) {
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
            // A -1 result offers the expand-inventory popup while bags can still be added, and
            // popup 24 once the limit is reached.
            if(this.canExpandInventory())
                this.showExpandInventoryPopup();
            else
                this.showPopup(24, null);            
        } else if(_tryBuying == 2) {
            // The bag is bought with the "i" plus next page id used by expandInventory, so both
            // routes ask for the same product; other entries send their link.
            if(this.storeItem[storeCurrentItem].getItem().itemName == ItemManager.ItemName.InventoryBag) {
                if (!canExpandInventory()) {
                    GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
                    this.showPopup(47, null);
                    return;
                }
                int temporal = Character.GetInstance().getInventoryTotalPages() + 1;
                string _id = "i" + temporal;
                this.purchaseJNICall(_id);
            } else {
                this.purchaseJNICall(this.storeItem[this.storeCurrentItem].link);
            }
        } else if(_tryBuying == -2) {
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
            this.showPopup(31, null);            
        } else if(_tryBuying == -3) {
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
            this.showPopup(5, null);
        } else {
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
            this.showPopup(14, null);
        }        
    }

    /// <summary>
    /// Reached from the settings panel's Store button by name; it marks the store tab and lets
    /// openPlayerSettingsMenu close the settings panel and open the store.
    /// </summary>
    void openStore() {
        this.weaponsButtonText.SetColor(this.colorNormal);
        this.skillsButtonText.SetColor(this.colorNormal);
        this.storeButtonText.SetColor(this.colorSelected);
        currentPlayerTab = 2;
        this.openPlayerSettingsMenu();
    }

    /// <summary>
    /// True while one more page stays within Character.MAX_BAGS; e.g. if MAX_BAGS were 3, two pages
    /// allow another bag and three do not.
    /// </summary>
    public bool canExpandInventory() {
        if (Character.GetInstance().getInventoryTotalPages() + 1 > Character.MAX_BAGS)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Toggles the skills tab: opens player settings on tab 1 when closed, otherwise closes them.
    /// </summary>
    void openSkills() {
        if(!this.playerSettingsOpened) {
            currentPlayerTab = 1;
            this.openPlayerSettingsMenu();
            this.touchSkillsButton();
        } else {
            this.closePlayerSettings();
        }
    }

    /// <summary>
    /// Moves back one page, wrapping from 1 to the last page, and reselects the same slot position
    /// on the new page, e.g. item 10 at slot 2 on page 2 becomes item 2 on page 1.
    /// </summary>
    void storePagePrev() {        
        this.storeCurrentRow--;
        if(this.storeCurrentRow < 1) {
            this.storeCurrentRow = this.totalStorePages;
        }
        GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
        this.prepareStore();
        this.touchStoreItem(this.getOriginalStorePos(this.storeCurrentItem), false);
    }

    /// <summary>
    /// Mirror of storePagePrev: the last page wraps to 1.
    /// </summary>
    void storePageNext() {
        this.storeCurrentRow++;
        if(this.storeCurrentRow > this.totalStorePages) {
            this.storeCurrentRow = 1;
        }
        GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
        this.prepareStore();
        this.touchStoreItem(this.getOriginalStorePos(this.storeCurrentItem), false);
    }

    /// <summary>
    /// Passing true shows the tick, because the tick is hidden with the negated value; callers pass
    /// itemOwned or true after a one-time purchase.
    /// </summary>
    void storeUpdateSlotTick(int _slot, bool _hide) {
        Transform tickTransform = this.storeSlot[_slot].transform.FindChild("Tick");
        if(tickTransform != null) {
            UIButton tickUIButton = tickTransform.GetComponent<UIButton>();
            if(tickUIButton != null) {
                tickUIButton.gameObject.layer = 11;
                tickUIButton.Hide(!_hide);
            }
        }
    }

    /// <summary>
    /// Draws the eight slots of storeCurrentRow: glow off, owned tick, icon or empty slot, and a
    /// quantity badge for stacks above 1; then shows the name and price of storeCurrentItem and
    /// lights the glow at that item's position within its own page.
    /// </summary>
    void prepareStore() {
        for(int i = 0; i < 8; i++) {
            this.storeItemGlow[i].Hide(true);
            // Slot i on page p maps to catalogue index 8p-8+i, e.g. slot 3 on page 2 is index 11.
            int storeArrayItem = (this.storeCurrentRow * 8) - 8  + i;
            this.storeUpdateSlotTick(i, itemOwned(storeArrayItem));
            

            if(this.storeItem[storeArrayItem] != null) {
                GameManager.playerScript.setSlotTexture(this.storeSlot[i], this.storeItem[storeArrayItem].getItem().iconId);
            } else {
                GameManager.playerScript.setEmptySlot(this.storeSlot[i]);
            }

            Transform storeBlackTag = this.storeSlot[i].transform.FindChild("Black Tag");
            UIButton storeBlackTagButton = null;
            if(storeBlackTag != null) {
                storeBlackTagButton = storeBlackTag.GetComponent<UIButton>();
                storeBlackTagButton.Hide(true);                
            }

            if(this.storeItem[storeArrayItem].itemQuantity > 1) {
                if(storeBlackTagButton != null) {
                    storeBlackTagButton.gameObject.layer = 11;
                    storeBlackTagButton.Hide(false);
                }
                this.storeSlot[i].Text = this.storeItem[storeArrayItem].itemQuantity.ToString();
            } else {
                this.storeSlot[i].Text = string.Empty;                
            }
        }
        this.storeItemName.Text = string.Empty;
        this.storePrice.Text = string.Empty;
        this.storeItemName.Text = this.storeItem[this.storeCurrentItem].getItemName();
        this.storePrice.Text = Character.GetInstance().formatGold(this.storeItem[this.storeCurrentItem].price);
        if(this.storeItem[this.storeCurrentItem] != null) {
            this.storeItem[this.storeCurrentItem].activatePreview(this.storePreview);
        }
        int originalSlot = this.getOriginalStorePos(this.storeCurrentItem);
        this.storeItemGlow[originalSlot].Hide(false);
    }

    /// <summary>
    /// Turns an absolute catalogue index into its slot position 0 to 7; e.g. 10 gives CeilToInt(11
    /// / 8.0) = 2, page start 8, and 10 - 8 = 2, while 16 gives page start 16 and position 0.
    /// </summary>
    int getOriginalStorePos(int _storeCurrentItem) {
        int newStorePos = Mathf.CeilToInt((_storeCurrentItem + 1) / 8.0f);
        int tmpPos = (newStorePos * 8) - 8;
        int orginalStorePos = _storeCurrentItem - tmpPos;
        if(orginalStorePos < 0) {
            orginalStorePos *= -1;
        }
        return orginalStorePos;
    }

    /// <summary>
    /// touchStoreItem1 to touchStoreItem8 pass slot positions 0 to 7 with the click sound; they are
    /// reached by method name from the slot buttons.
    /// </summary>
    void touchStoreItem1() {
        this.touchStoreItem(0, true);
    }

    void touchStoreItem2() {
        this.touchStoreItem(1, true);
    }

    void touchStoreItem3() {
        this.touchStoreItem(2, true);
    }

    void touchStoreItem4() {
        this.touchStoreItem(3, true);
    }

    void touchStoreItem5() {
        this.touchStoreItem(4, true);
    }

    void touchStoreItem6() {
        this.touchStoreItem(5, true);
    }

    void touchStoreItem7() {
        this.touchStoreItem(6, true);
    }

    void touchStoreItem8() {
        this.touchStoreItem(7, true);
    }

    /// <summary>
    /// touchHelp1 to touchHelp5 each play the click and show one fixed popup, 26 to 30.
    /// </summary>
    void touchHelp1() {
        this.playClickSFX();        
        this.showPopup(26, null);//Most foes in your way are not interested in a peaceful conversation.I suggest you kill (Left Click) them with your mighty sword!).
    }

    void touchHelp2() {
        this.playClickSFX();        
        this.showPopup(27, null);//Press on the heart on top of the screen to recover your health.
    }

    void touchHelp3() {
        this.playClickSFX();        
        this.showPopup(28, null);//You can drop items picked up from enemies and chests, also more that one player can pick them.
    }

    void touchHelp4() {
        this.playClickSFX();        
        this.showPopup(29, null);//Changing images with selected textures requires Spell Tome Fragments.
    }

    void touchHelp5() {
        this.playClickSFX();        
        this.showPopup(30, null);//Online mode, you can trade with other players.
    }    

    /// <summary>
    /// One-time entries hide the buy buttons once owned, using hasIna on the link for Bonif
    /// entries; repeatable entries enable or disable button 1 by carrying room, and gold-priced
    /// entries are then enabled or disabled by whether the price exceeds current gold.
    /// </summary>
    public void updateBuyButton(int _id) {
        if(!this.storeItem[_id].buyMultipleTimes) {
            if(this.storeItem[_id].typeItem == StoreItem.TypeItem.Bonif) {
                bool checkIfX2 = Character.GetInstance().hasIna(this.storeItem[_id].link);
                this.hideBuyButton(checkIfX2);
            } else if(this.storeItem[_id].getItem().itemType == ItemManager.ItemType.Weapon) {
                Weapon theWeapon = (Weapon)this.storeItem[_id].getItem();
                bool checkIfExists = Character.GetInstance().checkIfWeaponExists(theWeapon);
                this.hideBuyButton(checkIfExists);
            } else {
                Item theItem = (Item)this.storeItem[_id].getItem();
                bool checkIfExists = Character.GetInstance().checkIfItemExists(theItem);
                this.hideBuyButton(checkIfExists);
            }
        } else {
            if (this.storeItem[_id].typeItem == StoreItem.TypeItem.Weapon) {
                Weapon theWeapon = (Weapon)this.storeItem[_id].getItem();
                // _notOwned holds the checkIfWeaponExists result, so true means the player already
                // has this weapon.
                bool _notOwned = Character.GetInstance().checkIfWeaponExists(theWeapon);
                if(theWeapon.weaponType == Weapon.WeaponType.offhandWeapon) {
                    if(!_notOwned) {
                        int pos = Character.GetInstance().getInventoryEmptySlot();
                        if(pos == -1) {
                            this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.DISABLED);
                        } else {
                            this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                        }
                    } else {
                        Weapon _tmpWeapon = Character.GetInstance().getWeaponByName(theWeapon.itemName);                        
                        // An owned offhand stack is checked against
                        // Character.MAX_SINGLE_ITEM_QUANTITY, e.g. if the cap were 99, holding 95
                        // and buying 10 makes 105 and disables the button.
                        int _newQuantity = _tmpWeapon.quantity + this.storeItem[_id].itemQuantity;
                        if(_newQuantity > Character.MAX_SINGLE_ITEM_QUANTITY) {
                            this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.DISABLED);
                        } else {
                            this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                        }
                    }
                } else {
                    if(!_notOwned) {
                        int pos = Character.GetInstance().getInventoryEmptySlot();
                        if(pos == -1) {
                            this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.DISABLED);
                        } else {
                            this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                        }
                    }
                }                
                this.hideBuyButton(false);
            } else if (this.storeItem[_id].typeItem == StoreItem.TypeItem.Item) {
                Item theItem = (Item)this.storeItem[_id].getItem();
                // For items, an inventory stack is checked through checkIfCanAddOnInventory; with
                // no stack, an action bar stack is checked against the quantity cap, and otherwise
                // an empty inventory slot is required.
                int pos = Character.GetInstance().getInventorySlotForItem(theItem);
                if(pos == -1) {
                    int slot = Character.GetInstance().isOnActionBarSlot(theItem);
                    if(slot != -1) {
                        int newQuantity = Character.GetInstance().actionBarSlots[slot].currentItemSlot.currentItem.quantity + this.storeItem[_id].itemQuantity;
                        if(newQuantity > Character.MAX_SINGLE_ITEM_QUANTITY) {
                            this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.DISABLED);
                        } else {
                            this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                        }
                    } else {
                        int _ipos = Character.GetInstance().getInventoryEmptySlot();
                        if(_ipos == -1) {
                            this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.DISABLED);
                        } else {
                            this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                        }
                    }                    
                } else {
                    bool check = Character.GetInstance().checkIfCanAddOnInventory(theItem, pos);
                    if(!check) {
                        this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.DISABLED);
                    } else {
                        this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    }
                }
                
                this.hideBuyButton(false);
            } else if(this.storeItem[_id].typeItem == StoreItem.TypeItem.Bonif
                  && this.storeItem[_id].getItem().itemName == ItemManager.ItemName.InventoryBag) {

                // The bag entry is disabled once the inventory has Character.MAX_BAGS pages.
                if(Character.GetInstance().getInventoryTotalPages() >= Character.MAX_BAGS) {
                    this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.DISABLED);
                } else {
                    this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                }
                this.hideBuyButton(false);
            }
        }

        if(this.storeItem[_id].currency == StoreItem.Currency.gold) {
            if(this.storeItem[_id].price > Character.GetInstance().getGold()) {
                this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.DISABLED);
            } else {
                this.storeBuyButton[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);
            }
        }
    }

    /// <summary>
    /// Applies the same ownership tests as the one-time branch of updateBuyButton; repeatable
    /// entries are never reported as owned, so they never show a tick.
    /// </summary>
    bool itemOwned(int _id) {
        if(!this.storeItem[_id].buyMultipleTimes) {
            if(this.storeItem[_id].typeItem == StoreItem.TypeItem.Bonif) {
                bool checkIfX2 = Character.GetInstance().hasIna(this.storeItem[_id].link);
                return checkIfX2;
            } else if(this.storeItem[_id].getItem().itemType == ItemManager.ItemType.Weapon) {
                Weapon theWeapon = (Weapon)this.storeItem[_id].getItem();
                bool checkIfExists = Character.GetInstance().checkIfWeaponExists(theWeapon);
                return checkIfExists;                
            } else {
                Item theItem = (Item)this.storeItem[_id].getItem();
                bool checkIfExists = Character.GetInstance().checkIfItemExists(theItem);
                return checkIfExists;
            }
        } else {
            return false;
        }
    }

    /// <summary>
    /// Converts a slot position to a catalogue index, ignores the already selected entry or a null
    /// one, then swaps preview, name, price and glow to the new entry before storing it in
    /// storeCurrentItem.
    /// </summary>
    private void touchStoreItem(int _id, bool _playClickSFX)  {
        _id = (this.storeCurrentRow * 8) - 8 + _id;
        if(_id == this.storeCurrentItem || this.storeItem[_id] == null) {
            return;
        }

        if(_playClickSFX) {
            this.playClickSFX();
        }
        this.updateBuyButton(_id);

        if(this.storePreview) {
            this.storeItem[this.storeCurrentItem].activatePreview(false);
            this.storeItem[_id].activatePreview(true);
        }

        this.storeItemName.Text = string.Empty;
        this.storePrice.Text = string.Empty;
        this.storeItemName.Text = this.storeItem[_id].getItemName();
        this.storePrice.Text = Character.GetInstance().formatGold(this.storeItem[_id].price);
        // The old glow is hidden while storeCurrentItem still holds the old index, so this must
        // stay above the assignment below.
        this.storeItemGlow[this.getOriginalStorePos(this.storeCurrentItem)].Hide(true);
        this.storeItemGlow[this.getOriginalStorePos(_id)].Hide(false);

        this.storeCurrentItem = _id;        

        if(!this.storePreview) {
            this.updateStoreItemStats();
        }

        // Gold items show the price text and hide the dollar button; other currencies show the
        // dollar button instead.
        if(this.storeItem[this.storeCurrentItem].currency == StoreItem.Currency.gold) {
            this.storeDollar.Hide(true);
            this.storePrice.Hide(false);
        } else {
            this.storePrice.Hide(true);
            this.storeDollar.Hide(false);
        }
    }

    public void playClickSFX() {
        GameManager.playerScript.effectManagerScript.playClickSFX();
    }

    /// <summary>
    /// Clears the description and, for a non-null spell, shows its title, a cooldown line, a damage
    /// or duration line, and its description; a null spell leaves everything blank.
    /// </summary>
    public void updateSkillDesc(Spell _spell) {
        this.skillDescTitle.Text = string.Empty;
        foreach(UIButton itm in this.skillDescButton) {
			itm.Text = string.Empty;
		}

        if(_spell != null) {
            this.skillDescTitle.Text = Translations.GetInstance().getSpellTitle(_spell.translationNameIdx);
            Spell selectedSpell = null;
            if(_spell.isImprovement != ItemManager.ItemName.none) {
                selectedSpell = Character.GetInstance().getSpellByName(_spell.isImprovement);
            }
            // The cooldown is shown for active spells, and for an improvement whose cooldown is
            // shorter than the spell it improves; other passives show text 117.
            if(_spell.typeSpell == Spell.TypeSpell.Active || (selectedSpell != null && (_spell.coolDown < selectedSpell.coolDown))) {
                this.skillDescButton[0].Text = Translations.GetInstance().getText(114) + ": " + _spell.coolDown + " " + Translations.GetInstance().getText(115);
            } else {
                this.skillDescButton[0].Text = Translations.GetInstance().getText(117);
            }

            // Spells with damage show it in the normal state; others show their duration, or the
            // instant text when duration is 0, in the disabled state.
            if(_spell.spellDamage > 0) {
                this.skillDescButton[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                this.skillDescButton[1].Text = Translations.GetInstance().getText(12) + ": " + _spell.spellDamage;
            } else {
                this.skillDescButton[1].SetControlState(UIButton.CONTROL_STATE.DISABLED);
                if(_spell.duration > 0f) {
                    this.skillDescButton[1].Text = Translations.GetInstance().getText(116) + ": " + _spell.duration + " " + Translations.GetInstance().getText(115);
                } else {
                    this.skillDescButton[1].Text = Translations.GetInstance().getText(116) + ": " + Translations.GetInstance().getText(125);//Instant
                }
            }
            
            this.skillDescButton[2].Text = Translations.GetInstance().getSpellDesc(_spell.translationNameIdx);
        }
    }

    /// <summary>
    /// Stops time and the minimap camera unless the map is open, marks the game paused, disables
    /// the player script unless talking, hides the joystick, loads the music manager if missing and
    /// completes its fade.
    /// </summary>
    public void pauseGame() {
        if (!mapPanelOpened) {
            Time.timeScale = 0.0f;
            this.minimapCamera.enabled = false;
        }
        GameManager.gameIsPaused = true;
        if (!GameManager.playerScript.imTalking)
            GameManager.playerScript.enabled = false;
        GameManager.playerScript.hideJoystick();

        if(GameManager.playerScript.musicManagerScript == null) {
            GameManager.playerScript.loadMusicManagerScript();
        }

        GameManager.playerScript.musicManagerScript.completeMusicFade();

        //Force Garbage collector
        System.GC.Collect();
    }

    /// <summary>
    /// Reverses pauseGame; the minimap camera comes back only when the map is closed, and a player
    /// left in the run state is moved to idle or combat.
    /// </summary>
    public void unPauseGame() {
        GameManager.playerScript.hideJoystick();
        if (!GameManager.playerScript.imTalking)
            GameManager.playerScript.enabled = true;
        GameManager.gameIsPaused = false;
        if (!mapPanelOpened) {
            this.minimapCamera.enabled = true;
        }
        Time.timeScale = 1.0f;
        if(GameManager.playerScript.playerState == PlayerMain.state.run) {
            GameManager.playerScript.changeToIdleOrCombatState();
        }
    }

    /// <summary>
    /// Ignores empty quest slots; otherwise plays sound 2, remembers the index for activateQuest
    /// and deleteQuest, moves the frame and fills the details.
    /// </summary>
    private void updateQuestPanel(int _questId) {
        if(Character.GetInstance().currentQuests[_questId] == null) {
            return;
        }        
        GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
        this.lastQuestSelected = _questId;
        this.moveQuestActiveFrameTo(_questId);
        this.fillQuestInfo(_questId);
    }

    /// <summary>
    /// touchQuest1 to touchQuest5 select quest list rows 0 to 4, matching the five frame positions
    /// in moveQuestActiveFrameTo.
    /// </summary>
    void touchQuest1() {
        this.updateQuestPanel(0);
    }

    void touchQuest2() {
        this.updateQuestPanel(1);
    }

    void touchQuest3() {
        this.updateQuestPanel(2);
    }

    void touchQuest4() {
        this.updateQuestPanel(3);
    }

    void touchQuest5() {
        this.updateQuestPanel(4);
    }    

    /// <summary>
    /// Acts as a toggle; otherwise it closes every other panel at once, shows the player settings,
    /// deactivates all three tab panels, opens the tab in currentPlayerTab and pauses last.
    /// </summary>
    public void openPlayerSettingsMenu() {
        if(this.playerSettingsOpened) {
            this.closePlayerSettings();
            return;
        }

        if (this.mapPanelOpened) {
            this.fullMapCamera.enabled = false;
            this.panelMap.DismissImmediate();
            this.mapPanelOpened = false;
        }

        if(this.settingsOpened) {
            this.panelSettings.DismissImmediate();
            this.settingsOpened = false;
        }

        if(this.inventoryOpened) {
            this.panelInventory.DismissImmediate();
            this.panelItemInfo.DismissImmediate();
            this.inventoryOpened = false;
        }

        if (lootPanelOpened) {
            closeLootPanel();
        }

        if(this.questsPanelOpened) {
            this.panelQuests.DismissImmediate();
            this.questsPanelOpened = false;
        }

        playClickSFX();
        
        this.playerSettingsOpened = true;

        this.panelPlayerSettings.BringIn("Player Settings");

        // All three tab panels are switched off so only the one the touch method brings in stays
        // visible.
        this.panelWeapons.gameObject.SetActiveRecursively(false);
        this.panelSkills.gameObject.SetActiveRecursively(false);
        this.panelStore.gameObject.SetActiveRecursively(false);

        if (this.currentPlayerTab == 0) {
            this.touchWeaponsButton();
        } else if (this.currentPlayerTab == 1) {
            this.touchSkillsButton();
        } else if (this.currentPlayerTab == 2) {
            this.touchStoreButton();
        }

        this.pauseGame();
    }

    /// <summary>
    /// Only turns off the selected item's 3D preview; storePreview keeps its value so the mode is
    /// restored when the store opens again.
    /// </summary>
    private void closeStorePreview() {
        if(this.storePreview) {
            this.storeItem[storeCurrentItem].activatePreview(false);
        }
    }

    /// <summary>
    /// Closes the preview and skill panel, dismisses both panel managers and unpauses without
    /// checking other flags.
    /// </summary>
    private void closePlayerSettings() {
        this.closeStorePreview();
        this.skillManagerScript.dismissPanel();
        this.playerSettingsOpened = false;
        this.playClickSFX();

        this.panelsManager.Dismiss();
        this.panelPlayerSettings.Dismiss();

        this.unPauseGame();
    }
    
    /// <summary>
    /// Acts as a toggle; otherwise it closes every other panel, re-enables the colliders of buttons
    /// 1 to 3 that openSoundSettings disabled, hides the sliders, and relabels the five shared
    /// buttons with their methods.
    /// </summary>
    public void openSettingsMenu() {       
        this.closeStorePreview();
        if (this.settingsOpened) {
            this.Resume();
            return;
        }

        if(this.playerSettingsOpened) {
            this.skillManagerScript.dismissPanel();
            this.panelsManager.DismissImmediate();
            this.panelPlayerSettings.DismissImmediate();
            this.playerSettingsOpened = false;
        }

        if(this.inventoryOpened) {
            this.panelInventory.DismissImmediate();
            this.panelItemInfo.DismissImmediate();
            this.inventoryOpened = false;
        }

        if (this.mapPanelOpened) {
            this.fullMapCamera.enabled = false;
            this.panelMap.DismissImmediate();
            this.mapPanelOpened = false;
        }

        if (lootPanelOpened) {
            closeLootPanel();
        }

        if(this.questsPanelOpened) {
            this.panelQuests.DismissImmediate();
            this.questsPanelOpened = false;
        }

        this.playClickSFX();
        
        this.settingsOpened = true;

        // openSoundSettings turns these colliders off, so they must be turned back on each time
        // the main settings menu is rebuilt.
        BoxCollider productBoxCollider = this.panelSettingsButton[1].GetComponent<BoxCollider>();
        if (productBoxCollider != null) productBoxCollider.enabled = true;

        productBoxCollider = this.panelSettingsButton[2].GetComponent<BoxCollider>();
        if (productBoxCollider != null) productBoxCollider.enabled = true;

        productBoxCollider = this.panelSettingsButton[3].GetComponent<BoxCollider>();
        if (productBoxCollider != null) productBoxCollider.enabled = true;

        this.musicSlider.Hide(true);
        this.effectsSlider.Hide(true);
        this.voiceSlider.Hide(true);

        this.panelSettingsButton[0].Text = string.Empty;
        this.panelSettingsButton[0].Text = Translations.GetInstance().getText(0); //Resume
        this.panelSettingsButton[0].methodToInvoke = "Resume";

        this.panelSettingsButton[1].Text = string.Empty;
        this.panelSettingsButton[1].Text = Translations.GetInstance().getText(7); //Options
        this.panelSettingsButton[1].methodToInvoke = "showOptionsMenu";

        this.panelSettingsButton[2].Text = string.Empty;
        this.panelSettingsButton[2].Text = Translations.GetInstance().getText(4); //Store
        this.panelSettingsButton[2].methodToInvoke = "openStore";

        this.panelSettingsButton[3].Text = string.Empty;
        // Button 3 offers the purchase while hasIna("a1") is false and a plain save afterwards;
        // handle makes the same change when BR_1 arrives with settings open.
        if (!Character.GetInstance().hasIna("a1"))
        {
            this.panelSettingsButton[3].Text = Translations.GetInstance().getText(37); //RAD - Remove All Damn Ads 
            this.panelSettingsButton[3].methodToInvoke = "RAD";
        }
        else
        {
            this.panelSettingsButton[3].Text = Translations.GetInstance().getText(135); //Save Game
            this.panelSettingsButton[3].methodToInvoke = "SaveGameOnly";
        }

        this.panelSettingsButton[4].Text = string.Empty;
        this.panelSettingsButton[4].Text = Translations.GetInstance().getText(1);//"Save and Exit";
        this.panelSettingsButton[4].methodToInvoke = "SaveAndExit";

        this.panelSettings.BringIn("Settings Panel");
        this.pauseGame();
    }

    /// <summary>
    /// Reached by name from the settings Resume button and from Update.
    /// </summary>
    void Resume() {
        this.settingsOpened = false;
        this.playClickSFX();

        this.panelSettings.Dismiss();
        this.unPauseGame();
    }

    /// <summary>
    /// Closes the game over panel before the normal save and quit.
    /// </summary>
    void QuitWhenDead() {
        this.playClickSFX();
        GameManager.playerScript.closeGameOverPanel();
        this.SaveAndExit();
    }

    void continueAfterDie() {
        GameManager.playerScript.continueAfterDie();
    }

    /// <summary>
    /// Locks input, closes settings and unpauses before starting the save, because SaveGameAfter
    /// waits with WaitForSeconds, which does not advance while Time.timeScale is 0.
    /// </summary>
    public void SaveAndExit() {
        GameManager.playerScript.uiManager.LockInput();
        this.playClickSFX();
        
        this.panelSettings.Dismiss();

        this.unPauseGame();
        if(GameManager.playerScript.imTalking) {
            GameManager.playerScript.stopTalkingBehaviour();
            GameManager.playerScript.stopTalking();
        }

        this.panelSaveGame.BringIn("Panel Save Game");

        // The current position and rotation are captured now and restored by SaveGameAfter if the
        // player moves during the delay.
        this.StartCoroutine(this.SaveGameAfter(0.5f, true, GameManager.playerTransform.position, GameManager.playerTransform.rotation, false, 0));
    }

    /// <summary>
    /// Stores the target level for the save, shows the save panel and re-parents the pools before
    /// the coroutine saves and loads.
    /// </summary>
    public void SaveAndLoadLevel(Vector3 _playerPos, Quaternion _playerRot, int _levelToLoad) {
        GameManager.levelToSave = _levelToLoad;
        this.panelSaveGame.BringIn("Panel Save Game");
        GameManager.playerScript.reParentPools();
        this.StartCoroutine(this.SaveGameAfter(0.5f, false, _playerPos, _playerRot, true, _levelToLoad));
    }

    /// <summary>
    /// Saves at once without a panel or delay, setting savingGame only around the SaveData call.
    /// </summary>
    public void SaveGameSilent()
    {
        GameManager.levelToSave = GameManager.levelToLoad;
        GameManager.savingGame = true;
        SaveGame.GetInstance().SaveData(null, 0);
        GameManager.savingGame = false;
    }

    /// <summary>
    /// Same steps as SaveAndExit, but sets levelToSave to the loaded level and resumes play instead
    /// of quitting.
    /// </summary>
    public void SaveGameOnly()
    {
        GameManager.playerScript.uiManager.LockInput();
        this.playClickSFX();

        this.panelSettings.Dismiss();

        this.unPauseGame();
        if (GameManager.playerScript.imTalking)
        {
            GameManager.playerScript.stopTalkingBehaviour();
            GameManager.playerScript.stopTalking();
        }

        GameManager.levelToSave = GameManager.levelToLoad;
        this.panelSaveGame.BringIn("Panel Save Game");
        this.StartCoroutine(this.SaveGameAfter(0.5f, false, GameManager.playerTransform.position, GameManager.playerTransform.rotation, false, 0));
    }

    /// <summary>
    /// After the delay it sets savingGame, restores the captured position and rotation if they
    /// changed, then saves; on success it quits, loads the level or resumes, and on failure it
    /// shows text 129 with GameManager.lastSaveError.
    /// </summary>
    private IEnumerator SaveGameAfter(float _sec, bool _quitGame, Vector3 _playerPosition, Quaternion _playerRotation, bool _loadLevel, int _levelToLoad) {
        yield return new WaitForSeconds(_sec);
        GameManager.savingGame = true;
        //Check if the player moved
        if(GameManager.playerTransform.position != _playerPosition || GameManager.playerTransform.rotation != _playerRotation) {
            GameManager.playerTransform.position = _playerPosition;
            GameManager.playerTransform.rotation = _playerRotation;
        }

        // Before quitting, the player script, music, voice and audio listener are stopped and the
        // material shader swapped, and one frame is waited before saving.
        if(_quitGame) {
            GameManager.playerScript.StopCoroutine("playSFXWhenDeath");
            GameManager.playerScript.enabled = false;
            GameManager.playerScript.musicManagerScript.stopMusic();
            GameManager.playerScript.effectManagerScript.stopUniqueAudioSource();
            GameManager.playerScript.playerMaterial.shader = GameManager.playerScript.mobileBumpedDiffuse;
            GameManager.playerTransform.GetComponent<AudioListener>().enabled = false;

            yield return new WaitForEndOfFrame();
        }

        if (SaveGame.GetInstance().SaveData(null, 0))
        {
            if(_quitGame) {
                this.panelSaveGameText.Text = string.Empty;
                this.panelSaveGameText.Text = Translations.GetInstance().getText(128);//Game saved and ready to start! :)";
                // The message stays for 1.5 seconds before the application quits.
                yield return new WaitForSeconds(1.5f);
                Application.Quit();
            } else if(_loadLevel) {
                this.panelSaveGameText.Text = string.Empty;
                this.panelSaveGameText.Text = Translations.GetInstance().getText(138);//"Game saved, loading level...";
                GameManager.savingGame = false;
                GameManager.levelToLoad = _levelToLoad;
                GameManager.playerScript.hideEnemyProgressBar();
                GameManager.playerScript.hideDangerPlaceNow();
                // savingGame and levelToLoad are set before LoadLevel(2) starts the next scene.
                Application.LoadLevel(2);
            } else {
                this.panelSaveGameText.Text = string.Empty;
                this.panelSaveGameText.Text = Translations.GetInstance().getText(136);//"Game saved, resuming...";
                // Input is unlocked and the panel dismissed only after the message has shown for
                // 1.5 seconds.
                yield return new WaitForSeconds(1.5f);
                GameManager.playerScript.uiManager.UnlockInput();
                this.panelSaveGame.Dismiss();
                GameManager.savingGame = false;
            }            
        }
        else {
            GameManager.savingGame = false;
            this.panelSaveGameText.Text = string.Empty;
            this.panelSaveGameText.Text = Translations.GetInstance().getText(129) + "\n\n" + GameManager.lastSaveError;
            Debug.Log(GameManager.lastSaveError);
        }            
    }
        
    /// <summary>
    /// Reuses the five settings buttons for options: button 0 becomes a title with no method, and
    /// buttons 1 to 4 toggle joystick and bloom, open the help and open sound settings.
    /// </summary>
    void showOptionsMenu() {
        this.playClickSFX();

        this.panelSettingsButton[0].Text = string.Empty;
        this.panelSettingsButton[0].Text = Translations.GetInstance().getText(7); //Options
        this.panelSettingsButton[0].methodToInvoke = string.Empty;

        this.panelSettingsButton[1].Text = string.Empty;
        if (GameManager.optionsJoystick) {
            this.panelSettingsButton[1].Text = Translations.GetInstance().getText(9) + ": " + Translations.GetInstance().getText(10); //Joystick: ON
        } else {
            this.panelSettingsButton[1].Text = Translations.GetInstance().getText(9) + ": " + Translations.GetInstance().getText(11); //Joystick: OFF
        }
        this.panelSettingsButton[1].methodToInvoke = "changeJoystick";

        this.panelSettingsButton[2].Text = string.Empty;
        if (GameManager.optionsBloom) {
            this.panelSettingsButton[2].Text = Translations.GetInstance().getText(145) + ": " + Translations.GetInstance().getText(10); //Bloom effect: ON
        } else {
            this.panelSettingsButton[2].Text = Translations.GetInstance().getText(145) + ": " + Translations.GetInstance().getText(11); //Bloom effect: OFF
        }
        this.panelSettingsButton[2].methodToInvoke = "changeBloom";

        this.panelSettingsButton[3].Text = string.Empty;
        this.panelSettingsButton[3].Text = Translations.GetInstance().getText(166);//"User manual";
        this.panelSettingsButton[3].methodToInvoke = "openHelpPanel";

        this.panelSettingsButton[4].Text = string.Empty;
        this.panelSettingsButton[4].Text = Translations.GetInstance().getText(178); //Sound Adjust
        this.panelSettingsButton[4].methodToInvoke = "openSoundSettings";
    }

    /// <summary>
    /// On release, restarts the current music when the music volume is above 0 and its source is
    /// stopped.
    /// </summary>
    void sliderMusicDelegate(ref POINTER_INFO ptr) {
        if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
            if(GameManager.MusicVolume > 0f) {
                AudioSource _as = GameManager.playerScript.musicManagerScript.getAudioSourceForType(GameManager.playerScript.musicManagerScript.currentlyPlaying);
                if(!_as.isPlaying) {
                    GameManager.playerScript.musicManagerScript.stopMusic();
                    _as.Play();
                }                
            }
        }
    }

    /// <summary>
    /// Clicks on press and release, and applies the new 3D volume on release.
    /// </summary>
    void sliderPressDelegate(ref POINTER_INFO ptr) {
        if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
            this.playClickSFX();
        } else if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
            this.playClickSFX();
            GameManager.playerScript.adjust3DVolume();
        }
    }

    /// <summary>
    /// On release, stops the voice source and plays a sample voice line at the new volume.
    /// </summary>
    void sliderVoiceDelegate(ref POINTER_INFO ptr) {
        if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
            GameManager.playerScript.effectManagerScript.stopUniqueAudioSource();
            GameManager.playerScript.effectManagerScript.playVoiceSFXBattleStart();
        }
    }

    /// <summary>
    /// Returns early while either audio manager is missing; otherwise it matches the sender by
    /// reference, writes the GameManager volume, applies it to the live source and refreshes the
    /// label on the button beside the slider.
    /// </summary>
    void sliderDelegate(IUIObject obj)
    {
        if(GameManager.playerScript.musicManagerScript == null || GameManager.playerScript.effectManagerScript == null) {
            return;
        }

		if( obj == this.musicSlider ) {
            GameManager.MusicVolume = this.musicSlider.Value;
            AudioSource _as = GameManager.playerScript.musicManagerScript.getAudioSourceForType(GameManager.playerScript.musicManagerScript.currentlyPlaying);
            if(_as != null) {
                _as.volume = this.musicSlider.Value;
            }            
            this.panelSettingsButton[1].Text = string.Empty;
            this.panelSettingsButton[1].Text = this.getVolumeText(MusicEnum.MUSIC);
		} 
        else if( obj == this.effectsSlider ) {
            GameManager.SFXVolume = this.effectsSlider.Value;
            // The game over source volume comes from GameManager.calcVolume(0.35f) after SFXVolume
            // changes.
            GameManager.playerScript.musicManagerScript.gameoverSource.volume = GameManager.calcVolume(0.35f);
            this.panelSettingsButton[2].Text = string.Empty;
            this.panelSettingsButton[2].Text = this.getVolumeText(MusicEnum.EFFECTS);
        }
        else if( obj == this.voiceSlider ) {
            GameManager.VoiceVolume = this.voiceSlider.Value;
            GameManager.playerScript.effectManagerScript.uniqueAudioSource.volume = this.voiceSlider.Value;
            this.panelSettingsButton[3].Text = string.Empty;
            this.panelSettingsButton[3].Text = this.getVolumeText(MusicEnum.VOICE);
        }
	}

    /// <summary>
    /// Turns off the colliders of buttons 1 to 3 while the sliders are shown, loads each slider
    /// from GameManager, relabels the buttons with percentages and makes button 4 save through
    /// saveGameSettings.
    /// </summary>
    void openSoundSettings() {
        this.playClickSFX();
        BoxCollider productBoxCollider = this.panelSettingsButton[1].GetComponent<BoxCollider>();
        if (productBoxCollider != null) productBoxCollider.enabled = false;

        productBoxCollider = this.panelSettingsButton[2].GetComponent<BoxCollider>();
        if (productBoxCollider != null) productBoxCollider.enabled = false;

        productBoxCollider = this.panelSettingsButton[3].GetComponent<BoxCollider>();
        if (productBoxCollider != null) productBoxCollider.enabled = false;

        this.musicSlider.Value = GameManager.MusicVolume;
        this.musicSlider.Hide(false);
        this.effectsSlider.Value = GameManager.SFXVolume;
        this.effectsSlider.Hide(false); 
        this.voiceSlider.Value = GameManager.VoiceVolume;
        this.voiceSlider.Hide(false);

        this.panelSettingsButton[0].Text = string.Empty;
        this.panelSettingsButton[0].Text = Translations.GetInstance().getText(182);
        this.panelSettingsButton[0].methodToInvoke = "resetSoundValues";

        this.panelSettingsButton[1].Text = string.Empty;
        this.panelSettingsButton[1].Text = this.getVolumeText(MusicEnum.MUSIC);
        this.panelSettingsButton[1].methodToInvoke = string.Empty;

        this.panelSettingsButton[2].Text = string.Empty;
        this.panelSettingsButton[2].Text = this.getVolumeText(MusicEnum.EFFECTS);
        this.panelSettingsButton[2].methodToInvoke = string.Empty;

        this.panelSettingsButton[3].Text = string.Empty;
        this.panelSettingsButton[3].Text = this.getVolumeText(MusicEnum.VOICE);
        this.panelSettingsButton[3].methodToInvoke = string.Empty;

        this.panelSettingsButton[4].Text = string.Empty;
        this.panelSettingsButton[4].Text = Translations.GetInstance().getText(8); //Confirm
        this.panelSettingsButton[4].methodToInvoke = "saveGameSettings";
    }

    /// <summary>
    /// Restores the defaults 0.8, 0.9 and 0.4, syncs the sliders and labels, stops the voice source
    /// and restarts the music if its source is stopped.
    /// </summary>
    void resetSoundValues() {
        GameManager.MusicVolume = 0.8f;
        GameManager.SFXVolume = 0.9f;
        GameManager.VoiceVolume = 0.4f;

        this.musicSlider.Value = GameManager.MusicVolume;
        this.effectsSlider.Value = GameManager.SFXVolume;
        this.voiceSlider.Value = GameManager.VoiceVolume;

        this.panelSettingsButton[1].Text = this.getVolumeText(MusicEnum.MUSIC);
        this.panelSettingsButton[2].Text = this.getVolumeText(MusicEnum.EFFECTS);
        this.panelSettingsButton[3].Text = this.getVolumeText(MusicEnum.VOICE);
        GameManager.playerScript.effectManagerScript.stopUniqueAudioSource();
        AudioSource _as = GameManager.playerScript.musicManagerScript.getAudioSourceForType(GameManager.playerScript.musicManagerScript.currentlyPlaying);
        if(!_as.isPlaying) {
            GameManager.playerScript.musicManagerScript.stopMusic();
            _as.Play();
        }
        this.playClickSFX();
    }

    /// <summary>
    /// Converts a 0 to 1 volume to a whole percentage clamped to 0 to 100, e.g. 0.8 gives 80 and
    /// 1.2 gives 100.
    /// </summary>
    int getVolumePercent(MusicEnum MusicType) {
        float _volume = 0f;
        int _displayPercent = 0;
        if(MusicType == MusicEnum.MUSIC) {
            _volume = GameManager.MusicVolume;
        } else if(MusicType == MusicEnum.EFFECTS) {
            _volume = GameManager.SFXVolume;
        } else if(MusicType == MusicEnum.VOICE) {
            _volume = GameManager.VoiceVolume;
        }

        _displayPercent = Mathf.RoundToInt(_volume * 100.0f);
        if (_volume < 0f) {
			_displayPercent = 0;
		} else if (_volume > 1f) {
			_displayPercent = 100;
		}        

        return _displayPercent;
    }

    /// <summary>
    /// Builds "label: N%" from texts 179, 180 or 181 and getVolumePercent.
    /// </summary>
    string getVolumeText(MusicEnum MusicType) {
        string _text = string.Empty;
        if(MusicType == MusicEnum.MUSIC) {
            _text = Translations.GetInstance().getText(179) + ": " + this.getVolumePercent(MusicType) + "%";
        } else if(MusicType == MusicEnum.EFFECTS) {
            _text = Translations.GetInstance().getText(180) + ": " + this.getVolumePercent(MusicType) + "%";
        } else if(MusicType == MusicEnum.VOICE) {
            _text = Translations.GetInstance().getText(181) + ": " + this.getVolumePercent(MusicType) + "%";
        }
        return _text;
    }

    /// <summary>
    /// Returns false while a purchase is in flight; otherwise it locks input, shows progress popup
    /// 43, sets iaProce and calls the static "b1" method with the product id, keeping the class in
    /// dataClass until releaseI disposes it.
    /// </summary>
    bool purchaseJNICall(string _id) {
        if (this.iaProce)
            return false;

        GameManager.playerScript.uiManager.LockInput();
        this.showPopup(43,null);
        this.iaProce = true;

        this.dataClass = new AndroidJavaClass("com.melvofen.rogue.RogueMain");
        this.dataClass.CallStatic("b1", _id);
        return true;
    }

    /// <summary>
    /// s1 and h1 bring in or dismiss panelRA and call the Java static method of the same name; the
    /// using block disposes the class right after the call.
    /// </summary>
    public void s1() {
        this.panelRA.BringIn("Panel RA");

        using(AndroidJavaClass tmp = new AndroidJavaClass("com.melvofen.rogue.RogueMain")){
            tmp.CallStatic("s1");
        }
    }

    public void h1() {
        this.panelRA.Dismiss();

        using(AndroidJavaClass tmp = new AndroidJavaClass("com.melvofen.rogue.RogueMain")){
            tmp.CallStatic("h1");
        }
    }

    /// <summary>
    /// Does nothing once hasIna("a1") is true; hides the help navigation when the help content is
    /// showing and starts the "a1" purchase.
    /// </summary>
    void RAD() {
        if (Character.GetInstance().hasIna("a1"))
            return;

        if (this.panelHelpContent.CurrentPanel != null)
            this.hideAPanel();

        this.playClickSFX();
        this.purchaseJNICall("a1");
    }

    /// <summary>
    /// buyGold1000 to buyGold20000 send the product ids "b1" to "b4" through purchaseJNICall.
    /// </summary>
    void buyGold1000() {
        this.playClickSFX();
        this.purchaseJNICall("b1");
    }

    void buyGold2500() {
        this.playClickSFX();
        this.purchaseJNICall("b2");
    }

    void buyGold6000() {
        this.playClickSFX();
        this.purchaseJNICall("b3");
    }

    void buyGold20000() {
        this.playClickSFX();
        this.purchaseJNICall("b4");
    }
    
    /// <summary>
    /// Parses the result code and shows the matching popup; unknown codes get popup 14, and
    /// releaseI always runs last so input unlocks and another purchase can start.
    /// </summary>
    void herr(string _id) {
        int _id_int = System.Convert.ToInt32(_id);
        if (_id_int == ERROR_NO_INTERNET) {
            this.showPopup(41, null);
        } else if (_id_int == ERROR_SERVER_DOWN) {
            this.showPopup(42, null);            
        } else if(_id_int == BILLING_RESPONSE_RESULT_USER_CANCELED) {
            this.showPopup(1, null);
        } else if(_id_int == BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE) {
            this.showPopup(2, null);
        } else if(_id_int == BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE) {
            this.showPopup(3, null);
        } else if(_id_int == BILLING_RESPONSE_RESULT_DEVELOPER_ERROR) {
            this.showPopup(4, null);
        } else if(_id_int == BILLING_RESPONSE_RESULT_ERROR) {
            this.showPopup(4, null);
        } else if(_id_int == BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED) {
            this.showPopup(5, null);
        } else if(_id_int == BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED) {
            this.showPopup(6, null);
        } else if(_id_int == IABHELPER_ERROR_BASE) {
            this.showPopup(7, null);
        } else if(_id_int == IABHELPER_REMOTE_EXCEPTION) {
            this.showPopup(8, null);
        } else if(_id_int == IABHELPER_BAD_RESPONSE) {
            this.showPopup(9, null);
        } else if(_id_int == IABHELPER_VERIFICATION_FAILED) {
            this.showPopup(10, null);
        } else if(_id_int == IABHELPER_SEND_INTENT_FAILED) {
            this.showPopup(11, null);
        } else if(_id_int == IABHELPER_USER_CANCELLED) {
            this.showPopup(1, null);
        } else if(_id_int == IABHELPER_UNKNOWN_PURCHASE_RESPONSE) {
            this.showPopup(12, null);
        } else if(_id_int == IABHELPER_MISSING_TOKEN) {
            this.showPopup(13, null);
        } else if(_id_int == IABHELPER_UNKNOWN_ERROR) {
            this.showPopup(14, null);
        } else if(_id_int == IABHELPER_SUBSCRIPTIONS_NOT_AVAILABLE) {
            this.showPopup(15, null);
        } else if(_id_int == IABHELPER_INVALID_CONSUMPTION) {
            this.showPopup(16, null);
        } else {
            this.showPopup(14, null);
        }
        releaseI();            
    }
    
    /// <summary>
    /// Parses the result; codes below BR_1 go to herr, which releases on its own, so this returns
    /// early; every success code grants its reward and ends in releaseI.
    /// </summary>
    void handle(string _id) {
        int _id_int = System.Convert.ToInt32(_id);

        if (_id_int < BR_1) {
            herr(_id);
            return;
        }

	    // BR_1 records "a1" with addIna, switches the settings button 3 to Save Game if settings
	    // are open, ticks the selected store slot if the store tab is showing, calls h1 and shows
	    // popup 44.
	    if(_id_int == BR_1) { //huge ads
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(14);
            Character.GetInstance().addIna("a1"); //ads!
            if (this.settingsOpened) {
                this.panelSettingsButton[3].Text = string.Empty;
                this.panelSettingsButton[3].Text = Translations.GetInstance().getText(135); //Save Game
                this.panelSettingsButton[3].methodToInvoke = "SaveGameOnly";
            }

            if (this.playerSettingsOpened && this.currentPlayerTab == 2) {
                this.hideBuyButton(true);
                this.storeUpdateSlotTick(this.getOriginalStorePos(this.storeCurrentItem), true);
            }
            this.h1();
            this.showPopup(44, null);
        } else if(_id_int == BR_2) { //gold1000
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(14);
            // addGold returns the new total, which is shown, the buy button is re-checked against
            // it, and SaveData is called at once with the "color" key argument.
            int _gold = Character.GetInstance().addGold(1000);
            this.storeGold.Text = string.Empty;
            this.storeGold.Text = Character.GetInstance().formatGold(_gold); 
            this.updateBuyButton(this.storeCurrentItem);
            SaveGame.GetInstance().SaveData("color", Character.GetInstance().getColor());
            this.showPopup(44, null); 
        } else if(_id_int == BR_3) { //gold2500
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(14);
            int _gold = Character.GetInstance().addGold(2500);
            this.storeGold.Text = string.Empty;
            this.storeGold.Text = Character.GetInstance().formatGold(_gold); 
            this.updateBuyButton(this.storeCurrentItem);
            SaveGame.GetInstance().SaveData("color", Character.GetInstance().getColor());
            this.showPopup(44, null); 
        } else if(_id_int == BR_4) { //gold6000
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(14);
            int _gold = Character.GetInstance().addGold(6000);
            this.storeGold.Text = string.Empty;
            this.storeGold.Text = Character.GetInstance().formatGold(_gold); 
            this.updateBuyButton(this.storeCurrentItem);
            SaveGame.GetInstance().SaveData("color", Character.GetInstance().getColor());
            this.showPopup(44, null); 
        } else if(_id_int == BR_5) { //gold20000
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(14);
            int _gold = Character.GetInstance().addGold(20000);
            this.storeGold.Text = string.Empty;
            this.storeGold.Text = Character.GetInstance().formatGold(_gold); 
            this.updateBuyButton(this.storeCurrentItem);
            SaveGame.GetInstance().SaveData("color", Character.GetInstance().getColor());
            this.showPopup(44, null); 
        } else if(_id_int == BR_6) { //caribe
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(14);
            if (this.playerSettingsOpened && this.currentPlayerTab == 2) {
                this.hideBuyButton(true);
                this.storeUpdateSlotTick(this.getOriginalStorePos(this.storeCurrentItem), true);
            }
            Character.GetInstance().addIna("c1");//caribe!
	        this.showPopup(44, null);
        } else if(_id_int == BR_7) { //health pot x5
            // BR_7 and BR_8 grant a copy of storeItem[storeCurrentItem], so the store selection
            // must still be the bought entry; a new item goes into an empty slot with its
            // catalogue quantity, while an owned one gains exactly 1.
            Item _item = null;
            ItemManager _itm = this.storeItem[storeCurrentItem].getItem();
            _item = new Item((Item)_itm);

            bool checkIfExists = Character.GetInstance().checkIfItemExists(_item);
            if(!checkIfExists) {
                int _ipos = Character.GetInstance().getInventoryEmptySlot();
                bool _addedOnInventoryArray = Character.GetInstance().addItemOnInventoryArray(_item,_ipos);
                if(_addedOnInventoryArray) {
                    Character.GetInstance().inventoryList[_ipos] = _item;
                }
            } else {
                int slotNumberItem = Character.GetInstance().isOnActionBarSlot(_item);
                if(slotNumberItem != -1) {
                    Character.GetInstance().actionBarSlots[slotNumberItem].currentItemSlot.currentItem.quantity++;
                    Character.GetInstance().actionBarSlots[slotNumberItem].currentItemSlot.refreshQuantity();
                } else {
                    int invSlot = Character.GetInstance().getInventorySlotExistingItem(_itm.itemName);
                    if(invSlot != -1) {
                        Character.GetInstance().inventoryList[invSlot].quantity++;
                    }
                }
            }

            if(this.playerSettingsOpened && this.currentPlayerTab == 2) {
                this.updateBuyButton(this.storeCurrentItem);
            }

            GameManager.playerScript.effectManagerScript.playInterfaceSFX(14);
	        this.showPopup(44, null);
        } else if(_id_int == BR_8) { //health poisonpot x5
            Item _item = null;
            ItemManager _itm = this.storeItem[storeCurrentItem].getItem();
            _item = new Item((Item)_itm);

            bool checkIfExists = Character.GetInstance().checkIfItemExists(_item);
            if(!checkIfExists) {
                int _ipos = Character.GetInstance().getInventoryEmptySlot();
                bool _addedOnInventoryArray = Character.GetInstance().addItemOnInventoryArray(_item,_ipos);
                if(_addedOnInventoryArray) {
                    Character.GetInstance().inventoryList[_ipos] = _item;
                }        
            } else {
                int slotNumberItem = Character.GetInstance().isOnActionBarSlot(_item);
                if(slotNumberItem != -1) {
                    Character.GetInstance().actionBarSlots[slotNumberItem].currentItemSlot.currentItem.quantity++;
                    Character.GetInstance().actionBarSlots[slotNumberItem].currentItemSlot.refreshQuantity();
                } else {
                    int invSlot = Character.GetInstance().getInventorySlotExistingItem(_itm.itemName);
                    if(invSlot != -1) {
                        Character.GetInstance().inventoryList[invSlot].quantity++;
                    }
                }
            }

            if(this.playerSettingsOpened && this.currentPlayerTab == 2) {
                this.updateBuyButton(this.storeCurrentItem);
            }

            GameManager.playerScript.effectManagerScript.playInterfaceSFX(14);
	        this.showPopup(44, null);
        } else if(_id_int == BR_9) { //inventory expand
            // BR_9 expands the inventory and re-checks the buy button for the new bag count.
            this.expandMyInventory();
            this.updateBuyButton(this.storeCurrentItem);
        } else {
            // An unlisted success code shows popup 19.
            this.showPopup(19, null);
        }
        this.releaseI();
    }

    /// <summary>
    /// Clears the in-flight flag, disposes the Java class if one is held and unlocks input; both
    /// result paths end here.
    /// </summary>
    public void releaseI() {
        this.iaProce = false;
        if (this.dataClass != null)
        {
            this.dataClass.Dispose();
            this.dataClass = null;
        }
        GameManager.playerScript.uiManager.UnlockInput();
    }

    /// <summary>
    /// Flips the joystick option and its label; the value is only stored when saveGameSettings
    /// runs.
    /// </summary>
    void changeJoystick() {
        this.playClickSFX();
        if (GameManager.optionsJoystick) {
            GameManager.optionsJoystick = false;
            this.panelSettingsButton[1].Text = Translations.GetInstance().getText(9) + ": " + Translations.GetInstance().getText(11); //Joystick: OFF
        } else {
            GameManager.optionsJoystick = true;
            this.panelSettingsButton[1].Text = Translations.GetInstance().getText(9) + ": " + Translations.GetInstance().getText(10); //Joystick: ON
        }
    }

    /// <summary>
    /// Turning bloom on shows warning popup 39 the first time only; the bloom component follows the
    /// option either way.
    /// </summary>
    void changeBloom() {
        this.playClickSFX();
        if (GameManager.optionsBloom) {
            GameManager.optionsBloom = false;
            this.panelSettingsButton[2].Text = Translations.GetInstance().getText(145) + ": " + Translations.GetInstance().getText(11); //Bloom effect: OFF
        } else {
            if(!this.bloomPopup) {
                this.bloomPopup = true;
                this.showPopup(39, null); //AGA-Mobile renders in an alpha channel. If you are getting a black window, this is because your device does not support this Unity Tech Feature. :(. Please turn off the Bloom Effect.
            }
            GameManager.optionsBloom = true;
            this.panelSettingsButton[2].Text = Translations.GetInstance().getText(145) + ": " + Translations.GetInstance().getText(10); //Bloom effect: ON
        }       
        GameManager.playerScript.mobileBloom.enabled = GameManager.optionsBloom;
    }

    /// <summary>
    /// Stores the five options under fixed keys and flushes, then closes settings and unpauses; it
    /// is also the sound panel's confirm target and runs before openHelpPanel shows the help.
    /// </summary>
    void saveGameSettings() {
        PreviewLabs.PlayerPrefs.SetBool("JOYSTICK", GameManager.optionsJoystick);
        PreviewLabs.PlayerPrefs.SetBool("BLOOM", GameManager.optionsBloom);
        PreviewLabs.PlayerPrefs.SetFloat("MUSIC", GameManager.MusicVolume);
        PreviewLabs.PlayerPrefs.SetFloat("EFFECTS", GameManager.SFXVolume);
        PreviewLabs.PlayerPrefs.SetFloat("VOICE", GameManager.VoiceVolume);

        PreviewLabs.PlayerPrefs.Flush();

        this.settingsOpened = false;
        this.playClickSFX();

        this.panelSettings.Dismiss();
        this.unPauseGame();
    }

    /// <summary>
    /// Acts as a toggle; otherwise it closes other panels, shifts an open loot panel to fixed side
    /// positions, sets paging for more than one page, refreshes the slots and gold, then pauses.
    /// </summary>
    public void openInventory() {
        this.closeStorePreview();
        if(this.inventoryOpened) {
            this.closeInventory();
            return;
        }

        if(this.playerSettingsOpened) {
            this.skillManagerScript.dismissPanel();
            this.panelsManager.DismissImmediate();
            this.panelPlayerSettings.DismissImmediate();
            this.playerSettingsOpened = false;
        }

        if(this.settingsOpened) {
            this.panelSettings.DismissImmediate();
            this.settingsOpened = false;
        }

        if (this.mapPanelOpened) {
            this.fullMapCamera.enabled = false;
            this.panelMap.DismissImmediate();
            this.mapPanelOpened = false;
        }

        if(this.lootPanelOpened) {
            // With loot open beside the inventory, the frame, slots, counts, tags and buttons move
            // to fixed x values while keeping y and z; closeInventory restores them from the
            // initial positions.
            this.lootFrameTransform.localPosition = new Vector3(0,
                                                                this.lootFrameIniPos.y,
                                                                this.lootFrameIniPos.z);
            foreach(Transform _itemSlot in this.lootFrameTransform) {
                _itemSlot.localPosition = new Vector3(-0.236f,
                                                      _itemSlot.localPosition.y,
                                                      _itemSlot.localPosition.z);
            }

            foreach(Transform _lit in this.lootItemCount) {
                _lit.localPosition = new Vector3(0.05f,
                                                 _lit.localPosition.y,
                                                 _lit.localPosition.z);
            }

            foreach(Transform _lit in this.lootItemBlackTag) {
                _lit.localPosition = new Vector3(0.002f,
                                                 _lit.localPosition.y,
                                                 _lit.localPosition.z);
            }
            
            this.lootFrameIconTransform.localPosition = new Vector3(-0.28f,
                                                            this.lootFrameIconIniPos.y,
                                                            this.lootFrameIconIniPos.z);
            this.lootAll.localPosition = new Vector3(0.200f,
                                                     this.lootAllIniPos.y,
                                                     this.lootAllIniPos.z);
            this.lootAllTick.localPosition = new Vector3(0.045f,
                                                     this.lootAllTickIniPos.y,
                                                     this.lootAllTickIniPos.z);
            this.lootAllText.localPosition = new Vector3(-0.120f,
                                                     this.lootAllTextIniPos.y,
                                                     this.lootAllTextIniPos.z);
            this.dropAll.localPosition = new Vector3(-0.200f,
                                                     this.dropAllIniPos.y,
                                                     this.dropAllIniPos.z);
            this.dropAllTick.localPosition = new Vector3(0.090f,
                                                     this.dropAllTickIniPos.y,
                                                     this.dropAllTickIniPos.z);
            this.dropAllText.localPosition = new Vector3(-0.085f,
                                                     this.dropAllTextIniPos.y,
                                                     this.dropAllTextIniPos.z);

        }
        
        if(this.questsPanelOpened) {
            this.panelQuests.DismissImmediate();
            this.questsPanelOpened = false;
        }

        // Paging controls show only with more than one inventory page.
        if(Character.GetInstance().getInventoryTotalPages() > 1) {
            this.showInventoryPagination();
        } else {
            this.inventoryCurrentPage.Hide(true);
            this.inventoryArrowLeft.Hide(true);
            this.inventoryArrowRight.Hide(true);
        }
        
        this.refreshInventory();
        Character.GetInstance().updateInventoryGold();
        GameManager.playerScript.effectManagerScript.playInterfaceSFX(3);
        this.inventoryOpened = true;
        this.panelInventory.BringIn("Panel Inventory");
        this.pauseGame();
    }

    /// <summary>
    /// Shows the current page number and both arrows.
    /// </summary>
    public void showInventoryPagination() {
        this.inventoryCurrentPage.Text = string.Empty;
        this.inventoryCurrentPage.Text = Character.GetInstance().getCurrentInventoryPage().ToString();
        this.inventoryCurrentPage.Hide(false);
        this.inventoryArrowLeft.Hide(false);
        this.inventoryArrowRight.Hide(false);
    }

    public bool isInventoryOpen() {
        return this.inventoryOpened;
    }

    /// <summary>
    /// Both arrow handlers let Character change the page, update the page number and redraw the
    /// slots.
    /// </summary>
    public void touchInventoryRight() {
        GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
        Character.GetInstance().setNextInventoryPage();
        this.inventoryCurrentPage.Text = string.Empty;
        this.inventoryCurrentPage.Text = Character.GetInstance().getCurrentInventoryPage().ToString();
        this.refreshInventory();
    }

    public void touchInventoryLeft() {
        GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
        Character.GetInstance().setPreviousInventoryPage();
        this.inventoryCurrentPage.Text = string.Empty;
        this.inventoryCurrentPage.Text = Character.GetInstance().getCurrentInventoryPage().ToString();
        this.refreshInventory();
    }

    /// <summary>
    /// Clears all 16 slots, then fills page p from inventoryList indexes 16p-16 to 16p-1, e.g. page
    /// 3 covers 32 to 47, making filled slots draggable.
    /// </summary>
    public void refreshInventory() {
        int i = 0;
		foreach( BeginDrag slot in this.inventorySlot ) {
            slot.gameObject.layer = 20;
            slot.setItem(null);
		}

        int _currentPage = Character.GetInstance().getCurrentInventoryPage();

        int initPage = _currentPage * 16 - 16;

        for (i = 0; i < 16; i++) {
            int j = initPage + i;
            if(Character.GetInstance().inventoryList[j] != null) {
                this.inventorySlot[i].setItem(Character.GetInstance().inventoryList[j]);                
                inventorySlot[i].setButtonDraggable(true);
            }
        }
    }
    
    /// <summary>
    /// Unpauses after closing, and returns an open loot panel from its side layout to the positions
    /// saved in Start.
    /// </summary>
    void closeInventory() {
        GameManager.playerScript.effectManagerScript.playInterfaceSFX(3);
        this.inventoryOpened = false;
        this.panelInventory.Dismiss();
        this.panelItemInfo.Dismiss();
        this.unPauseGame();         

        if (lootPanelOpened) {
            this.lootFrameTransform.localPosition = this.lootFrameIniPos;
            foreach (Transform _itemSlot in this.lootFrameTransform) {
                _itemSlot.localPosition = new Vector3(this.lootButtonIniPos.x,
                                                      _itemSlot.localPosition.y,
                                                      _itemSlot.localPosition.z);
            }

            foreach (Transform _lit in this.lootItemCount) {
                _lit.localPosition = new Vector3(this.lootItemCountIniPos.x,
                                                 _lit.localPosition.y,
                                                 _lit.localPosition.z);
            }

            foreach (Transform _lit in this.lootItemBlackTag) {
                _lit.localPosition = new Vector3(0.0087f,
                                                 _lit.localPosition.y,
                                                 _lit.localPosition.z);
            }

            this.lootFrameIconTransform.localPosition = this.lootFrameIconIniPos;
            this.lootAll.localPosition = this.lootAllIniPos;
            this.lootAllTick.localPosition = this.lootAllTickIniPos;
            this.lootAllText.localPosition = this.lootAllTextIniPos;
            this.dropAll.localPosition = this.dropAllIniPos;
            this.dropAllTick.localPosition = this.dropAllTickIniPos;
            this.dropAllText.localPosition = this.dropAllTextIniPos;
        }
    }

    //LOOT PANEL CTRLS
    public void LootAll() {
        // Walks the loot list from the end so removing the item at index leaves the lower indexes,
        // and their slots, unchanged; the first item that does not fit shows a message and
        // returns, leaving the rest in the loot.
        this.playClickSFX();
        for(int index = currentLootList.Count - 1; index >= 0; index--)
        {
            bool _added = false;
            // Gold entries add their magicAttributeValue to the character and leave the loot,
            // updating the inventory gold when the inventory is open.
            if(currentLootList[index].itemName == ItemManager.ItemName.Gold) {
                Item magicItem = (Item)currentLootList[index];
                Character.GetInstance().addGold((int)magicItem.magicAttributeValue);
                this.deleteThisItemFromLoot(index);
                if(this.inventoryOpened) {
                    Character.GetInstance().updateInventoryGold();
                }
                continue;
            }
            if(currentLootList[index].itemType == ItemManager.ItemType.Weapon) {
                Weapon tmpWeapon = (Weapon)currentLootList[index];
                if(tmpWeapon.weaponType == Weapon.WeaponType.mainWeapon) {   
                    // A main weapon the player already has is not added; it falls through to the
                    // removal at the end of the loop.
                    if(!Character.GetInstance().checkIfWeaponExists(tmpWeapon)) {
                        _added = Character.GetInstance().addItemOnInventoryArray(currentLootList[index], -1);
                        if(_added) {
                            if(this.inventoryOpened) {
                                this.refreshInventory();
                            }
                        } else {
                            GameManager.playerScript.showPanelTextNoBorder(148, null);
                            GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
                            showExpandInventoryPopup();
                            return;
                        }
                    }
                } else {
                    // Offhand loot matching the equipped weapon merges into it up to
                    // getMaxSingleItemQuantity, e.g. if the cap were 99, holding 90 and looting 9
                    // gives 99, while 10 would be refused.
                    if(tmpWeapon.itemName == Character.GetInstance().offhandWeapon.itemName) {
                        int totalQty = Character.GetInstance().offhandWeapon.quantity + tmpWeapon.quantity;
                        if(totalQty <= Character.GetInstance().getMaxSingleItemQuantity()) {
                            Character.GetInstance().offhandWeapon.quantity = totalQty;
                            Character.GetInstance().updateAmmoTextValue();
                            this.deleteThisItemFromLoot(index);
                            if(this.inventoryOpened) {
                                this.refreshInventory();
                            }
                        } else {
                            GameManager.playerScript.showPanelTextNoBorder(31, null);
                            GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
                            return;
                        }
                        continue;
                    } else {
                        // A carried but unequipped offhand stack gains the quantity in both its
                        // inventory and weapons-list entries, and is equipped when the current
                        // offhand is empty.
                        bool checkIfHasWeapon = Character.GetInstance().checkIfCarryWeapon(tmpWeapon);
                        if(checkIfHasWeapon) {
                            int _invSlot = Character.GetInstance().getInventorySlotExistingWeapon(tmpWeapon.itemName);
                            int _weaponArraySlot = Character.GetInstance().getWeaponArraySlotExistingWeapon(tmpWeapon.itemName);
                            int totalQty = Character.GetInstance().inventoryList[_invSlot].quantity + tmpWeapon.quantity;
                            if(totalQty <= Character.GetInstance().getMaxSingleItemQuantity()) {
                                Character.GetInstance().inventoryList[_invSlot].quantity = totalQty;
                                Character.GetInstance().weaponsList[_weaponArraySlot].quantity = totalQty;
                                this.deleteThisItemFromLoot(index);
                                if(Character.GetInstance().offhandWeapon.quantity == 0) {
                                    GameManager.playerScript.changeToThisOffhandWeapon(tmpWeapon.itemName);
                                }
                                if(this.inventoryOpened) {
                                    this.refreshInventory();
                                }
                            } else {
                                GameManager.playerScript.showPanelTextNoBorder(31, null);
                                GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
                                return;
                            }
                            continue;
                        } else {
                            // A new offhand weapon goes to the inventory and is equipped when the
                            // current offhand is empty.
                            _added = Character.GetInstance().addItemOnInventoryArray(currentLootList[index], -1);
                            if(_added) {
                                if(tmpWeapon.weaponType == Weapon.WeaponType.offhandWeapon 
                                    && tmpWeapon.itemName != Character.GetInstance().offhandWeapon.itemName
                                    && Character.GetInstance().offhandWeapon.quantity == 0) {
                                    GameManager.playerScript.changeToThisOffhandWeapon(tmpWeapon.itemName);
                                }
                                if(this.inventoryOpened) {
                                    this.refreshInventory();
                                }
                            } else {
                                GameManager.playerScript.showPanelTextNoBorder(148, null);
                                GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
                                showExpandInventoryPopup();
                                return;
                            }
                        }
                    }
                }
            } else {
                // Items stack onto an action bar slot first, then onto an inventory stack, and
                // otherwise take an empty inventory slot.
                int slotNumberItem = Character.GetInstance().isOnActionBarSlot(currentLootList[index]);
                //Here we try to add the item on the action bar slot
                if(slotNumberItem == -1) {
                    bool checkIfExists = Character.GetInstance().isItemOnInventory(currentLootList[index].itemName);
                    if(checkIfExists) {
                        int invSlot = Character.GetInstance().getInventorySlotForItem(currentLootList[index]);
                        if(invSlot == -1) {
                            GameManager.playerScript.showPanelTextNoBorder(31, null);
                            GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
                            return;
                        }
                        Character.GetInstance().inventoryList[invSlot].quantity += currentLootList[index].quantity;
                        if(this.inventoryOpened) {
                            this.refreshInventory();
                        }
                    } else {
                        int pos = Character.GetInstance().getInventoryEmptySlot();
                        if(pos == -1) {
                            GameManager.playerScript.showPanelTextNoBorder(148, null);
                            GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
                            GameManager.playerScript.pauseMenuScript.showExpandInventoryPopup();
                            return;
                        }
                        Character.GetInstance().addItem(currentLootList[index]);
                        Character.GetInstance().inventoryList[pos] = currentLootList[index];
                        if(this.inventoryOpened) {
                            this.refreshInventory();
                        }
                    }
                } else {
                    bool itemAdded = Character.GetInstance().canAddOnActionBarSlot(currentLootList[index], slotNumberItem);
			        if(itemAdded) {
                        Character.GetInstance().actionBarSlots[slotNumberItem].currentItemSlot.currentItem.quantity += currentLootList[index].quantity;
                        Character.GetInstance().actionBarSlots[slotNumberItem].currentItemSlot.refreshQuantity();
                    } else {
                        GameManager.playerScript.showPanelTextNoBorder(31, null);
                        GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
                        return;
                    }
                }
            }
            this.deleteThisItemFromLoot(index);
        }        
        // With all loot taken, a pooled loot object is despawned; otherwise the chest the player
        // is using is marked empty and released.
        if(currentLootList.Count == 0) {
            if(PoolManager.Pools["Effects"].IsSpawned(currentLootGameObject.transform)) {
                PoolManager.Pools["Effects"].Despawn(currentLootGameObject.transform);
            } else {
                if(GameManager.playerScript.chestInfoScript != null) {
                    GameManager.playerScript.chestInfoScript.updateChest(true);
                    GameManager.playerScript.chestInfoScript = null;
                }
            }
            this.closeLootPanel();
        }
    }

    /// <summary>
    /// Empties the visual slot and then removes the item through removeFromLoot using the same
    /// index.
    /// </summary>
    private void deleteThisItemFromLoot(int i) {
        GameManager.playerScript.setEmptySlot(this.lootItemButton[i]);
        this.lootItemScript[i].isEmpty = true;
        this.lootItemButton[i].isDraggable = false;
        this.lootItemButton[i].Text = string.Empty;
        this.removeFromLoot(currentLootList[i], i);
    }

    /// <summary>
    /// Clears the shared loot list, despawns the loot object if pooled, marks any chest empty and
    /// closes the panel.
    /// </summary>
    public void DropAll() {
        GameManager.playerScript.effectManagerScript.playInterfaceSFX(5);
        this.currentLootList.Clear();
        if(PoolManager.Pools["Effects"].IsSpawned(this.currentLootGameObject.transform)) {
            PoolManager.Pools["Effects"].Despawn(this.currentLootGameObject.transform);
        }
        if(GameManager.playerScript.chestInfoScript != null) {
            GameManager.playerScript.chestInfoScript.updateChest(true);
            GameManager.playerScript.chestInfoScript = null;
        }
        this.closeLootPanel();
    }
        
    /// <summary>
    /// Keeps references to the caller's list and loot object, and returns without opening when the
    /// list is empty; the list must not hold more items than there are loot slots.
    /// </summary>
    public void openLootPanel(ref List<ItemManager> _items, GameObject _lootGameObject) {
        this.currentLootList = _items;
        this.currentLootGameObject = _lootGameObject;
        if(this.currentLootList.Count == 0) {
            return;
        }

        // When the inventory is closed the layout goes back to its initial positions; when open,
        // the side layout set by openInventory stays.
        if (!this.isInventoryOpen()) {
            this.lootFrameTransform.localPosition = this.lootFrameIniPos;
            foreach (Transform _itemSlot in this.lootFrameTransform) {
                _itemSlot.localPosition = new Vector3( this.lootButtonIniPos.x,
                                                      _itemSlot.localPosition.y,
                                                      _itemSlot.localPosition.z);
            }

            foreach (Transform _lit in this.lootItemCount) {
                _lit.localPosition = new Vector3( this.lootItemCountIniPos.x,
                                                 _lit.localPosition.y,
                                                 _lit.localPosition.z);
            }

            foreach (Transform _lit in this.lootItemBlackTag) {
                _lit.localPosition = new Vector3(0.0087f,
                                                 _lit.localPosition.y,
                                                 _lit.localPosition.z);
            }

            this.lootFrameIconTransform.localPosition = this.lootFrameIconIniPos;
            this.lootAll.localPosition = this.lootAllIniPos;
            this.lootAllTick.localPosition = this.lootAllTickIniPos;
            this.lootAllText.localPosition = this.lootAllTextIniPos;
            this.dropAll.localPosition = this.dropAllIniPos;
            this.dropAllTick.localPosition = this.dropAllTickIniPos;
            this.dropAllText.localPosition = this.dropAllTextIniPos;
        }
        this.lootPanelOpened = true;
        int i = 0;
        int j = 0;
        // Every slot is reset first so slots beyond the list stay empty.
        foreach (UIButton slot in this.lootItemButton) {
            GameManager.playerScript.setEmptySlot(slot);
            slot.isDraggable = false;
            slot.Text = string.Empty;
            this.lootItemScript[j].isEmpty = true;

            this.lootItemTitle[j].Text = string.Empty;
            this.lootItemDesc[j].Text = string.Empty;

            this.lootItemTitle[j].Hide(false);
            this.lootItemDesc[j].Hide(false);
            this.lootItemBlackTag[j].renderer.enabled = false;
            j = j + 1;
        }

        foreach (ItemManager tmpItem in _items) {
            this.lootItemScript[i].setItem(tmpItem);
            //Change draggable!            
            if(tmpItem.itemName == ItemManager.ItemName.Gold) {
                this.lootItemButton[i].isDraggable = false;
                this.lootItemBlackTag[i].renderer.enabled = false;
            } else {
                this.lootItemButton[i].isDraggable = true;
            }

            if(tmpItem.itemType == ItemManager.ItemType.Weapon) {
                this.lootItemTitle[i].Text = Translations.GetInstance().getWeaponTitle(tmpItem.translationNameIdx);                
                Weapon _tmpWeapon = (Weapon)tmpItem;
                this.lootItemDesc[i].Text = Translations.GetInstance().getText(12) + ": " + _tmpWeapon.damage.ToString();
                if(_tmpWeapon.weaponType == Weapon.WeaponType.offhandWeapon && _tmpWeapon.quantity > 1) {
                    this.lootItemBlackTag[i].renderer.enabled = true;
                } else {
                    this.lootItemBlackTag[i].renderer.enabled = false;
                }
            } else if(tmpItem.itemType == ItemManager.ItemType.Item) {
                Item _tmpItem = (Item)tmpItem;
                this.lootItemTitle[i].Text = Translations.GetInstance().getItemTitle(tmpItem.translationNameIdx);
                if(_tmpItem.quantity > 1) {
                    this.lootItemBlackTag[i].renderer.enabled = true;
                } else {
                    this.lootItemBlackTag[i].renderer.enabled = false;
                }

                if(_tmpItem.shapeType == Item.ShapeType.gem) {
                    if(_tmpItem.magicAttributeValue > 0f) {
                        this.lootItemDesc[i].Text = Translations.GetInstance().getItemDesc(tmpItem.translationNameIdx) + " +" + _tmpItem.magicAttributeValue.ToString();
                    } else {
                        this.lootItemDesc[i].Text = Translations.GetInstance().getItemDesc(tmpItem.translationNameIdx);
                    }
                } else if(_tmpItem.shapeType == Item.ShapeType.gold) {
                    // Gold is written with thousands separators, e.g. 1500 becomes "1,500 g" in a
                    // culture using commas.
                    this.lootItemDesc[i].Text = string.Format("{0:n0}", _tmpItem.magicAttributeValue) + " g";
                } else {
                    this.lootItemDesc[i].Text = Translations.GetInstance().getItemDesc(tmpItem.translationNameIdx);
                }
            }            
            this.lootItemTitle[i].SetColor(GameManager.getColorForItemQuality(tmpItem.lootType));
            i = i + 1;
        }
        GameManager.playerScript.effectManagerScript.playInterfaceSFX(3);
        this.panelLoot.BringIn("Panel Loot");        
    }

        //Remove one item from the loot list and remove the image
	public void removeFromLoot( ItemManager _item, int _slotNumber ) {
        // Clears the slot texts and tag and removes the item from the shared list; an emptied list
        // closes the panel and despawns or marks the source, otherwise the chest is updated with
        // what remains.
        this.lootItemTitle[_slotNumber].Text = string.Empty;
	    this.lootItemDesc[_slotNumber].Text = string.Empty;
        this.lootItemBlackTag[_slotNumber].renderer.enabled = false;

	    //Remove the item from the list of loot
	    this.currentLootList.Remove(_item);

	    //If the list is empty close the window, otherwise reload the items
	    if( this.currentLootList.Count == 0 ) {
            this.closeLootPanel();            
            if(PoolManager.Pools["Effects"].IsSpawned(this.currentLootGameObject.transform)) {
                PoolManager.Pools["Effects"].Despawn(this.currentLootGameObject.transform);
            } else {
                if(GameManager.playerScript.chestInfoScript != null) {
                    GameManager.playerScript.chestInfoScript.updateChest(true);
                    GameManager.playerScript.chestInfoScript = null;
                }
            }
	    } else if(GameManager.playerScript.chestInfoScript != null) {
            GameManager.playerScript.chestInfoScript.updateChest();
        }
	}
	
    /// <summary>
    /// Clears the flag, dismisses the panel and puts the loot layout back at the positions recorded
    /// in Start.
    /// </summary>
    public void closeLootPanel() {
	    this.lootPanelOpened = false;
        this.panelLoot.Dismiss();
        this.lootFrameTransform.localPosition = this.lootFrameIniPos;
        //Back everything to it's origin
        foreach (Transform _itemSlot in this.lootFrameTransform) {
            _itemSlot.localPosition = new Vector3(this.lootButtonIniPos.x,
                                                  _itemSlot.localPosition.y,
                                                  _itemSlot.localPosition.z);
        }

        foreach (Transform _lit in this.lootItemBlackTag) {
            _lit.localPosition = new Vector3(0.0020f,
                                             _lit.localPosition.y,
                                             _lit.localPosition.z);
        }

        this.lootFrameIconTransform.localPosition = this.lootFrameIconIniPos;
        this.lootAll.localPosition = this.lootAllIniPos;
        this.lootAllTick.localPosition = this.lootAllTickIniPos;
        this.lootAllText.localPosition = this.lootAllTextIniPos;
        this.dropAll.localPosition = this.dropAllIniPos;
        this.dropAllTick.localPosition = this.dropAllTickIniPos;
        this.dropAllText.localPosition = this.dropAllTextIniPos;
    }

    //QUESTS PANEL CTRLS
    public void openQuests() {
        // Sound 12 is played before the toggle check, so both opening and closing through here
        // play it.
        this.closeStorePreview();
        GameManager.playerScript.effectManagerScript.playInterfaceSFX(12);
        if(this.questsPanelOpened) {
            this.closeQuestsPanel();
            return;
        }

        if (this.mapPanelOpened) {
            this.fullMapCamera.enabled = false;
            this.panelMap.DismissImmediate();
            this.mapPanelOpened = false;
        }

        if(this.playerSettingsOpened) {
            this.skillManagerScript.dismissPanel();
            this.panelsManager.DismissImmediate();
            this.panelPlayerSettings.DismissImmediate();
            this.playerSettingsOpened = false;
        }

        if(this.settingsOpened) {
            this.panelSettings.DismissImmediate();
            this.settingsOpened = false;
        }

        if(this.inventoryOpened) {
            this.panelInventory.DismissImmediate();
            this.panelItemInfo.DismissImmediate();
            this.inventoryOpened = false;
        }

        if(this.lootPanelOpened) {
            this.closeLootPanel();
        }

        // Passing -1 lets prepareQuestsPanel select the active quest.
        this.prepareQuestsPanel(-1);

        this.questsPanelOpened = true;
        this.panelQuests.BringIn("Panel Quests");
        this.pauseGame();
    }

    /// <summary>
    /// Ignores an empty slot; otherwise it deactivates the current quest, makes the selected one
    /// current and active, moves the frame and closes the panel.
    /// </summary>
    void activateQuest() {
        if(Character.GetInstance().currentQuests[this.lastQuestSelected] == null) {
            return;
        }        
        this.playClickSFX();        
        Character.GetInstance().currentQuest.setQuestActive(false);
        Character.GetInstance().currentQuest = Character.GetInstance().currentQuests[this.lastQuestSelected];
        Character.GetInstance().currentQuest.setQuestActive(true);
        this.moveQuestActiveFrameTo(this.lastQuestSelected);
        this.closeQuestsPanel();
    }

    /// <summary>
    /// Only non-main quests can be removed; the linked NPC in this level goes back to its previous
    /// conversation and may talk again, and its state is recorded before the quest is cleared.
    /// </summary>
    void deleteQuest() {
        if(Character.GetInstance().currentQuests[this.lastQuestSelected] != null && Character.GetInstance().currentQuests[this.lastQuestSelected].questGroup != Quest.QuestGroup.MainQuest) {
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(5);            
            if(Character.GetInstance().currentQuests[this.lastQuestSelected].linkedNPC != null && Character.GetInstance().currentQuests[this.lastQuestSelected].questNPCSceneLevel == GameManager.levelToLoad  && Character.GetInstance().currentQuests[this.lastQuestSelected].linkedNPC.getNPCConversation() != null) {
                Character.GetInstance().currentQuests[this.lastQuestSelected].linkedNPC.getNPCConversation().setPreviousConversation();
                Character.GetInstance().currentQuests[this.lastQuestSelected].linkedNPC.canTalk = true;

                if(Character.GetInstance().currentQuests[this.lastQuestSelected].linkedNPC.getTransform() != null) {
                    Character.GetInstance().addOrUpdateNPCInfo(Character.GetInstance().currentQuests[this.lastQuestSelected].linkedNPC.getTransform().name, Character.GetInstance().currentQuests[this.lastQuestSelected].linkedNPC.getNPCConversation().currentConversation, Character.GetInstance().currentQuests[this.lastQuestSelected].linkedNPC.canTalk, Character.GetInstance().currentQuests[this.lastQuestSelected].linkedNPC.getNPCConversation().getNPCPos(), Character.GetInstance().currentQuests[this.lastQuestSelected].linkedNPC.getNPCConversation().getNPCRot());
                }
                
            }

            // Objective progress is reset on the quest and on its target quest so a later pickup
            // starts from 0.
            if(Character.GetInstance().currentQuests[this.lastQuestSelected].targetQuest != null) {
                Character.GetInstance().currentQuests[this.lastQuestSelected].targetQuest.currentQuest.questObjectiveAccomplished = 0;
            }

            Character.GetInstance().currentQuests[this.lastQuestSelected].questObjectiveAccomplished = 0;
            Character.GetInstance().currentQuests[this.lastQuestSelected].objectiveAccomplishedId.Clear();
            Character.GetInstance().currentQuests[this.lastQuestSelected].activateObjects(false);

            bool _changeCurrent = false;
            if(Character.GetInstance().currentQuest == Character.GetInstance().currentQuests[this.lastQuestSelected] && Character.GetInstance().currentQuest.isQuestActive()) {
                _changeCurrent = true;
                Character.GetInstance().currentQuest.setQuestActive(false);
            }

            // The slot is emptied before the fallback, so if the deleted quest was in slot 0 the
            // current quest becomes null.
            Character.GetInstance().currentQuests[this.lastQuestSelected] = null;

            if(_changeCurrent) {
                Character.GetInstance().currentQuest = Character.GetInstance().currentQuests[0];
                if (Character.GetInstance().currentQuest != null)
                    Character.GetInstance().currentQuest.setQuestActive(true);
            } 

            // The player's talk, action, loot and chest references are cleared after a delete.
            GameManager.playerScript.hideTalkButton();
            GameManager.playerScript.autoTalkConversation = null;
            GameManager.playerScript.genericActionScript = null;
            GameManager.playerScript.touchableLoot = null;
            GameManager.playerScript.chestInfoScript = null;

            this.prepareQuestsPanel(-1);
        }
    }

    /// <summary>
    /// Ignores negative indexes; shows "done/total" only for more than one objective in the loaded
    /// level, e.g. "2/5", reading a linked target quest's counters when there is one.
    /// </summary>
    void fillQuestInfo(int _questId) {
        if(_questId < 0) {
            return;
        }
        int _objectives = 0, _level = 0;
        
        if(Character.GetInstance().currentQuests[_questId].targetQuest != null) {
            _objectives = Character.GetInstance().currentQuests[_questId].targetQuest.currentQuest.questObjectives;
            _level = Character.GetInstance().currentQuests[_questId].targetQuest.currentQuest.questSceneLevel;
            if(_objectives > 1 && _level == GameManager.levelToLoad) {
                this.questCounter.Text = Character.GetInstance().currentQuests[_questId].targetQuest.currentQuest.questObjectiveAccomplished + "/" + _objectives;
                this.questCounter.Hide(false);
            } else {
                this.questCounter.Hide(true);
            }            
        } else {
            _objectives = Character.GetInstance().currentQuests[_questId].questObjectives;
            _level = Character.GetInstance().currentQuests[_questId].questSceneLevel;
            if(_objectives > 1 && _level == GameManager.levelToLoad) {
                this.questCounter.Text = Character.GetInstance().currentQuests[_questId].questObjectiveAccomplished + "/" + _objectives;
                this.questCounter.Hide(false);
            } else {
                this.questCounter.Hide(true);
            }            
        }
        // Quest translation indexes are the questName value minus one, e.g. a name with value 3
        // uses index 2.
        int _qNIdx = (int)Character.GetInstance().currentQuests[_questId].questName;
        _qNIdx--;

        this.questTitle.Text = string.Empty;        
        this.questTitle.Text = Translations.GetInstance().getQuestTitle(_qNIdx);
        

        this.questText.Text = string.Empty;
        this.questText.Text = Translations.GetInstance().getQuestDesc(_qNIdx);
        

        this.questDeclineButton.Hide(true);
        this.questDeclineButtonTick.Hide(true);
        this.questSelectButton.Hide(true);
        this.questSelectButtonTick.Hide(true);
        
        // The finished-quests entry shows no reward and no buttons.
        if(Character.GetInstance().currentQuests[_questId].questName == Quest.QuestName.QuestsDone) {
            this.questRewardFrame.Hide(true);
            this.questRewardIcon.Hide(true);
            this.questRewardValue.Text = string.Empty;
            return;
        }

        if(Character.GetInstance().currentQuests[_questId].questSceneLevel == GameManager.levelToLoad) {
            this.questRewardFrame.Hide(false);

            Item _item = Character.GetInstance().getItemInfoByName(Character.GetInstance().currentQuests[_questId].questReward);

            GameManager.playerScript.setSlotTexture(this.questRewardIcon, _item.iconId);

            this.questRewardTitle.Text = string.Empty;
            this.questRewardTitle.Text = Translations.GetInstance().getItemTitle(_item.translationNameIdx);
            this.questRewardValue.Text = string.Empty;
            if(_item.itemName == ItemManager.ItemName.Experience) {
                this.questRewardValue.Text = "+" + Character.GetInstance().currentQuests[_questId].questRewardValue.ToString() + " Exp.";
            } else {
                this.questRewardValue.Text = "+" + Character.GetInstance().currentQuests[_questId].questRewardValue.ToString();
            }
            this.questRewardIcon.Hide(false);

            // Quests in this level show decline only when deletable, non-main and given in this
            // level, and select only when not already current.
            if(Character.GetInstance().currentQuests[_questId].questGroup != Quest.QuestGroup.MainQuest) {
                if(!Character.GetInstance().currentQuests[_questId].cantBeDeleted && Character.GetInstance().currentQuests[_questId].questNPCSceneLevel == GameManager.levelToLoad) {
                    this.questDeclineButton.Hide(false);
                    this.questDeclineButtonTick.Hide(false);
                }
                if(Character.GetInstance().currentQuests[_questId].questName != Character.GetInstance().currentQuest.questName) {
                    this.questSelectButton.Hide(false);
                    this.questSelectButtonTick.Hide(false);
                }
            } else {
                if(Character.GetInstance().currentQuests[_questId].questName != Character.GetInstance().currentQuest.questName) {
                    this.questSelectButton.Hide(false);
                    this.questSelectButtonTick.Hide(false);
                }
            }

            // A level requirement above the player's level replaces the texts with the locked
            // message and hides the reward and counter.
            if(Character.GetInstance().currentQuests[_questId].playerLevelRequired > Character.GetInstance().level) {
                this.questTitle.Text = string.Empty;
                this.questTitle.Text = Translations.GetInstance().getText(146);//"Locked!";
                this.questText.Text = string.Empty;
                this.questText.Text = Translations.GetInstance().getErrorReplaced(32, Character.GetInstance().currentQuests[_questId].playerLevelRequired.ToString());
                this.questRewardTitle.Text = string.Empty;
                this.questRewardValue.Text = string.Empty;
                this.questRewardFrame.Hide(true);
                this.questRewardIcon.Hide(true);
                this.questCounter.Hide(true);
            }
        } else {
            this.questRewardFrame.Hide(true);
            this.questRewardTitle.Text = string.Empty;
            this.questRewardValue.Text = string.Empty;
            this.questRewardIcon.Hide(true);

            // Quests in another level show no reward; with no current quest every button is
            // hidden.
            if(Character.GetInstance().currentQuest == null) { //This is the quest taker
                this.questSelectButton.Hide(true);
                this.questSelectButtonTick.Hide(true);
                this.questDeclineButton.Hide(true);
                this.questDeclineButtonTick.Hide(true);
                return;
            }            
            this.questText.Text = this.questText.Text + "\n\n" + Translations.GetInstance().getError(0);
            if(Character.GetInstance().currentQuests[_questId].questName != Character.GetInstance().currentQuest.questName) {
                this.questSelectButton.Hide(false);
                this.questSelectButtonTick.Hide(false);
            } else {
                this.questSelectButton.Hide(true);
                this.questSelectButtonTick.Hide(true);
            }

            if(!Character.GetInstance().currentQuests[_questId].cantBeDeleted && Character.GetInstance().currentQuests[_questId].questNPCSceneLevel == GameManager.levelToLoad && Character.GetInstance().currentQuests[_questId].linkedNPC != null) {
                this.questDeclineButton.Hide(false);
                this.questDeclineButtonTick.Hide(false);
            } else {
                this.questDeclineButton.Hide(true);
                this.questDeclineButtonTick.Hide(true);
            }
        }        
    }

    /// <summary>
    /// Reorders the quests, labels slot 0 with text 17 and the others with their titles, then
    /// selects the first active slot matching the current quest, falling back to slot 0.
    /// </summary>
    void prepareQuestsPanel(int questSelected) {
        Character.GetInstance().reOrderCurrentQuests();
        int i = 0;
        foreach(SpriteText quest in this.questList) {
            quest.Text = string.Empty;
            if(Character.GetInstance().currentQuests[i] != null) {
                if(i == 0) {
                    quest.Text = Translations.GetInstance().getText(17);//"General";
                } else {
                    quest.Text = Translations.GetInstance().getQuestTitle(((int)Character.GetInstance().currentQuests[i].questName) - 1);
                }
                 if (questSelected == -1 && Character.GetInstance().currentQuests[i].isQuestActive() && Character.GetInstance().currentQuests[i].questName == Character.GetInstance().currentQuest.questName) {
                     this.lastQuestSelected = i;
                    questSelected = i;
                }
            }
            i++;            
        }

        if(questSelected == -1) { //Not a single quest is available
            this.lastQuestSelected = 0;
            questSelected = 0;
        }

        this.fillQuestInfo(questSelected);
        this.moveQuestActiveFrameTo(questSelected);
    }

    /// <summary>
    /// Moves the selection frame to one of five fixed heights for rows 0 to 4 and keeps its x and
    /// z; any other index uses the row 0 height.
    /// </summary>
    public void moveQuestActiveFrameTo(int _questListId) {
        float _yPos = 0.188f;
        
        switch(_questListId) {
            case 0: _yPos = 0.188f;
                break;
            case 1: _yPos = 0.090f;
                break;
            case 2: _yPos = -0.005f;
                break;
            case 3: _yPos = -0.105f;
                break;
            case 4: _yPos = -0.2f;
                break;
        }

        this.selectedQuestFrame.gameObject.layer = 11;
        Vector2 framePos = new Vector2(this.selectedQuestFrame.transform.localPosition.x, this.selectedQuestFrame.transform.localPosition.z);
        this.selectedQuestFrame.transform.localPosition = new Vector3(framePos.x, _yPos, framePos.y);
    }

    /// <summary>
    /// Plays sound 12 before the ordinary close.
    /// </summary>
    public void closeQuestsPanelSFX() {
        GameManager.playerScript.effectManagerScript.playInterfaceSFX(12);
        closeQuestsPanel();
    }

    /// <summary>
    /// Unpauses without checking other panel flags.
    /// </summary>
    public void closeQuestsPanel() {
        this.questsPanelOpened = false;
        this.panelQuests.Dismiss();
        this.unPauseGame();
    }

    //FULL MAP PANEL CTRLS
    public void openMap() {
        // Cancels a pending trap deactivation, then toggles; otherwise it closes other panels,
        // shows the map with its camera on and unpauses, since the map runs with the game live.
        this.closeStorePreview();
        if (GameManager.playerScript.touchedTrap) {
            GameManager.playerScript.cancelDeactivateTrap();
        }
        if (this.mapPanelOpened) {
            this.closeMapPanel();
            return;
        }

        if(this.questsPanelOpened) {
            this.closeQuestsPanel();
        }

        if(this.playerSettingsOpened) {
            this.skillManagerScript.dismissPanel();
            this.panelsManager.DismissImmediate();
            this.panelPlayerSettings.DismissImmediate();
            this.playerSettingsOpened = false;
        }

        if(this.settingsOpened) {
            this.panelSettings.DismissImmediate();
            this.settingsOpened = false;
        }

        if(this.inventoryOpened) {
            this.panelInventory.DismissImmediate();
            this.panelItemInfo.DismissImmediate();
            this.inventoryOpened = false;
        }

        if(this.lootPanelOpened) {
            this.closeLootPanel();
        }

        this.playClickSFX();
        
        // mapPanelOpened is set before unPauseGame, so the minimap camera is not switched back on
        // while the full map is shown.
        this.mapPanelOpened = true;
        this.panelMap.BringIn("Panel Map");

        this.fullMapCamera.enabled = true;
        this.unPauseGame();
    }

    /// <summary>
    /// The flag is cleared before unPauseGame so the minimap camera comes back on.
    /// </summary>
    public void closeMapPanel() {
        this.playClickSFX();
        this.mapPanelOpened = false;
        this.fullMapCamera.enabled = false;
        this.panelMap.Dismiss();
        this.unPauseGame();
    }

    //Item Info Panel
    public void openItemInfoPanel(ItemManager _item) {
        // Ignores null; stores the item for parseUseItem, resets every field, then fills item or
        // weapon details and the quality line before bringing in the panel.
        if(_item == null) {
            return;
        }
        this.lastItem = _item;

        GameManager.playerScript.setSlotTexture(this.itemInfoIcon, _item.iconId);

        this.itemInfoTitle.Text = string.Empty;
        this.itemInfoDesc.Text = string.Empty;
        this.itemInfoSubTitle.Text = string.Empty;
        this.useOrEquipInfoButton.Text = string.Empty;
        this.itemInfoQuality.Text = string.Empty;
        this.itemInfoError.Text = string.Empty;
        this.itemInfoQuantity.Text = string.Empty;
        this.useOrEquipInfoButton.Hide(false);
        this.useOrEquiInfoButtonTick.Hide(false);

        this.itemInfoDesc.Hide(true);
        this.itemInfoQuality.Hide(true);
        this.itemInfoExtra.Hide(true);
        // The quantity and black tag show only for stacks above 1.
        if(_item.quantity > 1) {
            this.itemInfoQuantity.Text = _item.quantity.ToString();
            this.itemInfoBlackTag.Hide(false);
        } else {
            this.itemInfoBlackTag.Hide(true);
        }
        if(_item.itemType == ItemManager.ItemType.Item) {
            Item _tmpItem = (Item)_item;
            this.itemInfoTitle.Text = Translations.GetInstance().getItemTitle(_tmpItem.translationNameIdx);
            if(_tmpItem.magicAttributeValue > 0f) {
                this.itemInfoDesc.Text = Translations.GetInstance().getItemDesc(_tmpItem.translationNameIdx) + " +" + _tmpItem.magicAttributeValue;
            } else {
                this.itemInfoDesc.Text = Translations.GetInstance().getItemDesc(_tmpItem.translationNameIdx);
            }
            if(_tmpItem.magicAttribute == Item.MagicAttribute.notUsable) {
                this.itemInfoSubTitle.Text = string.Empty;
            } else if(_tmpItem.magicAttribute == Item.MagicAttribute.essencePower
                    || _tmpItem.magicAttribute == Item.MagicAttribute.essenceDext
                    || _tmpItem.magicAttribute == Item.MagicAttribute.essenceDefense
                    || _tmpItem.magicAttribute == Item.MagicAttribute.leatherDefense) {
                this.itemInfoSubTitle.Text = Translations.GetInstance().getItemDesc(_tmpItem.translationNameIdx);
            } else {
                this.itemInfoSubTitle.Text = Translations.GetInstance().getText(27); //Used
            }

            this.useOrEquipInfoButton.Text = Translations.GetInstance().getText(23); //Use

            // The golden key shows no use button.
            if(_tmpItem.itemName == ItemManager.ItemName.GoldenKey) {
                //Item not useable
                this.useOrEquipInfoButton.Hide(true);
                this.useOrEquiInfoButtonTick.Hide(true);
            }
            // Heal items hide the use button when health is full; food also needs no combat and a
            // finished food cooldown, with the remaining time shown from getFoodCDFormatted.
            if(_tmpItem.magicAttribute == Item.MagicAttribute.heal) {
                if(Character.GetInstance().health >= Character.GetInstance().maxHealth) {
                    this.useOrEquipInfoButton.Hide(true);
                    this.useOrEquiInfoButtonTick.Hide(true);
                    this.itemInfoError.Text = Translations.GetInstance().getText(34); //Health full
                }
            } else if(_tmpItem.magicAttribute == Item.MagicAttribute.cureFood) {
                if(Character.GetInstance().health >= Character.GetInstance().maxHealth) {
                    this.useOrEquipInfoButton.Hide(true);
                    this.useOrEquiInfoButtonTick.Hide(true);
                    this.itemInfoError.Text = Translations.GetInstance().getText(34); //Health full
                } else if(GameManager.playerScript.combatMode) {
                    this.useOrEquipInfoButton.Hide(true);
                    this.useOrEquiInfoButtonTick.Hide(true);
                    this.itemInfoError.Text = Translations.GetInstance().getText(173); //Can't eat in a combat situation!
                } else if (!Character.GetInstance().canEatThis(_tmpItem.itemName, _tmpItem.coolDown)) {
                    this.useOrEquipInfoButton.Hide(true);
                    this.useOrEquiInfoButtonTick.Hide(true);
                    this.itemInfoError.Text = Translations.GetInstance().getTextReplaced(172, Character.GetInstance().getFoodCDFormatted(_tmpItem.itemName)); //A similar item has been eaten recently. Please wait %STRING% secs.
                }
            } else if(_tmpItem.magicAttribute == Item.MagicAttribute.addStrengthToWeapon) {
                // A strength gem is blocked only when the weapon already has a bonus at least as
                // high, e.g. bonus 3 blocks a +2 or +3 gem, allows +4, and bonus 0 allows any.
                if(Character.GetInstance().mainWeapon.damageBonif > 0f && _tmpItem.magicAttributeValue <= Character.GetInstance().mainWeapon.damageBonif) {
                    this.useOrEquipInfoButton.Hide(true);
                    this.useOrEquiInfoButtonTick.Hide(true);
                    this.itemInfoError.Text = Translations.GetInstance().getText(33); //Highter bonif
                }
            } else if(_tmpItem.magicAttribute == Item.MagicAttribute.curePoison) {
                if(!Character.GetInstance().poisoned) {
                    this.useOrEquipInfoButton.Hide(true);
                    this.useOrEquiInfoButtonTick.Hide(true);
                    this.itemInfoError.Text = Translations.GetInstance().getText(87); //You are not poisoned!
                }                
            } else if(_tmpItem.magicAttribute == Item.MagicAttribute.cureCurse) {
                if(!Character.GetInstance().cursed) {
                    this.useOrEquipInfoButton.Hide(true);
                    this.useOrEquiInfoButtonTick.Hide(true);
                    this.itemInfoError.Text = Translations.GetInstance().getText(88); //You are not cursed!
                }
            } else if(_tmpItem.magicAttribute == Item.MagicAttribute.curePoisonAndCurse) {
                if(!Character.GetInstance().cursed && !Character.GetInstance().poisoned) {
                    this.useOrEquipInfoButton.Hide(true);
                    this.useOrEquiInfoButtonTick.Hide(true);
                    this.itemInfoError.Text = Translations.GetInstance().getText(170); //You are not cursed nor poisoned!
                }
            } else if(_tmpItem.magicAttribute == Item.MagicAttribute.iceBreaking) {
                if(!Character.GetInstance().ice) {
                    this.useOrEquipInfoButton.Hide(true);
                    this.useOrEquiInfoButtonTick.Hide(true);
                    this.itemInfoError.Text = Translations.GetInstance().getText(132); //You are not under any ice spell!
                }
            } else if(_tmpItem.magicAttribute == Item.MagicAttribute.essencePower) {
                this.itemInfoDesc.Text = string.Empty;
                this.itemInfoDesc.Text = Translations.GetInstance().getTextReplaced(105, Character.COLLECTORS.ToString()); //Combines " + Character.COLLECTORS + " Essence of Power to get an extra .5 STR Perma Bonif.
                // Essences need Character.COLLECTORS items and leather needs
                // Character.COLLECTORS_LEATHER before the use button shows.
                if(_tmpItem.quantity < Character.COLLECTORS) {
                    this.useOrEquipInfoButton.Hide(true);
                    this.useOrEquiInfoButtonTick.Hide(true);
                } else {
                    this.useOrEquipInfoButton.Hide(false);
                    this.useOrEquiInfoButtonTick.Hide(false);
                }
            } else if(_tmpItem.magicAttribute == Item.MagicAttribute.essenceDext) {
                this.itemInfoDesc.Text = string.Empty;
                this.itemInfoDesc.Text = Translations.GetInstance().getTextReplaced(106, Character.COLLECTORS.ToString()); //Combines " + Character.COLLECTORS + " Essence of Dexterity to get an extra .5 DEX Perma Bonif.
                if(_tmpItem.quantity < Character.COLLECTORS) {
                    this.useOrEquipInfoButton.Hide(true);
                    this.useOrEquiInfoButtonTick.Hide(true);
                } else {
                    this.useOrEquipInfoButton.Hide(false);
                    this.useOrEquiInfoButtonTick.Hide(false);
                }
            } else if(_tmpItem.magicAttribute == Item.MagicAttribute.essenceDefense) {
                this.itemInfoDesc.Text = string.Empty;
                this.itemInfoDesc.Text = Translations.GetInstance().getTextReplaced(107, Character.COLLECTORS.ToString()); //Combines " + Character.COLLECTORS + " Essence of Guard to get an extra .5 RES Perma Bonif.
                if(_tmpItem.quantity < Character.COLLECTORS) {
                    this.useOrEquipInfoButton.Hide(true);
                    this.useOrEquiInfoButtonTick.Hide(true);
                } else {
                    this.useOrEquipInfoButton.Hide(false);
                    this.useOrEquiInfoButtonTick.Hide(false);
                }
            } else if(_tmpItem.magicAttribute == Item.MagicAttribute.leatherDefense) {
                this.itemInfoDesc.Text = string.Empty;
                this.itemInfoDesc.Text = Translations.GetInstance().getTextReplaced(167, Character.COLLECTORS_LEATHER.ToString());
                if(_tmpItem.quantity < Character.COLLECTORS_LEATHER) {
                    this.useOrEquipInfoButton.Hide(true);
                    this.useOrEquiInfoButtonTick.Hide(true);
                } else {
                    this.useOrEquipInfoButton.Hide(false);
                    this.useOrEquiInfoButtonTick.Hide(false);
                }
            } else if(_tmpItem.magicAttribute == Item.MagicAttribute.notUsable) {
                this.useOrEquipInfoButton.Hide(true);
                this.useOrEquiInfoButtonTick.Hide(true);
            }

            // The ice check runs after the attribute checks so it blocks every item except
            // IceBreaking.
            if(Character.GetInstance().ice && _tmpItem.itemName != ItemManager.ItemName.IceBreaking) {
                this.itemInfoError.Text = Translations.GetInstance().getText(142); //When you are under the effect of ice you cant use items!
                this.useOrEquipInfoButton.Hide(true);
                this.useOrEquiInfoButtonTick.Hide(true);
            }
            
            // For gems the description moves to the extra line and the description slot shows text
            // 174.
            if(_tmpItem.shapeType == Item.ShapeType.gem) {
                this.itemInfoExtra.Text = string.Empty;
                this.itemInfoExtra.Text = this.itemInfoDesc.Text;
                this.itemInfoDesc.Text = Translations.GetInstance().getText(174);
                this.itemInfoDesc.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                this.itemInfoDesc.Hide(false);
                this.itemInfoExtra.Hide(false);
            } else {
                this.itemInfoDesc.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                this.itemInfoDesc.Hide(false);
                this.itemInfoExtra.Text = string.Empty;
                this.itemInfoExtra.Hide(true);
            }
        } else if(_item.itemType == ItemManager.ItemType.Weapon) {
            Weapon _tmpItem = (Weapon)_item;
            this.itemInfoTitle.Text = Translations.GetInstance().getWeaponTitle(_tmpItem.translationNameIdx);
            if(_tmpItem.damageBonif > 0f) {
                this.itemInfoDesc.Text = Translations.GetInstance().getText(12) + ": " + _tmpItem.damage + " (+" + _tmpItem.damageBonif.ToString() + ")";
            } else {
                this.itemInfoDesc.Text = Translations.GetInstance().getText(12) + ": " + _tmpItem.damage;
            }
            this.itemInfoDesc.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            this.itemInfoDesc.Hide(false);

            if(_tmpItem.weaponType == Weapon.WeaponType.mainWeapon) {
                this.itemInfoSubTitle.Text = Translations.GetInstance().getText(25);
            } else {
                this.itemInfoSubTitle.Text = Translations.GetInstance().getText(26);
            }

            // A weapon debuff fills the extra line with its text and chance.
            if(_tmpItem.weaponDebuff != EnemyAI.DeBuff.none) {
                this.itemInfoExtra.Text = string.Empty;
                if(_tmpItem.weaponDebuff == EnemyAI.DeBuff.poison) {
                    this.itemInfoExtra.Text = Translations.GetInstance().getTextReplaced(101, _tmpItem.debuffProbability.ToString()); //%STRING% chance to poison the target
                } else if(_tmpItem.weaponDebuff == EnemyAI.DeBuff.fire) {
                    this.itemInfoExtra.Text = Translations.GetInstance().getTextReplaced(102, _tmpItem.debuffProbability.ToString()); //%STRING% chance to set the target on fire
                } else if(_tmpItem.weaponDebuff == EnemyAI.DeBuff.ice) {
                    this.itemInfoExtra.Text = Translations.GetInstance().getTextReplaced(103, _tmpItem.debuffProbability.ToString()); //%STRING% chance to freeze the target
                } else if(_tmpItem.weaponDebuff == EnemyAI.DeBuff.protect) {
                    this.itemInfoExtra.Text = Translations.GetInstance().getTextReplaced(104, _tmpItem.debuffProbability.ToString()); //%STRING% chance to protect against magic
                } else if(_tmpItem.weaponDebuff == EnemyAI.DeBuff.vampiric) {
                    this.itemInfoExtra.Text = Translations.GetInstance().getTextReplaced(168, _tmpItem.debuffProbability.ToString());
                } else if (_tmpItem.weaponDebuff == EnemyAI.DeBuff.undead) {
                    this.itemInfoExtra.Text = Translations.GetInstance().getTextReplaced(169, _tmpItem.debuffProbability.ToString());
                } else if (_tmpItem.weaponDebuff == EnemyAI.DeBuff.heavyweapon) {
                    this.itemInfoExtra.Text = Translations.GetInstance().getText(177);//This is a heavy weapon.
                }
                this.itemInfoExtra.Hide(false);
            }
            // The offhand note is written after the debuff text, so it replaces any debuff line
            // for offhand weapons.
            if(_tmpItem.weaponType == Weapon.WeaponType.offhandWeapon) {
                this.itemInfoExtra.Text = Translations.GetInstance().getText(165);//Can be used for Projectiles.";
                this.itemInfoExtra.Hide(false);
            }
            this.useOrEquipInfoButton.Text = Translations.GetInstance().getText(24); //Equip
        }

        //Show the Quality of the Item
        if(_item.lootType == ItemManager.LootType.Poor) {
            this.itemInfoQuality.Text = Translations.GetInstance().getText(28) + ": " + Translations.GetInstance().getText(29);
            this.itemInfoQuality.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        } else if(_item.lootType == ItemManager.LootType.Common) {
            this.itemInfoQuality.Text = Translations.GetInstance().getText(28) + ": " + Translations.GetInstance().getText(30);
            this.itemInfoQuality.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        } else if(_item.lootType == ItemManager.LootType.Epic) {
            this.itemInfoQuality.Text = Translations.GetInstance().getText(28) + ": " + Translations.GetInstance().getText(31);
            this.itemInfoQuality.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        } else if(_item.lootType == ItemManager.LootType.Legendary) {
            this.itemInfoQuality.Text = Translations.GetInstance().getText(28) + ": " + Translations.GetInstance().getText(32);
            this.itemInfoQuality.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        } else {
            this.itemInfoQuality.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }

        // Quality is hidden for leather and the three essences.
        if(_item.itemName == ItemManager.ItemName.Leather 
            || _item.itemName == ItemManager.ItemName.EssencePower
            || _item.itemName == ItemManager.ItemName.EssenceDext
            || _item.itemName == ItemManager.ItemName.EssenceGuard) {
            this.itemInfoQuality.Text = string.Empty;
            this.itemInfoQuality.Hide(true);
        } else {
            this.itemInfoQuality.Hide(false);
        }
        
        this.panelItemInfo.BringIn("Panel Item Info");
    }

    /// <summary>
    /// Dismisses the info panel with a click, while closeItemInfoPanelNow dismisses it at once
    /// without a sound.
    /// </summary>
    public void closeItemInfoPanel() {
        this.playClickSFX();
        this.panelItemInfo.Dismiss();
    }

    public void closeItemInfoPanelNow() {
        this.panelItemInfo.DismissImmediate();
    }

    /// <summary>
    /// Closes both panels at once and unpauses; used after an item runs out or a weapon is
    /// equipped.
    /// </summary>
    public void closeInventoryAndInfo() {
        this.panelInventory.DismissImmediate();
        this.panelItemInfo.DismissImmediate();
        this.inventoryOpened = false;
        this.unPauseGame();
    }

    /// <summary>
    /// On press, uses or equips lastItem: consuming an item returns the quantity left, and when
    /// none is left both panels close; otherwise the use button is re-checked for the new state and
    /// the inventory redrawn.
    /// </summary>
    public void parseUseItem(ref POINTER_INFO ptr) {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
            if(this.lastItem == null) {
                this.panelItemInfo.Dismiss();
                return;
            }
            Character.GetInstance().playItemSound(this.lastItem);
            if(this.lastItem.itemType == ItemManager.ItemType.Item) {                                
                Item _item = (Item)this.lastItem;
                int _consumedItem = Character.GetInstance().consumeItem(ref _item);
                if(_consumedItem < 1) {
                    this.closeInventoryAndInfo();
                } else {
                    if(_item.magicAttribute == Item.MagicAttribute.heal) {
                        if(Character.GetInstance().health >= Character.GetInstance().maxHealth) {
                            this.useOrEquipInfoButton.Hide(true);
                            this.useOrEquiInfoButtonTick.Hide(true);
                            this.itemInfoError.Text = Translations.GetInstance().getText(34); //Health full
                        }
                    } else if(_item.magicAttribute == Item.MagicAttribute.cureFood) {
                        // Eating starts the item's cooldown and records the food so canEatThis
                        // blocks similar food until it ends.
                        _item.currentCooldown = _item.coolDown;
                        _item.lastTimeCoolDown = Time.time;
                        Character.GetInstance().addFood(_item.itemName, _item.coolDown);
                        this.useOrEquipInfoButton.Hide(true);
                        this.useOrEquiInfoButtonTick.Hide(true);
                    } else if (_item.magicAttribute == Item.MagicAttribute.addStrengthToWeapon) {
                        if (Character.GetInstance().mainWeapon.damageBonif > 0f && _item.magicAttributeValue <= Character.GetInstance().mainWeapon.damageBonif)
                        {
                            this.useOrEquipInfoButton.Hide(true);
                            this.useOrEquiInfoButtonTick.Hide(true);
                        }                    
                    } else if(_item.magicAttribute == Item.MagicAttribute.cureCurse
                                     || _item.magicAttribute == Item.MagicAttribute.curePoison
                                     || _item.magicAttribute == Item.MagicAttribute.curePoisonAndCurse
                                     || _item.magicAttribute == Item.MagicAttribute.iceBreaking) {
                        this.useOrEquipInfoButton.Hide(true);
                        this.useOrEquiInfoButtonTick.Hide(true);
                    } else if(_item.magicAttribute == Item.MagicAttribute.essencePower
                                     || _item.magicAttribute == Item.MagicAttribute.essenceDext
                                     || _item.magicAttribute == Item.MagicAttribute.essenceDefense) {
                        if(_item.quantity < Character.COLLECTORS) {
                            this.useOrEquipInfoButton.Hide(true);
                            this.useOrEquiInfoButtonTick.Hide(true);
                        } else {
                            this.useOrEquipInfoButton.Hide(false);
                            this.useOrEquiInfoButtonTick.Hide(false);
                        }
                    } else if(_item.magicAttribute == Item.MagicAttribute.leatherDefense) {
                        if(_item.quantity < Character.COLLECTORS_LEATHER) {
                            this.useOrEquipInfoButton.Hide(true);
                            this.useOrEquiInfoButtonTick.Hide(true);
                        } else {
                            this.useOrEquipInfoButton.Hide(false);
                            this.useOrEquiInfoButtonTick.Hide(false);
                        }
                    }
                    // The quantity field shows the remaining count only when more than 1 is left.
                    if(_consumedItem > 1) {
                        this.itemInfoQuantity.Text = _consumedItem.ToString();
                    } else {
                        this.itemInfoQuantity.Text = string.Empty;
                    }
                    
                    this.refreshInventory();
                }
            } else if(this.lastItem.itemType == ItemManager.ItemType.Weapon) {
                // Equipping swaps the clicked weapon into the equipped slot, and the previous
                // weapon takes the clicked one's inventory and weapons-list slots.
                ItemManager _tmpItem = this.lastItem;
                Weapon _tmpWeapon = (Weapon)this.lastItem;
                int _inventoryPos = Character.GetInstance().getInventorySlotForItem(_tmpItem);
                int _weaponArrayPos = Character.GetInstance().getWeaponArraySlot(_tmpWeapon);
                if(_tmpWeapon.weaponType == Weapon.WeaponType.mainWeapon) {
                    ItemManager _weapOld = Character.GetInstance().mainWeapon;
                    Character.GetInstance().setMainWeapon(_tmpWeapon);
                    Character.GetInstance().inventoryList[_inventoryPos] = _weapOld;
                    Character.GetInstance().weaponsList[_weaponArrayPos] = _weapOld;
                } else {
                    ItemManager _weapOld = Character.GetInstance().offhandWeapon;
                    // Equipping an offhand weapon of the same kind clears its slots; an empty
                    // previous offhand is deleted and its slots cleared instead of swapped in.
                    if(_weapOld.itemName == _tmpItem.itemName) {
                        Character.GetInstance().inventoryList[_inventoryPos] = null;
                        Character.GetInstance().weaponsList[_weaponArrayPos] = null;
                    } else if(_weapOld.quantity > 0) {
                        Character.GetInstance().inventoryList[_inventoryPos] = _weapOld;
                        Character.GetInstance().weaponsList[_weaponArrayPos] = _weapOld;
                    } else {
                        Character.GetInstance().deleteItem(_weapOld);
                        Character.GetInstance().inventoryList[_inventoryPos] = null;
                        Character.GetInstance().weaponsList[_weaponArrayPos] = null;
                    }
                    Character.GetInstance().setOffhandWeapon(_tmpWeapon);
                }
                this.closeInventoryAndInfo();
            } else {
                this.panelItemInfo.Dismiss();
            }
        }
    }
}
