// Scene 1: the main menu. One object holds MainMenu and MainMenuBack; around it the camera and its
// two target points, the thief (with the trap and crossbow shown in its place for the other
// disciplines), the title, the five main buttons and the EZ GUI panels, each under its own
// UIPanelManager. The buttons are wired as the inspector would wire them; the main buttons change
// role in code (with a save, "Start Button" continues, "More Games Button" starts a new game and
// "Exit Button" goes back).
using UnityEngine;

public static partial class Scenes
{
	static void MainMenu()
	{
		GameObject root = Obj("MainMenu");
		MainMenu menu = root.AddComponent<MainMenu>();
		root.AddComponent<MainMenuBack>();
		menu.clickSFX = new AudioClip();

		// Camera, and the points it moves to for the name and discipline panels.
		menu.mainCamera = Obj("Main Camera", Obj("Camera Rig").transform).transform;
		menu.mainCamera.gameObject.AddComponent<Camera>();
		menu.mainCamera.localPosition = new Vector3(0f, 1f, -10f);
		menu.destCamPosName = Obj("Camera Name Point").transform;
		menu.destCamPosName.position = new Vector3(-0.77841f, 1.43245f, -9.272902f);
		menu.destCamDiscipline = Obj("Camera Discipline Point").transform;
		menu.destCamDiscipline.position = new Vector3(-1.2f, 1.3f, -8.5f);

		// The thief with its clips and materials; trap and crossbow stand in its place.
		menu.thief = Obj("Thief");
		menu.thief.transform.eulerAngles = new Vector3(0f, 215f, 0f);
		Animation thief = menu.thief.AddComponent<Animation>();
		thief.AddClip(new AnimationClip { length = 1f }, "idle1");
		thief.AddClip(new AnimationClip { length = 1f }, "crouch");
		menu.playerHead = Add<SkinnedMeshRenderer>("Thief Head", menu.thief.transform);
		menu.playerMaterial = new Material[] { new Material(Shader.Find("Mobile/Diffuse")), new Material(Shader.Find("Mobile/Diffuse")) };
		menu.trap = Obj("Trap");
		menu.trap.SetActiveRecursively(false);
		menu.crossbow = Obj("Crossbow");
		menu.crossbow.SetActiveRecursively(false);

		// Title bar and the main buttons (labels set in Awake).
		menu.titleButton = MenuButton("Title", null, null, "");
		menu.titleButton.Text = "Game title";
		menu.subTitleButton = MenuButton("Subtitle", null, null, "");
		menu.subTitleButton.Text = "Game subtitle";
		menu.startGameButton = MenuButton("Start Button", null, menu, "newGame");
		menu.helpGuideButton = MenuButton("Forums Button", null, menu, "showForums");
		menu.websiteButton = MenuButton("More Games Button", null, menu, "moreGames");
		menu.creditsButton = MenuButton("Credits Button", null, menu, "showCredits");
		menu.exitGameButton = MenuButton("Exit Button", null, menu, "exitGame");

		// Black backdrop behind the warning and the prompt.
		menu.panelBlack = Add<UIPanelManager>("Panel Black Manager");
		MenuPanel("Panel Black", menu.panelBlack);

		// Low-memory warning: its button's method is set in code.
		menu.panelWarning = Add<UIPanelManager>("Panel Warning Manager");
		Transform warning = MenuPanel("Panel Warning", menu.panelWarning);
		Add<SpriteText>("Warning Text", warning).Text = "Low memory";
		menu.panelWarningButton = MenuButton("Warning OK Button", warning, menu, "");
		MenuButton("Warning Close Button", warning, menu, "closePanelWarning");

		// Yes/no prompt: Yes's method is set in code for each question.
		menu.panelPrompt = Add<UIPanelManager>("Panel Prompt Manager");
		Transform prompt = MenuPanel("Panel Prompt", menu.panelPrompt);
		menu.promptText = Add<SpriteText>("Prompt Text", prompt);
		menu.promptButton = MenuButton("Yes Button", prompt, menu, "");
		MenuButton("No Button", prompt, menu, "closePanelPrompt");

		// Name and discipline panels share one manager.
		menu.panelName = Add<UIPanelManager>("Panel Name Manager");
		Transform name = MenuPanel("Panel Name", menu.panelName);
		menu.inputName = Add<UITextField>("Name Field", name);
		menu.touchToWrite = Add<SpriteText>("Touch To Write Text", name);
		menu.touchToWrite.Text = "Touch to write";
		// The field starts empty, so Next starts hidden until a name is typed.
		menu.nameNextButton = MenuButton("Next Button", name, menu, "startNewGame");
		menu.nameNextButton.Hide(true);
		MenuButton("Name Back Button", name, menu, "fromNameToMain");
		Transform disciplines = MenuPanel("Panel Disciplines", menu.panelName);
		menu.spriteTextDiscipline = new SpriteText[] {
			MenuButton("Shadows Button", disciplines, menu, "chooseShadows").spriteText,
			MenuButton("Traps Button", disciplines, menu, "chooseTraps").spriteText,
			MenuButton("Weapons Button", disciplines, menu, "chooseWeapons").spriteText };
		MenuButton("Play Button", disciplines, menu, "loadLevelNewGame").Text = "Play";
		MenuButton("Discipline Back Button", disciplines, menu, "fromDisciplineToName");

		// Description of the chosen discipline.
		menu.panelDisciplineDesc = Add<UIPanelManager>("Panel Discipline Desc Manager");
		Transform desc = MenuPanel("Panel Discipline Desc", menu.panelDisciplineDesc);
		menu.iconDiscipline = MenuButton("Discipline Icon", desc, null, "");
		menu.iconTitle = Add<SpriteText>("Discipline Title", desc);
		menu.iconDesc = Add<SpriteText>("Discipline Text", desc);
		menu.skillDesc = Add<SpriteText>("Discipline Skill Text", desc);
		menu.iconTexture = new Texture2D[3];
		for (int i = 0; i < 3; i++) menu.iconTexture[i] = new Texture2D(64, 64, TextureFormat.RGB24, false);

		// Fade and credits share one manager.
		menu.panelFade = Add<UIPanelManager>("Panel Fade Manager");
		Transform fade = MenuPanel("Panel Fade", menu.panelFade);
		menu.panelFadeContent = MenuButton("Fade Text", fade, null, "");
		Transform credits = MenuPanel("Panel Credits", menu.panelFade);
		Add<SpriteText>("Credits Text", credits).Text = "Credits";
		UIButton creditsClose = MenuButton("Credits Close Button", credits, menu, "hideCredits");

		// The fixed labels, from the general text table (Next, Close; the disciplines as the skill
		// panel names them).
		TranslationsManager labels = root.AddComponent<TranslationsManager>();
		labels.button = new[] { menu.nameNextButton, creditsClose };
		labels.buttonTranslationId = new[] { 47, 8 };
		labels.spriteText = menu.spriteTextDiscipline;
		labels.spriteTextTranslationId = new[] { 5, 6, 2 };
	}

	// A UIPanel of that name under its UIPanelManager (off screen until brought in).
	static Transform MenuPanel(string panelName, UIPanelManager manager)
	{
		return Add<UIPanel>(panelName, manager.transform).transform;
	}

	// A button with its label "<name> Label", calling method on script when tapped.
	static UIButton MenuButton(string name, Transform parent, MonoBehaviour script, string method)
	{
		UIButton b = Add<UIButton>(name, parent);
		b.spriteText = Add<SpriteText>(name + " Label", b.transform);
		b.scriptWithMethodToInvoke = script;
		b.methodToInvoke = method;
		return b;
	}
}
