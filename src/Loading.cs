/*
 * Runs the loading scene. It shows a caption and a random localized tip, then waits for unused
 * assets to be released. It then makes sure the main and optional patch expansion containers are
 * known, and loads the player asset bundle unless a player already exists. After that it restores
 * a save when asked, loads the target level's bundle and finally loads the level scene
 * asynchronously. The progress bar is split into stages: the player bundle fills 0 to 0.5, the
 * level bundle 0.5 to 0.75, and the scene load 0.75 to 1.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {

	public UnityEngine.GameObject ezGuiManager;
	public UIProgressBar progressBar;
	public SpriteText loadingText;
	public SpriteText tipText;
	public string[] englishTip;
	public string[] spanishTip;
	private AsyncOperation releaseMemory;

	/// <summary>
	/// Static, so it survives scene changes. Once set, loadPlayerBundle skips the download and
	/// reuses the existing player, parking it out of view with its script disabled.
	/// </summary>
	public static bool PlayerBundleLoaded = false;
	/// <summary>
	/// Holds the level ids whose bundle was already pulled in with LoadAll. mainProcess skips the
	/// download for these ids, and nothing ever removes an entry.
	/// </summary>
	private static System.Collections.Generic.List<int> loadedLevelBundles = new System.Collections.Generic.List<int>();

	private void Awake(){
		// Ids above OverWorld show a different loading caption than the first level.
		if(GameManager.levelToLoad > (int)GameManager.Scenes.OverWorld){
			loadingText.Text = Translations.GetInstance().getMainMenuText(9);
		}else{
			loadingText.Text = Translations.GetInstance().getMainMenuText(0);
		}
		
		// The index is drawn from englishTip's length and used for either array. So englishTip
		// must be non-empty, and spanishTip must be at least as long as englishTip.
		int index = Random.Range(0, englishTip.Length);

		if(Translations.GetInstance().getLanguage() == Translations.Language.spanish){
			tipText.Text = spanishTip[index];
		}else{ 
			tipText.Text = englishTip[index];
		}
	}
	
	
	private void Start(){
		progressBar.Value = 0f;
		
		
		// Favors background loading speed over frame rate while this scene runs.
		Application.backgroundLoadingPriority = ThreadPriority.High;
		
		// Both callOBB and mainProcess poll this operation before going on, so no bundle is
		// fetched while unused assets are still being released.
		releaseMemory = Resources.UnloadUnusedAssets();
		
		StartCoroutine(callOBB());
	}
	
	private IEnumerator callOBB(){
		while (!releaseMemory.isDone) {
			yield return null;
		}
		
		// Runs only after the asset unload has completed, so the memory it frees is reclaimed
		// before any bundle loads.
		System.GC.Collect();
		
		// With no main container recorded, a static Java method is asked to mount containers, once
		// with true and, for a patch, once with false. A false return shows the error text.
		// Loading only moves on once OnObbMainMounted or OnObbPatchMounted runs.
		if(GameManager.GetInstance().mainObbContainer == null){
			using(AndroidJavaClass jc = new AndroidJavaClass("com.melvofen.rogue.RogueMain")){
				
				bool mountQueued = jc.CallStatic<bool>("startMountObb", new object[] { true });
				
				if(!mountQueued){
					obbError();
				}
				
				if(GameManager.GetInstance().useObbPatch()){
					
					mountQueued = jc.CallStatic<bool>("startMountObb", new object[] { false });
					
					if(!mountQueued){
						obbError();
					}
				}
			}
		}else{
			// When the container paths are already known, the mount handlers are called directly
			// with the stored paths.
			OnObbMainMounted(GameManager.GetInstance().mainObbContainer);

			if(GameManager.GetInstance().useObbPatch()){
			
				if(GameManager.GetInstance().patchObbContainer != null){
					OnObbPatchMounted(GameManager.GetInstance().patchObbContainer);
				}else{
					// A patch is required but no patch path is stored, so the error is shown and
					// no bundle load starts.
					obbError();
				}	
			}
		}
	}
	
	/// <summary>
	/// Records the main container path and clears mainObb. Without a patch the player bundle load
	/// starts here; with a patch it is left to OnObbPatchMounted.
	/// </summary>
	private void OnObbMainMounted(string _obbContainer){
		
		GameManager.GetInstance().mainObbContainer = _obbContainer;
		
		GameManager.GetInstance().mainObb = null;
		
		if(!GameManager.GetInstance().useObbPatch()){
			 StartCoroutine(loadPlayerBundle());
		}
	}
	
	/// <summary>
	/// Records the patch container path and starts the player bundle load unconditionally. In the
	/// path shown here, it is only reached when useObbPatch is true.
	/// </summary>
	private void OnObbPatchMounted(string _obbContainer){
	
		GameManager.GetInstance().patchObbContainer = _obbContainer;
		
		GameManager.GetInstance().patchObb = null;
		
		StartCoroutine(loadPlayerBundle());
	}
	
	/// <summary>
	/// Shows the generic load-error caption plus a hint chosen by the device's Android release
	/// string. A null release string gets the default hint.
	/// </summary>
	public void obbError(){
	
		loadingText.Text = string.Empty;
		loadingText.Text = Translations.GetInstance().getText(129);
		tipText.Text = string.Empty;
		
		if( (GameManager.GetInstance().androidSdkRelease != null) && (GameManager.GetInstance().androidSdkRelease.Equals("4.4")) ){
			tipText.Text = Translations.GetInstance().getError(48);
		}else{
			tipText.Text = Translations.GetInstance().getError(46);
		}
	}
	
	private IEnumerator loadPlayerBundle(){
		
		// On the first visit the player bundle is downloaded and instantiated. On later visits the
		// earlier player still exists, so it is moved to y=1000, its script is disabled and its
		// state set to loading before mainProcess starts.
		if(!PlayerBundleLoaded){
			string finalPath = string.Empty;
			
			
			if(finalPath != null){
				finalPath = "file://" + GameManager.GetInstance().getObbContainer("pl.so") + "/pl.so";
				
				// LoadFromCacheOrDownload needs the cache system to be ready first.
				while (!Caching.ready){
					yield return null;
				}
				
				bool wasLoaded = false;
				
				// The cache is keyed by URL and getObbVersion, so a changed version number forces
				// a fresh copy.
				using(WWW www = WWW.LoadFromCacheOrDownload (finalPath, GameManager.GetInstance().getObbVersion())) {
					
					www.threadPriority = ThreadPriority.High;
					
					while (!www.isDone) {
						// The player bundle fills the first half of the bar; for example, a
						// download progress of 0.6 shows 0.3.
						progressBar.Value = www.progress/2f;
						yield return null;
					}
					
					if (!string.IsNullOrEmpty (www.error)) {
						wasLoaded = false;
						
						tipText.Text = string.Empty;
						tipText.Text = www.error;
						loadingText.Text = string.Empty;
						loadingText.Text = Translations.GetInstance().getText(129);
						
					}else{
						Destroy(ezGuiManager);
						
						AssetBundle bundle = www.assetBundle;

						// Waits for the asynchronous load of the Transform named Player. It then
						// instantiates it at the origin and renames it to drop the "(Clone)"
						// suffix.
						AssetBundleRequest request= bundle.LoadAsync("Player", typeof(Transform));
						yield return request;
						
						Transform playerInstance = (Transform)Instantiate(request.asset, Vector3.zero, Quaternion.identity);
						playerInstance.name = "Player";
						
						wasLoaded = true;
						
						// Unload(false) frees the bundle data but keeps the instantiated player
						// and the assets it uses.
						bundle.Unload(false);
					}	
				}

				// On a download error wasLoaded stays false. The flag is then not set, mainProcess
				// never starts, and the scene stays on the error text.
				if(wasLoaded){
					PlayerBundleLoaded = true;
					StartCoroutine(mainProcess());
				}
			}else{
				obbError();
			}
		}else{
			Destroy(ezGuiManager);
			GameManager.playerScript.pauseMenuScript.panelSaveGame.DismissImmediate();
			
			GameManager.playerTransform.position = new Vector3(0,1000,0);
			GameManager.playerScript.enabled = false;
			GameManager.playerScript.playerState = PlayerMain.state.loading;
			
			StartCoroutine(mainProcess());
		}
	}

	private IEnumerator mainProcess(){
		while (!releaseMemory.isDone) {
			yield return null;
		}
		
		progressBar.Value = 0.5f;
		
		bool canContinue = false;
		
		// A false LoadData shows lastSaveError, and an exception is swallowed. Either way
		// canContinue is false and the final else branch shows the error.
		if(GameManager.loadSaveGame){
			try{
				if(SaveGame.GetInstance().LoadData()){
					// loadSavedData replaces levelToLoad with the saved level, so the bundle and
					// scene chosen below come from the save.
					loadSavedData();
					canContinue = true;
				}else{
					tipText.text = GameManager.lastSaveError;
					canContinue = false;
				}
			
			}catch(System.Exception){
				canContinue = false;
			}
			
		}else{
			canContinue = true;
		}
		
		if(canContinue){
			loadingText.Text = string.Empty;
			
			if(GameManager.levelToLoad > (int)GameManager.Scenes.OverWorld){
				loadingText.Text = Translations.GetInstance().getMainMenuText(9);
			}else{
				loadingText.Text = Translations.GetInstance().getMainMenuText(0);
			}
			
			string loadres = string.Empty;
			
			loadres = "file://" + GameManager.GetInstance().getObbContainer(getLevelBundleName(GameManager.levelToLoad)+".so") + "/" + getLevelBundleName(GameManager.levelToLoad)+".so";
			
			if(!loadedLevelBundles.Contains(GameManager.levelToLoad)){
				using(WWW www = WWW.LoadFromCacheOrDownload (loadres, GameManager.GetInstance().getObbVersion())) {
					
					www.threadPriority = ThreadPriority.High;
					
					while (!www.isDone) {
						// The level bundle fills the third quarter of the bar; for example,
						// progress 0.4 shows 0.5 + 0.1 = 0.6.
						progressBar.Value = 0.5f + (www.progress*0.25f);
						yield return null;
					}
					
					if (!string.IsNullOrEmpty (www.error)) {						
						tipText.Text = string.Empty;
						tipText.Text = www.error;
						loadingText.Text = string.Empty;
						loadingText.Text = Translations.GetInstance().getText(129);
						
						Debug.LogError("Load error: " + loadres + ". Error: " + www.error);
						// Stops the coroutine here: the scene is not loaded and the id is not
						// recorded, so a later attempt downloads the bundle again.
						yield break;
						
					}else{
						
						if(ezGuiManager != null){
							Destroy(ezGuiManager);
						}
						
						// Pulls every asset of the bundle into memory; the bundle is never
						// unloaded afterwards.
						www.assetBundle.LoadAll();

						loadedLevelBundles.Add(GameManager.levelToLoad);
					}	
				}
			}
			
			
			progressBar.Value = 0.75f;
			
			AsyncOperation asyncLoading = Application.LoadLevelAsync(getLevelString(GameManager.levelToLoad));
			while (!asyncLoading.isDone) {
				// The scene load fills the last quarter; for example, progress 0.5 shows 0.875.
				progressBar.Value = 0.75f + (asyncLoading.progress*0.25f);
				yield return null;
			}
			
		}else{
			loadingText.Text = string.Empty;
			tipText.Text = string.Empty;
			loadingText.Text = Translations.GetInstance().getText(129);
			tipText.Text = GameManager.lastSaveError;
		}
	}
	
	/// <summary>
	/// Copies SaveGame.loadedData into the Character singleton and into levelToLoad. It relies on a
	/// successful LoadData having just filled that data.
	/// </summary>
	private void loadSavedData(){
		protosave.SaveData saveElement = SaveGame.GetInstance().loadedData;
		
		GameManager.levelToLoad = saveElement.currentLevel;
		
		Character character = Character.GetInstance();
		
		character.name = saveElement.name;
		character.experience = saveElement.experience;
		character.level = saveElement.level;
		character.skillPoints = saveElement.skillPoints;
		character.fastDeactivateTraps = saveElement.fastDeactivateTraps;
		
		character.maxHealth = saveElement.maxHealth;
		character.health = saveElement.health;
		
		character.strength = saveElement.strength;
		character.dexterity = saveElement.dexterity;
		character.resistance = saveElement.resistance;
		character.curseResistance = saveElement.curseResistance;
		
		character.setColor(saveElement.color);
	}
	
	/// <summary>
	/// Maps a level id to its bundle file name; unknown ids fall back to OverWorld.
	/// </summary>
	private string getLevelBundleName(int id){
		// A new level needs a case both here and in getLevelString, or it silently falls back to
		// OverWorld in both.
		string ret = string.Empty;
		switch(id){
			default:
			case (int)GameManager.Scenes.OverWorld:
				ret = "sw";
				break;
			case (int)GameManager.Scenes.Cave:
				ret = "sc";
				break;
			case (int)GameManager.Scenes.Dungeon:
				ret = "sd";
				break;
			case (int)GameManager.Scenes.Temple:
				ret = "st";
				break;
			case (int)GameManager.Scenes.FinalBoss:
				ret = "sl";
				break;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Maps a level id to its scene name, with the same fallback to OverWorld as getLevelBundleName.
	/// </summary>
	private string getLevelString(int id){
		string ret = string.Empty;
		switch(id){
			default:
			case (int)GameManager.Scenes.OverWorld:
				ret = "newScene2";
				break;
			case (int)GameManager.Scenes.Cave:
				ret = "cave_scene";
				break;
			case (int)GameManager.Scenes.Dungeon:
				ret = "Scene1";
				break;
			case (int)GameManager.Scenes.Temple:
				ret = "temple_silence";
				break;
			case (int)GameManager.Scenes.FinalBoss:
				ret = "lastlevel";
				break;
		}
		
		return ret;
	}
}
