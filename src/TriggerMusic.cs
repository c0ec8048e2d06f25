/*
 * An area trigger. On first entry it records its id on the character, optionally changes the
 * player controller's step offset and slope limit, shows a text panel, and fades the MusicManager
 * to its music. On leaving, once the player is outside the radius, it removes the id, restores the
 * controller values from the player script, and fades back to Background music.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class TriggerMusic : MonoBehaviour {
	public MusicManager.TypeMusic typeMusic;
	public int id;
	MusicManager musicManagerScript;
	Transform thisTransform;
	public int showTranslationWhenEnter;
	float colliderRadius;
	bool isTriggered = false;
	float lastTime = 0;
	public float changeStepOffset = -1;
	public float changeSlopeLimit = 90;
	
	void Awake() {
		musicManagerScript = transform.parent.GetComponent<MusicManager>();
		thisTransform = GetComponent<Transform>();
		colliderRadius = GetComponent<SphereCollider>().radius;
	}
	
	void OnEnable() {
		isTriggered = false;
	}
	
	void OnTriggerEnter(Collider coli) {
		// isTriggered and the character's id list stop overlapping entries, or another area with
		// the same id, from triggering twice.
		if (!isTriggered && !Character.GetInstance().existsTriggerMusic(id)) {
			Character.GetInstance().addTriggerMusicArea(id);
			isTriggered = true;
			if (changeStepOffset != -1) {
				GameManager.playerScript.character.stepOffset = changeStepOffset;
			}
			if (changeSlopeLimit != -1) {
				GameManager.playerScript.character.slopeLimit = changeSlopeLimit;	
			}
			if (typeMusic != MusicManager.TypeMusic.None) {
				musicManagerScript.pendingMusic = typeMusic;
				// pendingMusic is always set, but fadeTo is started only when no fade is running.
				if (!musicManagerScript.imFading) {
					musicManagerScript.fadeTo(typeMusic);
				}
			}
			if (showTranslationWhenEnter > 0) {
				// The text shows at most once every 6 seconds; for example, re-entering 4 s after
				// the last showing displays nothing.
				if (lastTime == 0 || Time.time - lastTime > 6) {
					GameManager.playerScript.showPanelTextNoBorder(showTranslationWhenEnter, null);
					lastTime = Time.time;
				}
			}
		}
	}
	
	void OnTriggerExit(Collider coli) {
		if (isTriggered && !GameManager.playerInsideSphereSqr(thisTransform.position, colliderRadius)) {
			Character.GetInstance().removeTriggerMusicArea(id);
			if (changeStepOffset > 0) {
				GameManager.playerScript.character.stepOffset = GameManager.playerScript.stepOffset;
			}
			if (changeSlopeLimit > 0) {
				GameManager.playerScript.character.slopeLimit = GameManager.playerScript.slopeLimit;
			}
			isTriggered = false;
			if (typeMusic != MusicManager.TypeMusic.None) {
				musicManagerScript.pendingMusic = MusicManager.TypeMusic.Background;
				if (!musicManagerScript.imFading) {
					musicManagerScript.fadeTo(MusicManager.TypeMusic.Background);
				}
			}
		}
	}
}
