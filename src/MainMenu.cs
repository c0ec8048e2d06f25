/*
 * Runs the main menu. It translates the buttons, fades in, and then routes presses through methods
 * that the UI buttons call by name through methodToInvoke. Starting a game either offers continue
 * or new when a save file exists, or goes to name entry and then to a discipline picker. The
 * picker sets GameManager.initialDiscipline and switches the 3D preview between thief, trap and
 * crossbow. Update eases the camera toward destCamPos, and enabled is toggled so it runs only
 * while the camera moves. Both kinds of game end in loadWithDelay, which loads build index 2.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour {

	//Panel Warning
	public UIPanelManager panelWarning;
	public UIButton panelWarningButton;
	
	public SpriteText touchToWrite;
	public UIButton nameNextButton;
	
	//Panel Black
	public UIPanelManager panelBlack;
	
	//Panel Prompt
	public UIPanelManager panelPrompt;
	public SpriteText promptText;
	public UIButton promptButton;
	
	//Thief, Trap & crossbow
	public GameObject thief;
	public GameObject trap;
	public GameObject crossbow;
	
	//Audio
	public AudioClip clickSFX;
	
	//Panel Disciplines
	public SpriteText skillDesc;
	public SpriteText iconTitle;
	public SpriteText iconDesc;
	public UIButton iconDiscipline;
	public Texture2D[] iconTexture;
	public SpriteText[] spriteTextDiscipline;
	
	//MaterialPlayer
	public SkinnedMeshRenderer playerHead;
	public Material[] playerMaterial;
	

	public Transform mainCamera;
	
	private Transform destCamPos;
	public Transform destCamPosName;
	public Transform destCamDiscipline;
	
	//Panel Disciplines Desc
	public UIPanelManager panelDisciplineDesc;
	
	//Panel Name
	public UIPanelManager panelName;
	public UITextField inputName;
	
	
	//Panel fade
	public UIPanelManager panelFade;
	public UIButton panelFadeContent;
	
	//Main buttons
	public UIButton startGameButton;
	public UIButton helpGuideButton;
	public UIButton websiteButton;
	public UIButton creditsButton;
	public UIButton exitGameButton;
	
	
	//Bar top text
	public UIButton titleButton;
	public UIButton subTitleButton;
	
	
	//Color
	private Color glowColor = new Color(0.745f, 0.666f, 0.313f, 1f);
	private Color whiteAlphaColor = new Color(1f,1f,1f,0f);
	
	//Shaders
	private Shader transparentBumpedDiffuse;
	private Shader mobileBumpedDiffuse;
	
	//Main cam local position
	private Vector3 cameraNameLocalPosition;
	
	//Main menu back script
	private MainMenuBack mainMenuBackScript;
	
	//Playable
	private bool isReady;
	
	/// <summary>
	/// Switches every player material between the cached transparent shader at alpha 0.6 and the
	/// opaque mobile shader at alpha 1. The head renderer is hidden while the player is
	/// transparent.
	/// </summary>
	private void makePlayerTransparent(bool _transparent){

		foreach(Material material in playerMaterial){
			
			if(_transparent){
				material.shader = transparentBumpedDiffuse;
				material.SetColor("_Color", new Color(1f,1f,1f,0.6f));
				
			}else{
				material.shader = mobileBumpedDiffuse;
				material.SetColor("_Color", new Color(1f,1f,1f,1f));
			}
		}
		
		if(_transparent){
			playerHead.enabled = false;
		}else{
			playerHead.enabled = true;
		}
	}
	
	private void Awake(){
				
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		//Change camera
		destCamPos = destCamPosName;
		
		//Main buttons
		startGameButton.Text = Translations.GetInstance().getMainMenuText(1);
		helpGuideButton.Text = Translations.GetInstance().getMainMenuText(2);
		websiteButton.Text = Translations.GetInstance().getMainMenuText(3);
		creditsButton.Text = Translations.GetInstance().getMainMenuText(4);
		exitGameButton.Text = Translations.GetInstance().getMainMenuText(5);
		
		//Shader caching
		transparentBumpedDiffuse = Shader.Find("Transparent/Diffuse");
		mobileBumpedDiffuse = Shader.Find("Mobile/Diffuse");
		
		makePlayerTransparent(false);
		
		// Compiles the loaded shaders up front so their first use does not stall a frame.
		Shader.WarmupAllShaders();
	}

	private void Start () {
		mainMenuBackScript = GetComponent<MainMenuBack>();
		
		//Panel Fade
		panelFadeContent.Text = Translations.GetInstance().getText(69);
		// The fade panel is shown instantly. fadeOut dismisses it at the end of the frame and sets
		// isReady half a second later.
		panelFade.BringInImmediate("Panel Fade");
		StartCoroutine("fadeOut");

		// Disabling the component stops Update, so the camera stays put until a screen change
		// enables it.
		enabled = false;
		
		inputName.AddValueChangedDelegate(ValidateNameDelegate);
	}
	
	private void showPanelWarning(){
		playClickSFX();
		panelBlack.BringIn("Panel Black");
		panelWarning.BringIn("Panel Warning");
	}
	
	/// <summary>
	/// Shows the next button only when the trimmed name is non-empty, so a name made only of spaces
	/// counts as empty, the same check startNewGame makes.
	/// </summary>
	private void ValidateNameDelegate(IUIObject obj){
		if (obj == inputName){
			if(inputName.Content.Trim().Length > 0){
				touchToWrite.Hide(true);
				nameNextButton.Hide(false);
			}else{
				touchToWrite.Hide(false);
				nameNextButton.Hide(true);
			}
		}		
	}
	
	private IEnumerator fadeOut(){
		yield return new WaitForEndOfFrame();
		panelFade.Dismiss();
		yield return new WaitForSeconds(.5f);
		isReady = true;
	}

	/// <summary>
	/// The save file is deleted before loading, so the next visit to the menu offers no continue
	/// option.
	/// </summary>
	public void loadLevelNewGame(){
		playClickSFX();
		GameManager.loadSaveGame = false;
		
		GameManager.levelToLoad = (int)GameManager.Scenes.OverWorld;
		
		if(System.IO.File.Exists(GameManager.getSaveFilePath())){
			System.IO.File.Delete(GameManager.getSaveFilePath());
		}
		
		loadLevel();
	}
	
	public void newGameYes(){
		closePanelPromptImmediate();
		clickOnNewGame();
	}
	
	/// <summary>
	/// Sets the prompt text and the method name its button will call. Ids 1, 2 and 3 lead to new
	/// game, forums and exit, and any other id acts like 1.
	/// </summary>
	private void showPanelPrompt(int id){
		promptText.Text = string.Empty;
		 
		switch(id){
			default:
			case 1:
				promptText.Text = Translations.GetInstance().getMainMenuText(29);
				promptButton.methodToInvoke = "newGameYes";
				break;
			case 2:
				promptText.Text = Translations.GetInstance().getMainMenuText(30);
				promptButton.methodToInvoke = "showForumsYes";
				break;
			case 3:
				promptText.Text = Translations.GetInstance().getMainMenuText(40);
				promptButton.methodToInvoke = "exitGameYes";
				break;
		}
		
		panelBlack.BringIn("Panel Black");
		panelPrompt.BringIn("Panel Prompt");
	}
	
	public void closePanelWarning(){
		playClickSFX();
		panelWarning.Dismiss();
		panelBlack.Dismiss();
	}
	
	public void closePanelPrompt(){
		playClickSFX();
		panelPrompt.Dismiss();
		panelBlack.Dismiss();
	}
	
	private void closePanelPromptImmediate(){
		playClickSFX();
		panelPrompt.DismissImmediate();
		panelBlack.DismissImmediate();
	}
	
	/// <summary>
	/// Private methods such as continueOrNewGame, showForums, showCredits and exitGameYes are still
	/// reached by name through a button's methodToInvoke, so renaming any of them breaks its
	/// button.
	/// </summary>
	public void continueGame(){
		playClickSFX();
		GameManager.loadSaveGame = true;
		
		// The level is set to OverWorld here; the loading scene replaces it with the saved level after a
		// successful restore.
		GameManager.levelToLoad = (int)GameManager.Scenes.OverWorld;
		
		loadLevel();
	}
	
	/// <summary>
	/// The discipline and name panels are removed instantly before the fade begins.
	/// </summary>
	private void loadLevel(){
		panelDisciplineDesc.DismissImmediate();
		panelName.DismissImmediate();
		StartCoroutine("loadWithDelay");
	}
	
	/// <summary>
	/// The fade gets half a second to come in, then the player materials are set opaque again
	/// before the scene changes.
	/// </summary>
	private IEnumerator loadWithDelay(){
		panelFadeContent.Text = string.Empty;
		
		panelFade.BringIn("Panel Fade");
		
		yield return new WaitForSeconds(.5f);
		
		makePlayerTransparent(false);
		
		Application.LoadLevel(2);
	}
	
	private void showForums(){
		playClickSFX();
		showPanelPrompt(2);
	}
	
	private void showForumsYes(){
		closePanelPromptImmediate();
		Application.OpenURL("http://forums.studio.example");
	}
	
	private void moreGames(){
		playClickSFX();
		Application.OpenURL("https://play.google.com/store/search?q=pub:ExampleStudio");
	}
	
	public void exitGame(){
		playClickSFX();
		showPanelPrompt(3);
	}
	
	private void exitGameYes(){
		promptButton.methodToInvoke = string.Empty;
		Application.Quit();
	}
	
	/// <summary>
	/// With lowMemoryRAM a warning comes first, and its button is pointed at the step that would
	/// otherwise run at once. Without it, the step is picked right away by whether a save file
	/// exists.
	/// </summary>
	public void newGame(){
		
		if(GameManager.GetInstance().lowMemoryRAM){
			showPanelWarning();
			
			if(System.IO.File.Exists(GameManager.getSaveFilePath())){
				panelWarningButton.methodToInvoke = "continueOrNewGame";
			}else{
				panelWarningButton.methodToInvoke = "chooseNewGame";
			}
		}else{
			if(System.IO.File.Exists(GameManager.getSaveFilePath())){
				continueOrNewGame();
			}else{
				chooseNewGame();
			}
		}
	}
	
	/// <summary>
	/// Closes the warning if it is showing. When a save exists, prompt 1 must confirm before
	/// starting over, since loadLevelNewGame deletes that save.
	/// </summary>
	private void chooseNewGame(){
		playClickSFX();
		
		if(panelWarning.CurrentPanel != null){
			panelWarning.Dismiss();
			panelBlack.Dismiss();
		}
		
		if(System.IO.File.Exists(GameManager.getSaveFilePath())){
			showPanelPrompt(1);
		}else{
			clickOnNewGame();
		}
	}
	
	/// <summary>
	/// Hides the title and enables Update so the camera moves toward destCamPos. The name panel
	/// then follows after two seconds.
	/// </summary>
	private void clickOnNewGame(){
		titleButton.Hide(true);
		subTitleButton.Hide(true);
		enabled = true;
		
		StartCoroutine("showPanelName");
	}
	
	private void playClickSFX(){
		if(isReady){
			AudioSource.PlayClipAtPoint(clickSFX, Vector3.zero, GameManager.calcVolume(0.8f));
		}
	}
	
	public void hideCredits(){
		mainMenuBackScript.currentMenu = 0;
		playClickSFX();
		panelFade.Dismiss();
	}
	
	private void showCredits(){
		mainMenuBackScript.currentMenu = 1;
		playClickSFX();
		panelFade.BringIn("Panel Credits");
	}
	
	/// <summary>
	/// Puts back the five main button texts and targets that continueOrNewGame replaced. The help
	/// and credits buttons also get this script back as their target, because continueOrNewGame set
	/// it to null.
	/// </summary>
	public void restoreMainMenu(){
		mainMenuBackScript.currentMenu = 0;
		playClickSFX();
		
		startGameButton.Text = Translations.GetInstance().getMainMenuText(1);
		startGameButton.methodToInvoke = "newGame";
		helpGuideButton.Text = Translations.GetInstance().getMainMenuText(2);
		helpGuideButton.methodToInvoke = "showForums";
		helpGuideButton.scriptWithMethodToInvoke = this;
		websiteButton.Text = Translations.GetInstance().getMainMenuText(3);
		websiteButton.methodToInvoke = "moreGames";
		creditsButton.Text = Translations.GetInstance().getMainMenuText(4);
		creditsButton.methodToInvoke = "showCredits";
		creditsButton.scriptWithMethodToInvoke = this;
		exitGameButton.Text = Translations.GetInstance().getMainMenuText(5);
		exitGameButton.methodToInvoke = "exitGame";
	}
	
	/// <summary>
	/// Same as restoreMainMenu but without the click sound; fromNameToMain uses it after playing
	/// its own click.
	/// </summary>
	public void restoreMainMenuSilent(){
		mainMenuBackScript.currentMenu = 0;
		
		startGameButton.Text = Translations.GetInstance().getMainMenuText(1);
		startGameButton.methodToInvoke = "newGame";
		helpGuideButton.Text = Translations.GetInstance().getMainMenuText(2);
		helpGuideButton.methodToInvoke = "showForums";
		helpGuideButton.scriptWithMethodToInvoke = this;
		websiteButton.Text = Translations.GetInstance().getMainMenuText(3);
		websiteButton.methodToInvoke = "moreGames";
		creditsButton.Text = Translations.GetInstance().getMainMenuText(4);
		creditsButton.methodToInvoke = "showCredits";
		creditsButton.scriptWithMethodToInvoke = this;
		exitGameButton.Text = Translations.GetInstance().getMainMenuText(5);
		exitGameButton.methodToInvoke = "exitGame";
	}
	
	/// <summary>
	/// Reuses the main buttons as a continue-or-new screen. The first button continues, the third
	/// chooses a new game and the last goes back; the second and fourth are blanked and lose their
	/// target.
	/// </summary>
	private void continueOrNewGame(){
		mainMenuBackScript.currentMenu = 2;
		playClickSFX();
		
		if(panelWarning.CurrentPanel != null){
			panelWarning.Dismiss();
			panelBlack.Dismiss();
		}
		
		startGameButton.Text = Translations.GetInstance().getMainMenuText(6);
		startGameButton.methodToInvoke = "continueGame";
		helpGuideButton.Text = string.Empty;
		helpGuideButton.methodToInvoke = string.Empty;
		helpGuideButton.scriptWithMethodToInvoke = null;
		websiteButton.Text = Translations.GetInstance().getMainMenuText(7);
		websiteButton.methodToInvoke = "chooseNewGame";
		creditsButton.Text = string.Empty;
		creditsButton.methodToInvoke = string.Empty;
		creditsButton.scriptWithMethodToInvoke = null;
		exitGameButton.Text = Translations.GetInstance().getMainMenuText(8);
		exitGameButton.methodToInvoke = "restoreMainMenu";
	}
	
	
	
	/// <summary>
	/// Disables Update again once the panel is up, after the camera has had two seconds to approach
	/// destCamPosName.
	/// </summary>
	private IEnumerator showPanelName(){
		mainMenuBackScript.currentMenu = 3;
		
		yield return new WaitForSeconds(2f);
		
		panelName.BringIn("Panel Name");
		
		// Pre-fills the field with the last name stored by startNewGame.
		if(PreviewLabs.PlayerPrefs.HasKey("DEFAULTNAME")){
			inputName.Text = PreviewLabs.PlayerPrefs.GetString("DEFAULTNAME");	
		}else{
			inputName.Text = string.Empty;
		}
		
		enabled = false;
	}
	
	/// <summary>
	/// Same as showPanelName, but with no delay and an immediate panel transition.
	/// </summary>
	private void showPanelNameNow(){
		mainMenuBackScript.currentMenu = 3;
		
		panelName.BringInImmediate("Panel Name");
		
		if(PreviewLabs.PlayerPrefs.HasKey("DEFAULTNAME")){
			inputName.Text = PreviewLabs.PlayerPrefs.GetString("DEFAULTNAME");	
		}else{
			inputName.Text = string.Empty;
		}
		
		enabled = false;
	}
	
	private void Update () {
		// Each frame the camera covers a Time.deltaTime fraction of the remaining distance, so it
		// slows as it arrives. At 60 fps that is about 1.7% per frame.
		mainCamera.position = Vector3.Lerp(mainCamera.position, destCamPos.position, Time.deltaTime);
	}
	
	/// <summary>
	/// Ignores blank names. Otherwise it stores the name on Character and as the default, moves the
	/// camera to the discipline view and shows the disciplines; showDefaultDiscipline then selects
	/// shadows after 2.5 seconds.
	/// </summary>
	public void startNewGame(){
		playClickSFX();
		string pName = inputName.Content.Trim();
		
		if(pName.Length < 1){
			return;
		}
		
		panelName.Dismiss();
		
		Character.GetInstance().name = pName;
		
		PreviewLabs.PlayerPrefs.SetString("DEFAULTNAME", pName);
		// Writes the stored default name out immediately.
		PreviewLabs.PlayerPrefs.Flush();
		
		destCamPos = destCamDiscipline;
		
		mainMenuBackScript.currentMenu = 4;
		
		enabled = true;
		thief.transform.eulerAngles = new Vector3(0, 280, 0);
		
		panelName.BringIn("Panel Disciplines");
		StartCoroutine(showDefaultDiscipline());
	}
	
	/// <summary>
	/// StopAllCoroutines cancels a pending showPanelName, so the name panel does not reappear after
	/// going back.
	/// </summary>
	public void fromNameToMain(){
		playClickSFX();
		StopAllCoroutines();
		titleButton.Hide(false);
		subTitleButton.Hide(false);
		restoreMainMenuSilent();
		destCamPos = destCamPosName;
		mainCamera.localPosition = new Vector3(0,1,-10);
		panelName.DismissImmediate();
	}
	
	/// <summary>
	/// Clears initialDiscipline so the next choose call is not skipped by its early return. It also
	/// fades all labels out and restores the opaque, idle thief preview.
	/// </summary>
	public void fromDisciplineToName(){
		playClickSFX();
		StopAllCoroutines();
		destCamPos = destCamDiscipline;
		
		GameManager.initialDiscipline = ItemManager.ItemName.none;
		panelName.DismissImmediate();
		panelDisciplineDesc.DismissImmediate();
		for(int i = 0 ; i < spriteTextDiscipline.Length; i++){
			spriteTextDiscipline[i].SetColor(whiteAlphaColor);
		}
		
		crossbow.SetActiveRecursively(false);
		trap.SetActiveRecursively(false);
		thief.SetActiveRecursively(true);
		thief.transform.eulerAngles = new Vector3(0, 215, 0);
		makePlayerTransparent(false);
		thief.animation.CrossFade("idle1");
		showPanelNameNow();
		
		mainCamera.localPosition = new Vector3(-0.77841f, 1.43245f, -9.272902f);		
	}
	
	private IEnumerator showDefaultDiscipline(){
		yield return new WaitForSeconds(2.5f);
		// Stops camera movement before the first discipline is picked.
		enabled = false;
		chooseShadows();
	}
	
	private void showDisciplineShadows(){
		panelDisciplineDesc.BringIn("Panel Discipline Desc");
		StartCoroutine("disciplineShadows");
	}
	
	/// <summary>
	/// Loops as long as it is not stopped: 1 s wait, 8 s transparent crouch, 5 s opaque idle, then
	/// showDisciplineShadows starts it again. It is started by name so that StopCoroutine with the
	/// same string can end it.
	/// </summary>
	private IEnumerator disciplineShadows(){
		yield return new WaitForSeconds(1f);
		makePlayerTransparent(true);
		thief.animation.CrossFade("crouch");
		yield return new WaitForSeconds(8f);
		makePlayerTransparent(false);
		thief.animation.CrossFade("idle1");
		yield return new WaitForSeconds(5f);
		showDisciplineShadows();
	}
	
	/// <summary>
	/// Returns early when Vanish is already selected, so repeated presses do not restart the
	/// preview. Each choose method lights its own label, sets the matching icon and texts, and
	/// activates one of the three preview objects.
	/// </summary>
	public void chooseShadows(){
		if(GameManager.initialDiscipline == ItemManager.ItemName.Vanish){
			return;
		}
		
		playClickSFX();
		
		GameManager.initialDiscipline = ItemManager.ItemName.Vanish;
		
		iconTitle.Text = string.Empty;
		iconDesc.Text = string.Empty;
		skillDesc.Text = string.Empty;
		iconTitle.Text = Translations.GetInstance().getText(54);
		iconDesc.Text = Translations.GetInstance().getText(57);
		skillDesc.Text = Translations.GetInstance().getText(60);
		
		spriteTextDiscipline[0].SetColor(glowColor);
		spriteTextDiscipline[1].SetColor(Color.white);
		spriteTextDiscipline[2].SetColor(Color.white);
		
		iconDiscipline.SetTexture(iconTexture[0]);
		
		// Stops any running cycle before showDisciplineShadows starts a new one.
		StopCoroutine("disciplineShadows");
		
		makePlayerTransparent(false);
		
		thief.animation.CrossFade("idle1");
		
		crossbow.SetActiveRecursively(false);
		trap.SetActiveRecursively(false);
		thief.SetActiveRecursively(true);
		showDisciplineShadows();

		panelDisciplineDesc.BringIn("Panel Discipline Desc");
	}
	
	public void chooseTraps(){
		
		if(GameManager.initialDiscipline == ItemManager.ItemName.DamageTrap){
			return;
		}
		
		playClickSFX();
		
		GameManager.initialDiscipline = ItemManager.ItemName.DamageTrap;
		
		iconTitle.Text = string.Empty;
		iconDesc.Text = string.Empty;
		skillDesc.Text = string.Empty;
		iconTitle.Text = Translations.GetInstance().getText(55);
		iconDesc.Text = Translations.GetInstance().getText(58);
		skillDesc.Text = Translations.GetInstance().getText(61);
		
		spriteTextDiscipline[0].SetColor(Color.white);
		spriteTextDiscipline[1].SetColor(glowColor);
		spriteTextDiscipline[2].SetColor(Color.white);
		
		iconDiscipline.SetTexture(iconTexture[1]);
		
		// Ends the shadows cycle, which would otherwise keep toggling the thief's materials and
		// animation.
		StopCoroutine("disciplineShadows");
		
		thief.SetActiveRecursively(false);
		crossbow.SetActiveRecursively(false);
		trap.SetActiveRecursively(true);

		panelDisciplineDesc.BringIn("Panel Discipline Desc");
	}
	
	public void chooseWeapons(){
		
		if(GameManager.initialDiscipline == ItemManager.ItemName.CrossbowWeapon){
			return;
		}
		
		playClickSFX();
		
		GameManager.initialDiscipline = ItemManager.ItemName.CrossbowWeapon;
		
		iconTitle.Text = string.Empty;
		iconDesc.Text = string.Empty;
		skillDesc.Text = string.Empty;
		iconTitle.Text = Translations.GetInstance().getText(56);
		iconDesc.Text = Translations.GetInstance().getText(59);
		skillDesc.Text = Translations.GetInstance().getText(62);
		
		spriteTextDiscipline[0].SetColor(Color.white);
		spriteTextDiscipline[1].SetColor(Color.white);
		spriteTextDiscipline[2].SetColor(glowColor);
		
		iconDiscipline.SetTexture(iconTexture[2]);
		
		StopCoroutine("disciplineShadows");
		
		thief.SetActiveRecursively(false);
		trap.SetActiveRecursively(false);
		crossbow.SetActiveRecursively(true);

		panelDisciplineDesc.BringIn("Panel Discipline Desc");
	}
}
