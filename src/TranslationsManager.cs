/*
 * On Awake, sets each UIButton and SpriteText to the translated text whose id sits at the same
 * index in its matching id array.
 */
using UnityEngine;

public class TranslationsManager : MonoBehaviour {

	public UIButton[] button;
	public int[] buttonTranslationId;
	public SpriteText[] spriteText;
	public int[] spriteTextTranslationId;
	
	void Awake() {
		for (int i=0; i<button.Length; i++) {
			button[i].Text = Translations.GetInstance().getText(buttonTranslationId[i]);
		}
		for (int i=0; i<spriteText.Length; i++) {
			spriteText[i].Text = Translations.GetInstance().getText(spriteTextTranslationId[i]);
		}
	}
}
