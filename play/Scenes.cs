// The game's scenes as the scene files would hold them: the objects, names, tags, layers and
// inspector fields that the scripts look up, with placeholder texts and blank art. Register() hands
// each scene's builder to the engine stand-in; Start() loads scene 0, as the phone does.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		PhysicsLayers();
		Host.RegisterScene(0, "Preload", Preload);
		Host.RegisterScene(1, "MainMenu", MainMenu);
		Host.RegisterScene(2, "Loading", Loading);
		Host.RegisterScene(4, "newScene2", Level4);
		Host.RegisterBundleScene("sw.so", "newScene2");
		Host.RegisterScene(5, "cave_scene", Level5);
		Host.RegisterBundleScene("sc.so", "cave_scene");
		Host.RegisterScene(6, "Scene1", Level6);
		Host.RegisterBundleScene("sd.so", "Scene1");
		Host.RegisterScene(7, "temple_silence", Level7);
		Host.RegisterBundleScene("st.so", "temple_silence");
		Host.RegisterScene(8, "lastlevel", Level8);
		Host.RegisterBundleScene("sl.so", "lastlevel");
		Host.RegisterBundle("pl.so", "Player", PlayerPrefab());
		Host.RegisterBundle("sd.so", "Watchtower Ruins", WatchtowerRuins());
	}

	// What the phone does when the game is started: scene 0 is loaded.
	public static void Start()
	{
		Register();
		Application.LoadLevel(0);
		Host.Step();
	}

	// ---- helpers for the builders ----

	public static GameObject Obj(string name, Transform parent = null)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		return g;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	// ---- scene 0: start-up check ----

	static void Preload()
	{
		GameObject manager = Obj("GameManager");
		MogaInput moga = manager.AddComponent<MogaInput>();
		moga.enabled = false;
		manager.AddComponent<GameManager>().mogaInputScript = moga;
		TranslationsObject();
		Obj("AdC").AddComponent<AdC>();
		GameObject preload = Obj("Preload");
		preload.AddComponent<Preload>().spriteText = Add<SpriteText>("Preload Text", preload.transform);
	}

	// ---- translations: placeholder texts, as long as the tables the code reads ----

	// Text ids whose text has a %STRING marker (getTextReplaced, or a replacement handed in).
	static readonly int[] textsReplaced = { 52, 53, 68, 71, 95, 101, 102, 103, 104, 105, 106, 107, 167, 168, 169, 172 };
	static readonly int[] errorsReplaced = { 32, 33 };

	static void TranslationsObject()
	{
		Translations t = Obj("Translations").AddComponent<Translations>();
		t.englishText = Texts("Text", 183, textsReplaced);
		t.spanishText = Texts("Texto", 183, textsReplaced);
		t.englishMainMenu = Texts("Menu", 42, null);
		t.spanishMainMenu = Texts("Menú", 42, null);
		t.errorEng = Texts("Error", 49, errorsReplaced);
		t.errorEsp = Texts("Error es", 49, errorsReplaced);
		t.englishWeaponTitle = Texts("Weapon", 100, null);
		t.spanishWeaponTitle = Texts("Arma", 100, null);
		t.englishItemTitle = Texts("Item", 100, null);
		t.spanishItemTitle = Texts("Objeto", 100, null);
		t.englishItemDesc = Texts("Item desc", 100, null);
		t.spanishItemDesc = Texts("Objeto desc", 100, null);
		t.questTitleEng = Texts("Quest", 100, null);
		t.questTitleEsp = Texts("Misión", 100, null);
		t.questDescEng = Texts("Quest desc", 100, null);
		t.questDescEsp = Texts("Misión desc", 100, null);
		t.conversationEng = Texts("Talk", 300, null);
		t.conversationEsp = Texts("Charla", 300, null);
		t.npcNameEng = Texts("Name", 100, null);
		t.npcNameEsp = Texts("Nombre", 100, null);
		t.spellTitleEng = Texts("Spell", 100, null);
		t.spellTitleEsp = Texts("Hechizo", 100, null);
		t.spellDescEng = Texts("Spell desc", 100, null);
		t.spellDescEsp = Texts("Hechizo desc", 100, null);
	}

	static string[] Texts(string label, int count, int[] replaced)
	{
		List<int> marked = new List<int>(replaced ?? new int[0]);
		string[] texts = new string[count];
		for (int i = 0; i < count; i++) texts[i] = label + " " + i + (marked.Contains(i) ? " %STRING" : "");
		return texts;
	}
}
