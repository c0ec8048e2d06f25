/*
 * Player-side HUD and scene-setup logic for the player object. A semicolon-separated text asset is
 * parsed into an icon atlas table, which inventory slot buttons use to map item icons onto a
 * shared atlas material. Short-lived popups (double-kill banner, borderless message, quest item
 * counter) use timed coroutines, and restarting a popup restarts its timer. OnLevelWasLoaded runs
 * the per-scene setup. For scene 2 it only locks UI input and enters the loading state. Other
 * scenes place the player, restore saved scene data and quests, and finally go idle and unlock
 * input. The enemy focus HUD shares lastTarget and the target circle between show, update and hide
 * calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using protosave;

public partial class PlayerMain : MonoBehaviour {

	public Texture2D[] lootTexture;
	public TextAsset atlasIconsInfo;
	public Material atlasIconsMat;
	private Rigidbody myRigidBody;
	//---
	ItemManager.ItemName defaultWeapon = ItemManager.ItemName.Sword;
	ItemManager.ItemName defaultOffhand = ItemManager.ItemName.ThrowKnife;
	
	public Texture2D[] actionIcon;
	public Transform mainCamera;

	[HideInInspector]
	public AttachCamera attachCameraScript;
	public Material emptySlotMat;

	[HideInInspector]
	[SerializeField]
	private Transform thisTransform;
	[HideInInspector]
	public CharacterController character;
	[SerializeField]
	public float speed = 6.0f;
	[SerializeField]
	public float vanishSpeed = 3.0f;
	public float gravity = 1000.0f;
	private Vector3 moveDirection;
	public float canReceiveDamageAfter = 0.5f;
	
	public UIButton[] hideWhenTalkingButton;
	public SpriteText[] hideWhenTalkingSpriteText;
	public UIProgressBar[] hideWhenTalkingProgressBar;
	public UIButton[] talkingRestoreStateButton;
	private bool[] talkingPreviousStateButton;
		
	//Combat
	public Material weaponTrailMaterial;
	public AnimationClip[] righthandWeaponAnim;
	public AnimationClip[] lefthandWeaponAnim;
	public AnimationClip[] offhandWeaponAnim;
	public AnimationClip[] castingAnim;
	public AnimationClip[] runattackAnim;
	private int lastAttackRight = -1;
	private int lastAttackLeft = -1;
	private int lastOffhandWeaponAnim = -1;

	//GUI Joystick
	private Joystick moveJoystick;
	private GUITexture joystickTexture;
	private UIButton joystickBackground;
	private EZScreenPlacement joystickBackgroundScreen;
	
	//GUI
	
	//Fullscreen Bar
	private Transform actionBarSprite;
	private bool actionBarHidden = false;
	private float toggleActionBarY ;
	private UIButton attackButton;
	
	private UIButton targetButton;
	private UIButton knifeButton;
	private UIButton blockButton;
	private UIButton[] slotButton;
	private UIProgressBar experienceBar;
	private UIProgressBar deactivateTrapProgressBar;
	private EZScreenPlacement deactivateTrapScreenPlacement;
	private UIProgressBar prayProgressBar;
	private UIProgressBar eatProgressBar;
	private UIProgressBar lookProgressBar;
	private UIPanelManager panelGameOverManager;
	private UIPanelManager panelBlackScreenManager;
	[HideInInspector]
	public UIPanelManager panelErrorTextNoBorder;
	[HideInInspector]
	public SpriteText spriteErrorTextNoBorder;
	private UIPanelManager panelDoubleKillManager;
	private SpriteText doubleKillSpriteText;
	private UIPanelManager panelTalkButtonManager;
	private UIButton talkButton;
	private UIButton talkIconButton;
	private UIPanelManager panelTalkManager;
	private UIPanelManager panelTalkManagerFrame;
	private SpriteText talkingName;
	private SpriteText talkingContent;
	private UIButton talkingAvatar;
	private UIButton acceptNewQuestTalkingButton;
	private UIButton declineNewQuestTalkingButton;
	private UIButton nextTalkingButton;
	private UIButton tickTalkingAcceptQuest;
	private UIButton tickTalkingDeclineQuest;
	private UIPanelManager panelDangerPlace;
	private UIPanelManager panelAssassinate;
	private UIButton poisonedIcon;
	private Transform poisonedIconTransform;
	private UIButton cursedIcon;
	private Transform cursedIconTransform;
	private UIButton iceIcon;
	private Transform iceIconTransform;
	public Texture2D playerFace;
	public Texture2D questFace;
	
	//-----
	
	public UIButton recycleBin;
	public EZScreenPlacement recycleBinPlacement;
	
	[HideInInspector]
	public Camera cameraUI;
	public GameObject playerHead;
	public Material playerMaterial;
	[HideInInspector]
	public Shader mobileBumpedDiffuse;
	private Shader transparentBumpedDiffuse;
	private UIProgressBar healthBar;
	public FS_ShadowSimple blobShadowProjector;
	
	/// <summary>
	/// Each mask is a single bit shift that selects one physics layer index. groundMask and
	/// wallMask are OR'd together in OnLevelWasLoaded for the floor-check raycasts.
	/// </summary>
	private LayerMask UIMask = 1 << 9;
	private LayerMask enemyMask = 1 << 12;
	private LayerMask wallMask = 1 << 10;
	private LayerMask groundMask = 1 << 23;
	private LayerMask trapMask = 1 << 27;
	
	/// <summary>
	/// These are read once, when the component instance is created; nothing in this class refreshes
	/// them after a resolution change.
	/// </summary>
	private int screenWidth = Screen.width;
	private int screenHeight = Screen.height;
	
	private List<QuestManager> allQuests = new List<QuestManager>();
	
	[HideInInspector]
	public PauseMenu pauseMenuScript;
	[HideInInspector]
	public UIButton ammoIcon ;
	[HideInInspector]
	public UIButton playerLevelUpIcon;
	public EffectsManager effectManagerScript;
	
	[HideInInspector]
	public bool combatMode = false;
	
	//Assassination
	private Transform assassinationPoint;
	private SpriteText levelUpSpriteText;
	public SkinnedMeshRenderer assassinationKnife;
	public MeleeWeaponTrail meleeWeaponTrailScript;
	private LayerMask obstaclesMask = 1 << 12 | 1 << 26;
	
	[HideInInspector]
	public bool imTalking = false;
	
	[HideInInspector]
	public MusicManager musicManagerScript;
	private Transform targetCircle;
	private BuildCircleMesh targetCircleScript;
	private Renderer targetCircleRenderer;
	
	//------- Moga Movement ---
	private Vector2 mogaVector = new Vector2();
	private Vector2 mogaJoyPos = new Vector2();
	//---
	[HideInInspector]
	public POINTER_INFO pressEvt;
	private POINTER_INFO releaseEvt;
	private int movementFingerId = -1;
	[HideInInspector]
	public Transform spawnPoint;
    [HideInInspector]
    public float stepOffset;
	
	public AssassinationChecker assassinationChecker;
	
	[HideInInspector]
	public bool crossbowPlaced = false;
	[HideInInspector]
	public bool totemPlaced = false;
	
	/// <summary>
	/// Returns true while either a crossbow or a totem is placed; with neither placed it returns
	/// false.
	/// </summary>
	public bool thereAreObstacles(){
		if(crossbowPlaced || totemPlaced ){
			return true;
		}
		return false;
	}
	
	private bool poisoningDeath;
	private SpriteText textGameOver;
	[HideInInspector]
	public Transform lootParentTransform;
	[HideInInspector]
	public Transform enemyParentTransform;
	private Transform mixingTransform;
	private bool mixingRight = false;
	
	public SpriteText goldInventorySpriteText;
	/// <summary>
	/// none and normal are aliases of UNEQUIPPED and share its value 0, so comparing against any of
	/// the three gives the same result.
	/// </summary>
	public enum buff{UNEQUIPPED,ICE,POISON,CURSE,vanish,none = UNEQUIPPED,normal = UNEQUIPPED};
	public buff playerBuff = buff.UNEQUIPPED;
	
	public Transform knifeThrowLeft;
	public Transform knifeThrowRight;
	
	//-------------------
	private UIButton enemyFace;
	private UIButton enemyLevelBackground;
	private Material enemyFaceMat;
	private SpriteText enemyLevel;
	private UIButton enemySkull;
	private UIButton enemyPoisonGuard;
	private Transform enemyPoisonGuardTransform;
	private UIButton enemyCurseGuard;
	private Transform enemyCurseGuardTransform;
	private UIButton enemyIceGuard;
	private Transform enemyIceGuardTransform;
	
		
	
	
		
	private UIProgressBar enemyHealthProgressbar;
		
	private SpriteText questItemsCollectedText;
	private NPCScript lastNPC;
	
	[HideInInspector]
	public MobileBloom mobileBloom;
	
	[HideInInspector]
	public UIManager uiManager;
	private bool hasFog;
	private GrayscaleEffect grayEffect;
	
	//---
	public enum state{idle, run, attack, death, loading, attacking, thinking, talking, sleeping, moving, puttingInventory, switchingWeapon, throwingSkill, vanish, thinkingVanish, teleporting, usingRotation, usedRotation, mixing, healing, placingTotem, placingCrossbow, reading, preserved,quiting};
	
	//Controls
	public state playerState = state.loading;
	
	[HideInInspector]
	public spellToPlace SpellToPlace = spellToPlace.none;
	//---
	private Transform poisonEffect ;
	private Transform cursedEffect ;
	private Transform iceEffect ;
	
	private bool checkpointsOnThisLevel = false;
	private int enemiesKilledInInterval = 0;
	
	Vector3[] myAtlasInfo;
	/// <summary>
	/// These arrays are static, so every PlayerMain shares them. showEnemyProgressBar reads indices
	/// 0 to 2, one per possible immunity icon.
	/// </summary>
	private static Vector3[] enemyDebuffIconPos = new Vector3[3];
	private static Vector3[] playerDebuffIconPos = new Vector3[3];
	
	[HideInInspector]
	public bool iveSpeed;
	private TrailRenderer speedTrail;
	private float deactivateSpeedAfter;
	private bool setupComplete;
	[HideInInspector]
	public GenericAction genericActionScript;
	[HideInInspector]
	public TouchLoot touchableLoot;
	private int currentTalkId;
	private string talkingDestText;
	[HideInInspector]
	public NPCConversation autoTalkConversation;
	[HideInInspector]
	public NPCConversation promptConversation;
	[HideInInspector]
	public int promptTranslationUnable;
	private bool readingMode;
	private int translationToRead;
	[HideInInspector]
	public ChestInfo chestInfoScript;
	[HideInInspector]
	public QuestManager pendingQuest;
	[HideInInspector]
	public ReadTrigger readTriggerScript;
	private Transform poolManagerTransform;
	[HideInInspector]
	public NPCPrompt.PromptActions promptActions;
	[HideInInspector]
	public int promptQuantity;
	private Spell lastSpell;
	private RaycastHit raycastHit;
	private float vanishDuration;
	[HideInInspector]
	public Transform lastTarget;
	[HideInInspector]
	public EnemyTrigger lastTargetEnemyTrigger;
	private Vector3 lastHitPoint;
	private float lastTimeReceivedDamage;
	private Transform lastTransformHitMe;
	private ItemManager.ItemName lastNameOfWeaponDamage;
	private Transform lastAssassinate;
	private bool mogaMovement;
	[HideInInspector]
	public TrapInfo currentTrapScript;
	[HideInInspector]
	public Trap currentTrap;
	[HideInInspector]
	public bool touchedTrap;
	public int slotToRestore;
	[HideInInspector]
	public Spell spellToPlaceInfo;
	
	private Color alphaColor = new Color(1f, 1f, 1f, 0.25f);
	private Color normalColor = new Color(1f, 1f, 1f, 1f);
	private float enemyCheckRadius = 25f;
	/// <summary>
	/// Local-space point 2.35 units above the player's origin, used as the start of the up and down
	/// floor-check raycasts after loading a save.
	/// </summary>
	private Vector3 playerOffset = new Vector3(0f, 2.35f, 0f);
	[HideInInspector]
	public float slopeLimit = 90f;
	[HideInInspector]
	public bool useShadow = true;
	private Vector3 positionToPlace = Vector3.zero;
	private Vector3 positionToPlaceNormal = Vector3.zero;
	/// <summary>
	/// affectedLayersNoWall is the same set of layers with layer 10 removed, the same bit that
	/// wallMask holds.
	/// </summary>
	private LayerMask affectedLayers = 1 << 8 | 1 << 10 | 1 << 12 | 1 << 14 | 1 << 24 | 1 << 26 | 1 << 27;
	private LayerMask affectedLayersNoWall = 1 << 8 | 1 << 12 | 1 << 14 | 1 << 24 | 1 << 26 | 1 << 27;
	
	/// <summary>
	/// Icon ids are 1-based, so the id is decremented before indexing, and any id of 1 or less maps
	/// to entry 0. For example, id 5 reads myAtlasInfo[4]. The result is a square rect whose x and
	/// y come from the entry and whose width and height are both z. readIconsAtlas must have filled
	/// myAtlasInfo first.
	/// </summary>
	public Rect getIconsAtlasPos(int _iconId){
		_iconId--;
		if(_iconId < 0){
			_iconId = 0;
		}
		Vector3 a = myAtlasInfo[_iconId];
		return new Rect( a.x,a.y,a.z, a.z);
	}
	
	/// <summary>
	/// The material is swapped only when it differs, which avoids a redundant SetMaterial call. The
	/// UVs are then set to the 85x85 pixel region at the origin of the empty-slot material.
	/// </summary>
	public void setEmptySlot(UIButton _button){
		if(_button.renderer.sharedMaterial != emptySlotMat){
			_button.SetMaterial(emptySlotMat);
		}
		_button.SetUVsFromPixelCoords(new Rect(0,0,85,85));
	}
	
	/// <summary>
	/// Same pattern as setEmptySlot, but against the icon atlas material, with UVs taken from the
	/// atlas table entry for the icon id.
	/// </summary>
	public void setSlotTexture(UIButton _button, int _iconId){
		if(_button.renderer.sharedMaterial != atlasIconsMat){
			_button.SetMaterial(atlasIconsMat);
		}
		_button.SetUVsFromPixelCoords(getIconsAtlasPos(_iconId));
		
	}
	
	public void setLastNPC(NPCScript _thisNPC){
		lastNPC = null;
		lastNPC = _thisNPC;
	}
	
	public void unsetLastNPC(){
		lastNPC = null;
	}
	
	/// <summary>
	/// Each kill increments the shared counter and starts its own 1.5 s check. The first check to
	/// finish reads the total and resets it to 0. With kills at t=0 and t=1, the check at t=1.5
	/// sees 2 and awards a double kill; the check at t=2.5 then sees 0 unless more kills happened.
	/// </summary>
	public void checkDoubleKill(){
		enemiesKilledInInterval ++;
		StartCoroutine( checkDoubleKillDelay() );
	}
	
	IEnumerator checkDoubleKillDelay(){
		yield return new WaitForSeconds(1.5f);
		if(enemiesKilledInInterval >1){
			doubleKillSpriteText.Text = string.Empty;
			// Experience scales with both the kill count and the player level. For example, 3
			// kills at level 10 give 3*30 + 10*2 = 110.
			int expGained =  enemiesKilledInInterval * 30 + Character.GetInstance().level*2;
			// Exactly 2 kills use translation 42 and exactly 3 use 43. Any count of 4 or more
			// falls through to 44.
			if(enemiesKilledInInterval == 2){
				doubleKillSpriteText.Text = Translations.GetInstance().getText(42) + "!\n+" + expGained + " exp.";
			}else if (enemiesKilledInInterval == 3){
				doubleKillSpriteText.Text = Translations.GetInstance().getText(43)  + "!\n+" + expGained + " exp.";
			}else{
				doubleKillSpriteText.Text = Translations.GetInstance().getText(44)  + "!\n+" + expGained + " exp.";
			}
			// The banner is brought in here and dismissed 4 s later by its own coroutine,
			// independent of the 1.5 s kill window.
			panelDoubleKillManager.BringIn("Panel Double Kill");
			StartCoroutine( dismissDoubleKillPanel());
			addExperience(expGained);
			effectManagerScript.playVoiceSFXDoubleKill();
		}
		enemiesKilledInInterval = 0;
	}
	
	IEnumerator dismissDoubleKillPanel(){
		yield return new WaitForSeconds(4);
		panelDoubleKillManager.Dismiss();
	}
	void dismissDoubleKillPanelNow(){
		panelDoubleKillManager.DismissImmediate();
	}
	
	/// <summary>
	/// Orders entries by ascending integer key so that atlas slots line up with icon ids.
	/// </summary>
	private static int sortCompare(KeyValuePair<int, string> a, KeyValuePair<int, string> b){
		return a.Key.CompareTo(b.Key);
	}
	
	/// <summary>
	/// Each entry has the form prefix_number=x,y,size, and entries are separated by ';'. The number
	/// after the first underscore is the icon id. Entries are sorted by id, so myAtlasInfo[i] holds
	/// the i-th smallest id. For example, "a_2=85,0,85;a_1=0,0,85" gives [0]=(0,0,85) and
	/// [1]=(85,0,85). getIconsAtlasPos subtracts 1 from the id, so ids are expected to run
	/// contiguously from 1.
	/// </summary>
	public void readIconsAtlas(){
		string[] atlasEntries = atlasIconsInfo.text.Split(';');
		int entriesCount = atlasEntries.Length;
		myAtlasInfo = new Vector3[entriesCount];
		List<KeyValuePair<int, string>> iconEntries = new List<KeyValuePair<int, string>>();
		for(int i=0; i<entriesCount; i++){
			string[] keyAndValue = atlasEntries[i].Split('=');
			string[] keyParts = keyAndValue[0].Split('_');
			iconEntries.Add(new KeyValuePair<int, string>(System.Convert.ToInt32(keyParts[1]), keyAndValue[1]));
		}
		iconEntries.Sort(sortCompare);
		string[] coords = new string[3];
		for(int i=0; i<entriesCount; i++){
			coords = iconEntries[i].Value.Split(',');
			myAtlasInfo[i] = new Vector3(float.Parse(coords[0]), float.Parse(coords[1]), float.Parse(coords[2]));
		}
	}
	
	/// <summary>
	/// Spawns the floating experience text from the "Effects" pool at the given position, rotated
	/// to match the camera, shows the amount on it, and then adds the same amount to the player.
	/// </summary>
	public void spawnExperience(int _newExp, Vector3 newExpPos){
		Transform effect = PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("ExperienceText"), newExpPos, mainCamera.rotation) ;
		ExperienceText expText = effect.GetComponent<ExperienceText>() ;
		expText.setExperience(_newExp); 
		addExperience(_newExp);
	}
	
	/// <summary>
	/// The pending dismiss is stopped by name, which works because it is also started by name. Each
	/// call therefore gives the newest message a fresh 3 s on screen. When _replace is given, every
	/// "%STRING" in the translated text is replaced by it.
	/// </summary>
	public void showPanelTextNoBorder(int _translationId, string _replace = null){
		StopCoroutine("dismissPanelErrorTextNoBorder");
		spriteErrorTextNoBorder.Text = string.Empty;
		if(_replace == null){
			spriteErrorTextNoBorder.Text = Translations.GetInstance().getText(_translationId);
		}else{
			spriteErrorTextNoBorder.Text = Translations.GetInstance().getText(_translationId).Replace("%STRING", _replace);
		}
		panelErrorTextNoBorder.BringIn("Panel Error No Border");
		StartCoroutine( "dismissPanelErrorTextNoBorder");
	}
	
	IEnumerator dismissPanelErrorTextNoBorder(){
		yield return new WaitForSeconds(3);
		panelErrorTextNoBorder.Dismiss();
	}
	
	/// <summary>
	/// Cancels the pending timed dismiss first, so it cannot fire later on a panel that is already
	/// gone, then hides the panel at once.
	/// </summary>
	public void dissmisPanelErrorTextNoBorderNow(){
		StopCoroutine("dismissPanelErrorTextNoBorder");
		panelErrorTextNoBorder.DismissImmediate();
	}
	
	/// <summary>
	/// Shows a counter such as "3 / 10". Stopping and restarting the named coroutine means the text
	/// hides 5 s after the most recent call.
	/// </summary>
	public void showQuestItemsCollectedText(int itemsCollected, int totalItems){
		StopCoroutine("disableShowQuestsItemsCollected");
		questItemsCollectedText.Text = string.Empty;
		questItemsCollectedText.Text = itemsCollected.ToString() + " / " + totalItems.ToString();
		questItemsCollectedText.Hide(false);
		StartCoroutine("disableShowQuestsItemsCollected");
	}
	
	IEnumerator disableShowQuestsItemsCollected(){
		yield return new WaitForSeconds(5);
		questItemsCollectedText.Hide(true);
	}
	
	public void disableShowQuestsItemsCollectedNow(){
			questItemsCollectedText.Text = string.Empty;
			questItemsCollectedText.Hide(true);
	}
	
	
	
	/// <summary>
	/// Runs only for the OverWorld, Cave and Dungeon scenes; any other scene leaves volumes
	/// unchanged. Every object tagged "sound" that has an AudioSource gets a base level picked by
	/// its object name (0.8, 0.3 or 1), passed through GameManager.calcVolume.
	/// </summary>
	public void adjust3DVolume(){
		switch(GameManager.levelToLoad){
		case (int)GameManager.Scenes.OverWorld:
		case (int)GameManager.Scenes.Cave:
		case (int)GameManager.Scenes.Dungeon:
			GameObject[] soundsBox = GameObject.FindGameObjectsWithTag("sound");
			if(soundsBox.Length > 0){
				foreach(GameObject _soundBox in soundsBox){
					AudioSource soundBoxAS = _soundBox.GetComponent<AudioSource>();
					if(soundBoxAS != null){
						if(_soundBox.name.Equals("Water Trigger New Silverdour") || 
						   _soundBox.name.Equals("Water Trigger Bridge")  || 
						   _soundBox.name.Equals("Miner")){
							soundBoxAS.volume = GameManager.calcVolume(0.8f);
						}else if(_soundBox.name.Equals("Waterfall3"))	{
							soundBoxAS.volume = GameManager.calcVolume(0.3f);
						}else{
							soundBoxAS.volume = GameManager.calcVolume(1f);
						}
					}
				}
			}					
			break;
		}
	}
	
	
	
	/// <summary>
	/// Unity calls this with the build index of the scene that just loaded. For scene 2 the UI
	/// manager and UI camera are looked up if missing, input is locked and the state set to
	/// loading, and nothing else runs. For any other scene the full setup below runs, ending with
	/// input unlocked.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		
		if(level == 02){
			
			if(uiManager == null){
				uiManager = GameObject.Find("EZGUI UIManager").GetComponent<UIManager>() ;
			}
			
			if(cameraUI == null){
				cameraUI = GameObject.Find("CameraUI").GetComponent<Camera>();
			}
			
			uiManager.LockInput();
			
			playerState = state.loading;
			
			return;
		}
		if(GameManager.levelToLoad == (int)GameManager.Scenes.OverWorld){
			restoreSlopeLimits();
		}
		
		// Records whether the scene contains an object named "Checkpoints".
		GameObject checkpointReference = GameObject.Find("Checkpoints");
		if(checkpointReference == null){
			checkpointsOnThisLevel = false;
		}else{
			checkpointsOnThisLevel = true;
		}
		// Both are cleared so that a scene without a "Spawn Point" object leaves spawnPoint null
		// instead of keeping the previous scene's reference.
		spawnPoint = null;
		GameManager.lastCheckpoint = null;
		
		enabled = true;
		touchedTrap = false;
		
		// Unity prewarms every loaded shader here, so first use during play does not cause a
		// compile hitch.
		Shader.WarmupAllShaders();
		
		Character.GetInstance().clearLists();
		enemiesKilledInInterval = 0;
		GameObject spawnPointReference = GameObject.Find("Spawn Point");
		if(spawnPointReference != null){
			
			spawnPoint = spawnPointReference.GetComponent<Transform>();
			// Only a new game snaps the player to the spawn point here; a loaded save positions
			// the player further down.
			if(GameManager.loadSaveGame == false && spawnPoint != null){
				
				if(thisTransform == null){
					thisTransform = GetComponent<Transform>() ;
				}
				
				thisTransform.position = spawnPoint.position;
				thisTransform.rotation = spawnPoint.rotation;
			}
		}
		
		//Load Music Manager Script
		loadMusicManagerScript();
		
		if(Character.GetInstance().inited){
			Character.GetInstance().clearLists();
		}
		
		GameObject lootPoolGameObject = GameObject.Find("LootPool");
	    if (lootPoolGameObject != null){
            lootParentTransform = lootPoolGameObject.GetComponent<Transform>();
        }
		
		GameObject enemyPoolObject = GameObject.Find("EnemyPool");
        if (enemyPoolObject != null){
            enemyParentTransform = enemyPoolObject.GetComponent<Transform>();
        }
        
        
        Character.GetInstance().loadIteList();
		
		if(!Character.GetInstance().hasIna("a1")){
			StartCoroutine("invokeA");
		}
		
		// getSceneParams returning null means no saved data exists for this scene. In that case
		// the player uses the spawn point and quests are loaded directly. Otherwise the scene info
		// and the saved player position are restored. GameManager.loadingStage is true only while
		// positioning and music reload run.
		if(GameManager.loadSaveGame){
			pauseMenuScript.canCloseUserManual = true;
			
			SceneWorld s = getSceneParams();	
			if(s == null){
				GameManager.loadingStage = true;
				transform.position = spawnPoint.position;
				transform.rotation = spawnPoint.rotation;
				
				musicManagerScript.reloadMusic();
				
				GameManager.loadingStage = false;
				findAllQuests();
				loadQuests();
			}else{
				
				loadSceneInfo();
				
				GameManager.loadingStage = true;
				
				loadScenePlayerPosition();
				
				musicManagerScript.reloadMusic();
				
				GameManager.loadingStage = false;
				
			}
			
			// Floor check. A ray is cast downward from 2.35 units above the player against the
			// ground and wall layers. If nothing is below, an upward ray snaps the player to the
			// first surface above. If neither ray hits, the player falls back to the spawn point.
			LayerMask mask = groundMask | wallMask;
			if (!Physics.Raycast( transform.TransformPoint(playerOffset) , Vector3.down, float.PositiveInfinity, mask)){
		
				RaycastHit hit;
				if (Physics.Raycast( transform.TransformPoint(playerOffset) , Vector3.up, out hit, float.PositiveInfinity, mask)){
					
					thisTransform.position = hit.point;
				}else{
					
					thisTransform.position = spawnPoint.position;
					thisTransform.rotation = spawnPoint.rotation;
					
				}
			}
			
			loadLocalQuests();
			loadTargetQuests();
			
		}else{

			// New game: the quest on the "Quest 1" object, if present, is added and made the
			// current quest. In the OverWorld the intro conversation is then started.
			GameObject quest1 = GameObject.Find("Quest 1");
			QuestManager q1Script = null;
			if(quest1 != null){
				q1Script = quest1.GetComponent<QuestManager>() ;
				if(q1Script != null){
					Character.GetInstance().addQuest(q1Script.currentQuest);
					Character.GetInstance().currentQuest = q1Script.currentQuest ;
				}
			}
			if( GameManager.levelToLoad == (int)GameManager.Scenes.OverWorld){
				StartCoroutine(startIntro());
			}
		}
		
		// State goes to idle before changeToIdleOrCombatState picks the final state. Input locked
		// during scene 2 stays locked until the UnlockInput call below; within this class
		// uiManager is only looked up in the scene 2 branch.
		playerState = state.idle;
		changeToIdleOrCombatState();
		
		uiManager.UnlockInput();
		adjust3DVolume();
	}
	
	public void loadMusicManagerScript(){
		GameObject musicManagerGM = GameObject.Find("MusicManager");
		if (musicManagerGM != null){
			musicManagerScript = musicManagerGM.GetComponent<MusicManager>();
		}
	}
	
	/// <summary>
	/// Re-binds the quests saved in Character to this scene's QuestManager objects by matching
	/// questName, but only for quests whose questSceneLevel equals the loaded scene. The current
	/// quest is also linked back to its manager and activated. Other quests in the array are only
	/// replaced and linked.
	/// </summary>
	private void loadTargetQuests(){
	
		findAllQuests();
		
		if(Character.GetInstance().currentQuest != null && Character.GetInstance().currentQuest.questSceneLevel == GameManager.levelToLoad){
			QuestManager q = allQuests.Find(delegate(QuestManager i) {
				return i.currentQuest.questName == Character.GetInstance().currentQuest.questName ;
			}) ;
			if(q != null){
				Character.GetInstance().currentQuest = q.currentQuest ;
				Character.GetInstance().currentQuest.targetQuest = q ;
				Character.GetInstance().currentQuest.setQuestActive(true);
			}
		}
		
		if(Character.GetInstance().currentQuests != null && Character.GetInstance().currentQuests.Length > 0){
			for(int i=0; i<Character.GetInstance().currentQuests.Length ; i++){
				
				if(Character.GetInstance().currentQuests[i] != null && Character.GetInstance().currentQuests[i].questSceneLevel == GameManager.levelToLoad){
					// The delegate captures i, which is safe here because Find runs it
					// synchronously inside this loop iteration.
					QuestManager q = allQuests.Find(delegate(QuestManager x) {
						return x.currentQuest.questName == Character.GetInstance().currentQuests[i].questName ;
					}) ;
					if(q != null){
						Character.GetInstance().currentQuests[i] = q.currentQuest ;
						Character.GetInstance().currentQuests[i].targetQuest = q ;
					}
				}
			}
			
		}
	}
	
	/// <summary>
	/// Waits until the end of the frame, then looks up "NPC Intro". If it exists, the method
	/// applies gravity, blocks closing the user manual, loads that NPC's conversation as the
	/// auto-talk conversation, hides the HUD buttons and starts talking.
	/// </summary>
	private IEnumerator startIntro(){
		yield return new WaitForEndOfFrame() ;
		GameObject npcIntro  = GameObject.Find("NPC Intro");
		if(npcIntro != null){
			processPlayerGravity();
			pauseMenuScript.canCloseUserManual = false;
			NPCScript introScript = npcIntro.GetComponent<NPCScript>();
			autoTalkConversation = introScript.getNPCConversation() ;
			hideButtonsForTalking(true);
			startTalking();
		}
	}
	
	
	public void hideRecycleBin(bool _hide){
		recycleBin.Hide( _hide);
	}
	/// <summary>
	/// The offset is scaled from the reference height to the current screen height. For example,
	/// -120 with Screen.height 1536 and originalHeight 768 gives -240.
	/// </summary>
	public void rePositionRecycleBin(bool _reposition){
		if(_reposition){
			recycleBinPlacement.screenPos.y = -120f * Screen.height / resizeGUI.originalHeight;
		}else{
			recycleBinPlacement.screenPos.y = -50f * Screen.height / resizeGUI.originalHeight;
		}
		recycleBinPlacement.PositionOnScreen();	
	}
	
	/// <summary>
	/// Uses the enemy face icon's visibility as the focus flag; showEnemyProgressBar shows the icon
	/// and hideEnemyProgressBar hides it.
	/// </summary>
	public bool thereIsEnemyOnFocus(){
		return !enemyFace.IsHidden();
	}
	
	/// <summary>
	/// Health is shown as a fraction, for example 30 of 120 gives 0.25. A skull replaces the level
	/// number when the enemy is at least 5 levels above the player. For example, player level 3
	/// against enemy level 8 gives a difference of 5 and shows the skull.
	/// </summary>
	public void showEnemyProgressBar(Texture2D _face, float _maxHealth, float _health, int _level, Transform _enemyTransform, bool _immunePoison,bool _immuneCurse,bool _immuneIce,Transform _pelvis,float _offset, EnemyTrigger _enemyTrigger){
		
		enemyFaceMat.mainTexture = _face;
		enemyHealthProgressbar.Value = _health/_maxHealth;
		int _levelDiff = _level - Character.GetInstance().level;
		if(_levelDiff >= 5 && _level > Character.GetInstance().level){
			enemyLevel.Hide(true);
			enemySkull.Hide(false);
		}else{
			enemySkull.Hide(true);
			enemyLevel.Text = _level.ToString();
			enemyLevel.Hide(false);
		}
		enemyLevelBackground.Hide(false);
		enemyFace.Hide(false);
		enemyHealthProgressbar.Hide(false);
		
		// Visible immunity icons are packed from slot 0 upward in the order poison, curse, ice.
		// With only poison and ice immune, poison goes to slot 0 and ice to slot 1. Hidden icons
		// keep whatever position they had before.
		int _guardNumbers = -1;
		if(_immunePoison){
			_guardNumbers ++;
			enemyPoisonGuardTransform.localPosition = enemyDebuffIconPos[_guardNumbers];
		}
		if(_immuneCurse){
			_guardNumbers ++;
			enemyCurseGuardTransform.localPosition = enemyDebuffIconPos[_guardNumbers];
		}
		if(_immuneIce){
			_guardNumbers ++;
			enemyIceGuardTransform.localPosition = enemyDebuffIconPos[_guardNumbers];
		}
		enemyPoisonGuard.Hide(!_immunePoison);
		enemyCurseGuard.Hide(!_immuneCurse);
		enemyIceGuard.Hide(!_immuneIce);
		
		// The target is stored for hideEnemyProgressBar. The target circle is attached only when a
		// pelvis transform is supplied.
		lastTarget = _enemyTransform ;
		lastTargetEnemyTrigger = _enemyTrigger ;
		if(_pelvis != null){
			showTargetCircle(_enemyTransform, _pelvis, _offset);
		}
	}
	/// <summary>
	/// Focus is cleared both on the stored trigger and on any EnemyTrigger found on lastTarget,
	/// which may be the same component. All enemy HUD elements are then hidden and the circle is
	/// returned to the player.
	/// </summary>
	public void hideEnemyProgressBar(){
		if(lastTarget != null){
			if(lastTargetEnemyTrigger != null){
				lastTargetEnemyTrigger.imFocus(false);
			}
			EnemyTrigger et = lastTarget.GetComponent<EnemyTrigger>() ;
			if(et != null){
				et.imFocus(false);
			}
		}
		enemyLevelBackground.Hide(true);
		enemyLevel.Hide(true);
		enemySkull.Hide(true);
		enemyFace.Hide(true);
		enemyHealthProgressbar.Hide(true);
		enemyPoisonGuard.Hide(true);
		enemyCurseGuard.Hide(true);
		enemyIceGuard.Hide(true);
		
		hideTargetCircle();
	}
	
	/// <summary>
	/// The circle is parented to the enemy so it follows it, sitting 0.1 units above the enemy
	/// origin. The pelvis and offset are handed to BuildCircleMesh before the renderer and script
	/// are enabled.
	/// </summary>
	private void showTargetCircle(Transform _enemy, Transform _pelvis, float _offset){
		targetCircle.parent = _enemy;
		targetCircle.localPosition = Vector3.zero ;
		targetCircle.localPosition = new Vector3(0, 0.1f, 0);
		targetCircleScript.pelvis = _pelvis ;
		targetCircleScript.offset = _offset ;
		
		targetCircleRenderer.enabled = true ;
		targetCircleScript.enabled = true ;
	}
	/// <summary>
	/// Parenting the circle back to the player stops it following the enemy. In Unity this also
	/// keeps it from being destroyed along with the enemy object.
	/// </summary>
	private void hideTargetCircle(){
		
		targetCircleRenderer.enabled = false ;
		targetCircleScript.enabled = false ;
		targetCircleScript.pelvis = null ;
		targetCircle.parent = thisTransform ;
	}
	
	/// <summary>
	/// Updates only the bar value. A _maxHealth of 0 produces an infinite or NaN float here.
	/// </summary>
	public void updateEnemyProgressBar(float _maxHealth , float _health ){
		enemyHealthProgressbar.Value = _health/_maxHealth;
	}
}
