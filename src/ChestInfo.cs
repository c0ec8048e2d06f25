/*
 * Keeps a chest's open and looted state in sync with the character's saved chest record and with
 * its animation. openChest plays the opening, records the chest and shows its loot after a delay.
 * openChestOnLoad and putChestClosedState jump a clip to its end.
 */
using UnityEngine;
using System.Collections;

public class ChestInfo : MonoBehaviour {

	public TouchLoot touchableLoot;
	public Animation chestAnimation;
	public SphereCollider openAction;
	public bool requireKey = true;
	[HideInInspector]
	public bool chestLooted = false;
	[HideInInspector]
	public bool chestOpened = false;
	
	private int chestId;
	
	void Awake () {
		// The id is the second space-separated word of the object name, so "Chest 12" gives 12. A
		// name without a second word, or with a non-number there, throws here.
		string[] chestName = transform.name.Split(' ');
		chestId = int.Parse(chestName[1]);
	}
	
	void Start () {
		if(!chestOpened) putChestClosedState();
	}
	
	public void updateChest(bool _chestLooted = false, bool _updateChestInfo = true){
		chestOpened = true;
		chestLooted = _chestLooted;
		if(openAction!=null) openAction.enabled = false;
		// A looted chest hides its loot and clears the player's chest reference. An unlooted one
		// has its loot defined first if needed, so the saved record holds the items.
		if(chestLooted) {
			touchableLoot.gameObject.SetActiveRecursively(false);
			GameManager.playerScript.chestInfoScript = null;
			if(_updateChestInfo) Character.GetInstance().updateChestInfo(chestId, _chestLooted, null);
		} else {
			if(_updateChestInfo){
				if(!touchableLoot.itemsDefined){
					touchableLoot.autoDefineLoot();
				}
				Character.GetInstance().updateChestInfo(chestId, _chestLooted, touchableLoot.itemLoot);
			}
		}
	}
	
	public void openChest(){
		chestAnimation.CrossFade("chest_open");
		if(openAction!=null) openAction.enabled = false;
		updateChest(false, true);
		StartCoroutine(showChestLoot());
	}
	
	public void openChestOnLoad(){
		if(chestAnimation!=null){
			// AlwaysAnimate lets the pose apply even when the chest is off screen, before culling
			// is restored.
			chestAnimation.cullingType = AnimationCullingType.AlwaysAnimate;
			chestAnimation["chest_open"].time = chestAnimation["chest_open"].length;
			chestAnimation.Play("chest_open");
			chestAnimation.cullingType = AnimationCullingType.BasedOnRenderers;
		}
	}
	
	IEnumerator showChestLoot(){
		yield return new WaitForSeconds(0.65f);
		if(touchableLoot!=null && !touchableLoot.chestOpenedFirstTime)
			touchableLoot.showLootPanel();
	}
	
	public void deactivateOpenAction(){ //Used when the trigger is inside and it has a key, the key push the enemy away.
		if(openAction != null) openAction.enabled = false;
	}
	
	public void putChestClosedState(){
		chestAnimation.cullingType = AnimationCullingType.AlwaysAnimate;
		chestAnimation["chest_close"].time = chestAnimation["chest_close"].length;
		chestAnimation.Play();
		chestAnimation.cullingType = AnimationCullingType.BasedOnRenderers;
	}
}
