/*
 * Acts as the game's central hub and persists across scene loads. Static fields hold audio
 * volumes, options, level and save flags, and the player's Transform and PlayerMain once
 * initValues has found them. A lazily created GameManagerHelp object holds device, OBB and
 * controller state, and every access goes through GetInstance. Start copies stored preferences
 * into the static fields and then calls the static Java method b2. The string-argument On…
 * handlers parse incoming values into the shared helper, and controller state events switch
 * MogaInput and the player's on-screen controls together. Static helpers cover distance tests,
 * volume scaling, save paths, enemy prefabs by type and item-quality colours.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// useObbPatch treats entry 0 as the main file and entry 1, when present, as the patch. With
	/// the single entry here, no patch is used and getObbVersion reads entry 0's mFileVersion.
	/// </summary>
	public static XAPKFile[] xAPKS = new XAPKFile[]
	{
		new XAPKFile(true, 20, 181309494L)
	};

	/// Stores main OBB filename.
	private void OnObbMainRead(string _file)
	{
		// Writes through GetInstance, so the value lands in the shared helper rather than on this
		// component, and reads must go through GetInstance too.
		GameManager.GetInstance().mainObb = _file;
	}

	/// Stores patch OBB filename.
	private void OnObbPatchRead(string _file)
	{
		GameManager.GetInstance().patchObb = _file;
	}

	/// <summary>
	/// The MOGA event handlers below set its enabled flag and mController, and they dereference it
	/// without a null check, so it has to be assigned.
	/// </summary>
	public MogaInput mogaInputScript;

	/// <summary>
	/// Stays null until initValues runs. playerInsideSphere and playerInsideSphereSqr dereference
	/// it directly.
	/// </summary>
	public static Transform playerTransform;

	/// <summary>
	/// Set by initValues only when playerTransform was found. The controller and pause handlers
	/// check it for null before touching the player's UI.
	/// </summary>
	public static PlayerMain playerScript;

	public static string lastSaveError;

	public static Transform lastCheckpoint;

	/// <summary>
	/// A plain class rather than a MonoBehaviour, held in a static field, so its values outlive
	/// scene loads without needing a GameObject.
	/// </summary>
	public class GameManagerHelp
	{
		/// Container directory of main OBB
		public string mainObbContainer;
		/// Container directory of patch OBB
		public string patchObbContainer;
		/// Returns true if user is on low-memory RAM!
		public bool lowMemoryRAM = false;
		/// Android bundle VersionCode
		public int androidBundleVersionCode;
		/// Android SDK Version
		public string androidSdkRelease;

		/// Main OBB filename
		public string mainObb = null;
		/// Patch OBB filename
		public string patchObb = null;

		/// MOGA options.
		public bool MogaKeysBinded;

		/// State of Moga Controller.
		private int MogaState = (int)MogaInput.State.NONE;

		/// List of ids.
		public List<string> iteList = new List<string>();

		/// Path to container
		public string getObbContainer(string _file)
		{
			// Returns the patch container only when a patch entry is in use and a patch filename
			// has already been stored. Otherwise it falls back to the main container.
			if (this.useObbPatch())
			{
				if (this.patchObb != null)
					return this.patchObbContainer;
				else
					return this.mainObbContainer;
			}

			return this.mainObbContainer;
		}

		/// Gets the obb version.
		public int getObbVersion()
		{
			// useObbPatch returns true only when xAPKS has at least two entries, so index 1 always
			// exists here.
			if (this.useObbPatch())
				return GameManager.xAPKS[1].mFileVersion;

			return GameManager.xAPKS[0].mFileVersion;
		}

		/// Returns true if we should use Patch OBB
		public bool useObbPatch()
		{
			// Example: with the one-entry xAPKS above this returns false, so no caller reads entry
			// 1.
			if (GameManager.xAPKS.Length <= 1)
				return false;

			// A patch with a lower version than the main file is ignored. Equal versions still
			// select the patch.
			if (GameManager.xAPKS[1].mFileVersion < GameManager.xAPKS[0].mFileVersion)
				return false;

			return true;
		}

		/// Returns value of MOGA state.
		public bool IsMogaAvailable()
		{		
			// Any state other than CONNECTION, including values never set, reads as unavailable.
			if (this.MogaState == (int)MogaInput.State.CONNECTION)
				return true;
			else
				return false;
		}

		/// Set's Moga State to integer state (0 or 1).
		public void setMogaState(int _state)
		{
			// Stored as given, with no range check. IsMogaAvailable compares it only against
			// CONNECTION.
			this.MogaState = _state;
		}

		/// Set's MOGA product information.
		public void setMogaProduct(int _product)
		{
		}

		/// Get's MOGA product information.
		public int getMogaProduct()
		{
			// Queries MogaInput on each call rather than returning a stored value.
			return MogaInput.GetControllerSupportedVersion();
		}
	}

	/// <summary>
	/// Registers the controller mapping at most once per run. MogaKeysBinded in the shared helper
	/// blocks repeat calls.
	/// </summary>
	public void bindMogaInput()
	{
		if (GetInstance().MogaKeysBinded == true)
			return;

		// Add all axis bindings.
		MogaInput.RegisterInputAxis("Joystick X", (int)MogaInput.Axis.X);
		MogaInput.RegisterInputAxis("Joystick Y", (int)MogaInput.Axis.Y);
		MogaInput.RegisterInputAxis("Joystick2 X", (int)MogaInput.Axis.Z);
		MogaInput.RegisterInputAxis("Joystick2 Y", (int)MogaInput.Axis.RZ);

		// Button axis
		MogaInput.RegisterInputButton("joystick button 0", (int)MogaInput.Key.X);
		MogaInput.RegisterInputButton("joystick button 1", (int)MogaInput.Key.A);
		MogaInput.RegisterInputButton("joystick button 2", (int)MogaInput.Key.B);
		MogaInput.RegisterInputButton("joystick button 3", (int)MogaInput.Key.Y);

		// Add all Moga key bindings.
		MogaInput.RegisterInputKey(KeyCode.Alpha0, (int)MogaInput.Key.THUMBL);

		MogaInput.RegisterInputKey(KeyCode.Alpha1, (int)MogaInput.Key.THUMBR);

		MogaInput.RegisterInputKey(KeyCode.RightAlt, (int)MogaInput.Key.R1);

		MogaInput.RegisterInputKey(KeyCode.RightShift, (int)MogaInput.Key.R2);

		MogaInput.RegisterInputKey(KeyCode.LeftAlt, (int)MogaInput.Key.L1);

		MogaInput.RegisterInputKey(KeyCode.LeftShift, (int)MogaInput.Key.L2);

		MogaInput.RegisterInputKey(KeyCode.Pause, (int)MogaInput.Key.SELECT);

		MogaInput.RegisterInputKey(KeyCode.Alpha2, (int)MogaInput.Key.START);

		MogaInput.RegisterInputKey(KeyCode.Alpha3, (int)MogaInput.Key.DPAD_UP);

		MogaInput.RegisterInputKey(KeyCode.Alpha4, (int)MogaInput.Key.DPAD_DOWN);

		MogaInput.RegisterInputKey(KeyCode.Alpha5, (int)MogaInput.Key.DPAD_LEFT);

		MogaInput.RegisterInputKey(KeyCode.Alpha6, (int)MogaInput.Key.DPAD_RIGHT);

		// Set only after every registration, so an exception part-way through leaves the flag
		// false and a later call runs all registrations again.
		GetInstance().MogaKeysBinded = true;
	}

	/// <summary>
	/// Creates the helper on the first call and returns the same object on every later call.
	/// </summary>
	public static GameManager.GameManagerHelp GetInstance()
	{
		if (instance == null)
			instance = new GameManager.GameManagerHelp();
		return instance;
	}

	//Volume
	public static float SFXVolume= 0.9f;
	/// <summary>
	/// SFXVolume's default of 0.9 is also the divisor in calcVolume, so at the default a sound
	/// plays at its authored volume. loadPlayerPrefs keeps all three volumes within 0..1.
	/// </summary>
	public static float MusicVolume= 0.8f;
	public static float VoiceVolume= 0.4f;

	// Game
	public static bool gameIsPaused= false;
	/// <summary>
	/// Holds a Scenes value cast to int, starting at OverWorld (4).
	/// </summary>
	public static int levelToLoad= (int)Scenes.OverWorld;
	public static int levelToSave= 0;
	public static bool loadSaveGame= false;
	public static bool savingGame= false;
	/// Level indices of the five game scenes, as held in levelToLoad.
	public enum Scenes{OverWorld = 4, Cave = 5, Dungeon = 6, Temple = 7, FinalBoss = 8}

	// Options
	public static bool optionsJoystick= true;
	public static bool optionsBloom= false;

	/// <summary>
	/// Returned by getColorForItemQuality. Any quality other than Poor or Epic gets commonColor.
	/// </summary>
	private static Color poorColor= new Color(0.5F, 0.5F, 0.5F, 1F);
	private static Color commonColor= new Color(1.0F, 1.0F, 1.0F, 1F);
	private static Color epicColor= new Color(0.843F, 0.588F, 0.0F, 1F);

	public static Color talkingColor= new Color(0.686F, 0.686F, 0.235F, 1.0F);

	public static ItemManager.ItemName initialDiscipline = ItemManager.ItemName.none;

	// Internal information
	private static GameManager.GameManagerHelp instance;

	public static bool loadingStage = false;
	
	/// <summary>
	/// Compares the Manhattan distance |dx|+|dy|+|dz| with the radius, which covers an octahedron
	/// inside the sphere. Example: an offset of (3,4,0) with radius 5 gives 7 &gt; 5, so the result
	/// is false even though the straight-line distance is exactly 5.
	/// </summary>
	public static bool playerInsideSphere(Vector3 _spherePosition, float _sphereRadius)
	{
		float dx= playerTransform.position.x-_spherePosition.x;
		float dy= playerTransform.position.y-_spherePosition.y;
		float dz= playerTransform.position.z-_spherePosition.z;
		
		if (dx<0) dx= -dx;
		if (dy<0) dy= -dy;
		if (dz<0) dz= -dz;
		
		float manhattanDistance= dx+dy+dz;
		
		if (manhattanDistance<=_sphereRadius)
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// Compares the squared straight-line distance with radius squared, so no square root is
	/// needed. The same (3,4,0) offset with radius 5 gives 25 &lt;= 25, so the result is true.
	/// </summary>
	public static bool playerInsideSphereSqr(Vector3 _spherePosition, float _sphereRadius)
	{
		float dx= playerTransform.position.x-_spherePosition.x;
		float dy= playerTransform.position.y-_spherePosition.y;
		float dz= playerTransform.position.z-_spherePosition.z;
		
		if (dx<0) dx= -dx;
		if (dy<0) dy= -dy;
		if (dz<0) dz= -dz;
		
		float sqrDistance= dx*dx+dy*dy+dz*dz;
		
		if (sqrDistance<=(_sphereRadius*_sphereRadius))
			return true;
		else
			return false;
	}

	/// <summary>
	/// Uses the same Manhattan test as playerInsideSphere but for any given position, so it needs
	/// no player reference.
	/// </summary>
	public static bool enemyInsideSphere(Vector3 _enemyPos, Vector3 _spherePosition, float _sphereRadius)
	{
		float dx= _enemyPos.x-_spherePosition.x;
		float dy= _enemyPos.y-_spherePosition.y;
		float dz= _enemyPos.z-_spherePosition.z;
		
		if (dx<0) dx= -dx;
		if (dy<0) dy= -dy;
		if (dz<0) dz= -dz;
		
		float manhattanDistance= dx+dy+dz;
		
		if (manhattanDistance<=_sphereRadius)
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// Scales a clip's authored volume relative to the default SFX level of 0.9, then clamps it to
	/// 0..1. Example: SFXVolume 0.45 with originalVol 0.8 gives 0.4. SFXVolume 1 with originalVol 1
	/// gives about 1.11, which is clamped to 1.
	/// </summary>
	public static float calcVolume(float originalVol)
	{
		float theVolume= SFXVolume * originalVol / 0.9F;
		
		if (theVolume<0) theVolume= 0;
		else if(theVolume>1) theVolume=1;
		
		return theVolume;
	}
	
	/// <summary>
	/// GoblinArrowCollision acts only on collisions with objects in these five layers.
	/// </summary>
	public static bool checkCollisionMask(int _layer)
	{
		if (_layer==0 || _layer==8 || _layer==10 || _layer==23 || _layer==24)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// The final save file and its temporary file sit side by side in persistentDataPath and differ
	/// only by the .tmp suffix.
	/// </summary>
	public static string getSaveFilePath()
	{
		return Application.persistentDataPath+"/rogue.bytes";
	}
	
	public static string getSaveFileTemp()
	{
		return Application.persistentDataPath+"/rogue.bytes.tmp";
	}
	
	/// <summary>
	/// Maps each enemy type to a prefab name in the "Enemies" pool.
	/// </summary>
	public static Transform getSingleEnemy(EnemyAI.EnemyType _enemyType)
	{
		if (_enemyType==EnemyAI.EnemyType.Guard)
			return PoolManager.Pools["Enemies"].prefabs["Guard"];
		else if (_enemyType==EnemyAI.EnemyType.Goblin)
			return PoolManager.Pools["Enemies"].prefabs["GoblinWarrior1"];
		else if (_enemyType==EnemyAI.EnemyType.Undead)
			return PoolManager.Pools["Enemies"].prefabs["Undead1"];
		else if (_enemyType==EnemyAI.EnemyType.Gnoll)
			return PoolManager.Pools["Enemies"].prefabs["gnoll"];
		else if (_enemyType==EnemyAI.EnemyType.Kobold)
			return PoolManager.Pools["Enemies"].prefabs["Kobold1"];
		else if (_enemyType==EnemyAI.EnemyType.Ghoul)
			return PoolManager.Pools["Enemies"].prefabs["Ghoul1"];
		else if (_enemyType==EnemyAI.EnemyType.Lizard)
			return PoolManager.Pools["Enemies"].prefabs["Lizard"];
		else if (_enemyType==EnemyAI.EnemyType.GoblinArcher)
			return PoolManager.Pools["Enemies"].prefabs["GoblinArcher1"];
		else if (_enemyType==EnemyAI.EnemyType.SkeletonWarrior)
			return PoolManager.Pools["Enemies"].prefabs["SkeletonWarrior"];
		else if (_enemyType==EnemyAI.EnemyType.SkeletonMage)
			return PoolManager.Pools["Enemies"].prefabs["SkeletonMage"];
		else if (_enemyType==EnemyAI.EnemyType.Spider)
			return PoolManager.Pools["Enemies"].prefabs["spider1"];
		else if (_enemyType==EnemyAI.EnemyType.GoblinSpear)
			return PoolManager.Pools["Enemies"].prefabs["GoblinWarriorSpear1"];
		else if (_enemyType==EnemyAI.EnemyType.EntTree)
			return PoolManager.Pools["Enemies"].prefabs["EntTree"];
		else if (_enemyType==EnemyAI.EnemyType.GoldenKnight)
			return PoolManager.Pools["Enemies"].prefabs["GoldenKnight"];
		else if (_enemyType==EnemyAI.EnemyType.Golem)
			return PoolManager.Pools["Enemies"].prefabs["Golem"];
		else if (_enemyType==EnemyAI.EnemyType.Horror)
			return PoolManager.Pools["Enemies"].prefabs["TotalHorror"];
		else if (_enemyType==EnemyAI.EnemyType.GoldenKnightSpirit)
			return PoolManager.Pools["Enemies"].prefabs["GoldenKnightSpirit"];
		else if (_enemyType==EnemyAI.EnemyType.UndeadKnight)
			return PoolManager.Pools["Enemies"].prefabs["UndeadKnight"];
		
		// Any type without its own branch gets the Guard prefab.
		return PoolManager.Pools["Enemies"].prefabs["Guard"];
	}
	
	public static void chApp()
	{
		// The using block disposes the AndroidJavaClass handle after the single static call.
		using (AndroidJavaClass androidClass = new AndroidJavaClass("com.melvofen.rogue.RogueMain"))
		{
			androidClass.CallStatic("b2");
		}
	}
	
	public static Color getColorForItemQuality(ItemManager.LootType _quality)
	{
		if (_quality== ItemManager.LootType.Poor)
			return poorColor;
		else if (_quality== ItemManager.LootType.Common)
			return commonColor;
		else if (_quality== ItemManager.LootType.Epic)
			return epicColor;
		else
			return commonColor;
	}
	
	/// <summary>
	/// Overwrites a static setting only when its key is stored, so missing keys keep the defaults
	/// above. Volumes are clamped to 0..1, so a stored MUSIC value of 1.3 becomes 1 and -0.2
	/// becomes 0.
	/// </summary>
	public void loadPlayerPrefs()
	{
		if (PreviewLabs.PlayerPrefs.HasKey("JOYSTICK"))
			optionsJoystick = PreviewLabs.PlayerPrefs.GetBool("JOYSTICK");

		if (PreviewLabs.PlayerPrefs.HasKey("BLOOM"))
			optionsBloom = PreviewLabs.PlayerPrefs.GetBool("BLOOM");

		//Volume
		if (PreviewLabs.PlayerPrefs.HasKey("MUSIC"))
		{
			float volMUSIC = PreviewLabs.PlayerPrefs.GetFloat("MUSIC");
			if(volMUSIC<0)volMUSIC=0;
			else if(volMUSIC>1)volMUSIC=1;
			MusicVolume = volMUSIC;
		}

		if (PreviewLabs.PlayerPrefs.HasKey("EFFECTS"))
		{
			float volEFFECTS = PreviewLabs.PlayerPrefs.GetFloat("EFFECTS");
			if(volEFFECTS<0)volEFFECTS=0;
			else if(volEFFECTS>1)volEFFECTS=1;
			SFXVolume = volEFFECTS;
		}

		if (PreviewLabs.PlayerPrefs.HasKey("VOICE"))
		{
			float volVOICE = PreviewLabs.PlayerPrefs.GetFloat("VOICE");
			if(volVOICE<0)volVOICE=0;
			else if(volVOICE>1)volVOICE=1;
			VoiceVolume = volVOICE;
		}
	}
	
	public static void initValues()
	{
		// Needs an object tagged MainPlayer in the loaded scene. Each call refreshes both static
		// player references.
		playerTransform= GameObject.FindGameObjectWithTag("MainPlayer").GetComponent<Transform>();
		if (playerTransform!=null)
			playerScript= playerTransform.GetComponent<PlayerMain>();
	}
	
	void Awake()
	{
		// Keeps this object alive across scene loads so its event handlers stay reachable.
		DontDestroyOnLoad(this);
	}
	
	void Start()
	{
		this.loadPlayerPrefs();
		chApp();
	}

	/// Adds an id to the list.
	private void gotra(string _id)
	{
		// Duplicates are appended unchanged, and the list keeps arrival order.
		GetInstance().iteList.Add(_id);
	}

	/// Releases input.
	private void rele()
	{
		// Requires playerScript and its pause menu to be set, since neither is checked for null
		// here.
		playerScript.pauseMenuScript.releaseI();
	}

	/// Initialize MOGA Controller.
	private void OnMOGAInit(String _arg)
	{
		using (AndroidJavaClass jMain = new AndroidJavaClass("com.melvofen.rogue.RogueMain"))
		{
			// If the static field is null, nothing changes and mController keeps its previous
			// value.
			AndroidJavaObject _controller = jMain.GetStatic<AndroidJavaObject>("MOGAController");
			if (_controller != null)
				this.mogaInputScript.mController = new MogaController(_controller);
		}
	}

	/// Checks Moga State. Integer state is state 0 or 1.
	private void OnMOGAStateEvent(String _action)
	{
		// Convert.ToInt32 throws FormatException on non-numeric text and returns 0 for null. The
		// state is stored before branching, so IsMogaAvailable reflects it even when neither
		// branch below matches.
		int _state = Convert.ToInt32(_action);
		GetInstance().setMogaState(_state);
		// Binds the keys if not yet bound and enables controller input. The slot and action
		// buttons change only if the player exists and Character is inited.
		if (_state ==  (int)MogaInput.State.CONNECTION)
		{
			if (!GetInstance().MogaKeysBinded)
				bindMogaInput();
			
			this.mogaInputScript.enabled = true;
			
			if (playerScript != null)
			{	
				if (Character.GetInstance().inited)
				{
					Character.GetInstance().showMOGAslot(true);
					playerScript.pauseMenuScript.checkMOGAInput.enabled = true;
					playerScript.showActionButtons();
				}
			}
		}
		else if (_state == (int)MogaInput.State.NONE)
		{
			// Mirrors the connection branch in reverse. Any other state value updates only the
			// stored state, leaving input and UI as they were.
			this.mogaInputScript.enabled = false;

			if (playerScript != null)
			{
				if (Character.GetInstance().inited)
				{					 
					Character.GetInstance().showMOGAslot(false);
					playerScript.pauseMenuScript.checkMOGAInput.enabled = false;
					playerScript.showActionButtons();
				}
			}
		}		
	}

	/// Checks Moga product.
	private void OnMOGAProductEvent(String _product)
	{
		// Parsed with the same Convert.ToInt32 rules as the state event.
		int _value = Convert.ToInt32(_product);
		GetInstance().setMogaProduct(_value);
	}

	// Saves the game silently when the application is paused.
	void OnApplicationPause(bool _paused)
	{
		// Saves only on the pause transition, not on resume. It also needs loadedLevel to read -1
		// and the player, its pause menu and Character to all be ready.
		if (_paused == true && Application.loadedLevel == -1)
		{
			if (playerScript != null)
			{
				if (playerScript.pauseMenuScript != null)
				{
					if (Character.GetInstance().inited)
					{
						playerScript.pauseMenuScript.SaveGameSilent();
					}
				}
			}
		}
	}

	/// Stores Android bundle version code.
	private void OnAndroidBundleVersionCode(string _version)
	{
		// A non-integer string throws FormatException, and the previous value is kept.
		GetInstance().androidBundleVersionCode = Convert.ToInt32(_version);
	}

	/// Stores Android SDK release.
	private void OnAndroidSDKRelease(string _release)
	{
		GetInstance().androidSdkRelease = _release;
	}

	/// Marks the device as low on memory.
	private void OnLowMemoryRAM(string param)
	{
		// The argument is not read. Nothing in this file sets the flag back to false.
		GetInstance().lowMemoryRAM = true;
	}
}
