/*
 * Sets each label to the translated text whose id is at the same index, with every hyphen removed.
 */
using UnityEngine;

public class TranslateLabels : MonoBehaviour {
	public SpriteText[] label;
	
	public int[] translation;
	
	void Awake() {
		for (int i=0; i<label.Length; i++) {
			label[i].Text = Translations.GetInstance().getText(translation[i]).Replace("-",string.Empty);
		}
	}
}
