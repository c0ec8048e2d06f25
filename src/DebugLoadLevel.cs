/*
 * Loads levelToLoad when the player enters the trigger, if the character level meets
 * levelRequired. The current state is saved with the player position taken from
 * saveThisPlayerPosition. The collider stays disabled until Start, so nothing can fire it during
 * scene setup.
 */
using UnityEngine;

public class DebugLoadLevel : MonoBehaviour {
	
	public int levelToLoad = 4;
	public Transform saveThisPlayerPosition;
	public int levelRequired;
	public QuestManager linkedQuest;
	private Collider thisCollider;
	
	
	private void Awake ()
	{
		this.thisCollider = base.GetComponent<Collider> ();
		this.thisCollider.enabled = false;
		base.enabled = true;
	}
	
	
	private void Start ()
	{
		this.thisCollider.enabled = true;
		base.enabled = false;
		if (Character.GetInstance ().getGold () != Character.GetInstance ().getColor ()) {
			GameManager.playerScript.uiManager.LockInput ();
		}
	}
	
	
	private void OnTriggerEnter (Collider coli)
	{
		// Too low a level only shows message 68 with the required level, and the trigger stays
		// usable.
		if (Character.GetInstance ().level < this.levelRequired) {
			GameManager.playerScript.showPanelTextNoBorder (68, this.levelRequired.ToString ());
		} else {
			// The loading state guards against a second entry while a load is already under way.
			if (GameManager.playerScript.playerState == PlayerMain.state.loading) {
				return;
			}
			GameManager.playerScript.uiManager.LockInput ();
			GameManager.playerScript.enabled = false;
			GameManager.playerScript.playerState = PlayerMain.state.loading;
			GameManager.playerScript.reParentPools ();
			if (!Character.GetInstance ().hasIna ("a1")) {
				GameManager.playerScript.pauseMenuScript.h1 ();
			}
			GameManager.playerScript.hideDangerPlaceNow ();
			if (this.linkedQuest != null) {
				this.linkedQuest.currentQuest.addObjectiveCompleted ();
			}
			GameManager.loadSaveGame = true;
			GameManager.playerScript.hideJoystick ();
			// Disabling the collider stops any further trigger calls before the save-and-load
			// begins.
			this.thisCollider.enabled = false;
			GameManager.playerScript.pauseMenuScript.SaveAndLoadLevel (this.saveThisPlayerPosition.position, this.saveThisPlayerPosition.rotation, this.levelToLoad);
		}
	}
}
