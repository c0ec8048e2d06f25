// Scene 2: the loading scene.
using UnityEngine;

public static partial class Scenes
{
	// The loading screen's own EZ GUI manager, which Loading destroys before the player (which
	// brings its own "EZGUI UIManager") is made; the bar and the texts, and the object running
	// Loading, named as the Android side's OnObbMainMounted looks it up.
	static void Loading()
	{
		GameObject gui = Obj("Loading GUI");
		gui.AddComponent<UIManager>();

		Loading loading = Obj("Loading").AddComponent<Loading>();
		loading.ezGuiManager = gui;
		loading.progressBar = Add<UIProgressBar>("Loading Progress Bar");
		loading.loadingText = Add<SpriteText>("Loading Text");
		loading.tipText = Add<SpriteText>("Tip Text");
		loading.englishTip = Texts("Tip", 8, null);
		loading.spanishTip = Texts("Consejo", 8, null);
	}
}
