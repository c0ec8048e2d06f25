/*
 * Holds a trap's data and carries out disarming. Awake sets the trap's active state from
 * trapEnabled. deactivateTrap turns the trap off and then runs its side effects in turn: it hides
 * the parent for harmful trap types, spawns experience, toggles linked objects and plays a sound.
 * It then records quest progress or saves the disarmed id on the character, stops the particles,
 * and removes a GenericAction on BlackPest traps.
 */
using UnityEngine;

public class TrapInfo : MonoBehaviour {
	public Trap info;
	public GameObject activateThisWhenDisarmed;
	public GameObject deactivateThisWhenDisarmed;
	public bool trapEnabled = true;
	public bool saveActivated = true;
	public AudioClip playWhenDisarmed;
	private Transform parentTransform;
	private Transform thisTransform;
	public int questObjectiveRefId;
	public ParticleSystem deactivateParticles;	
	public bool IsBlackPest = false;
	private GenericAction genericActionScript;
	
	void Awake() {
		thisTransform = GetComponent<Transform>();
		// The parent is cached because disarming a harmful trap hides the whole parent hierarchy,
		// not just this object.
		parentTransform = thisTransform.parent;
		info.activate(trapEnabled);
		if (this.IsBlackPest) {
			genericActionScript = GetComponent<GenericAction>();
		}
	}
	
	public void setToActive(bool _active) {
		info.activate(_active);
	}
	
	public void deactivateTrap() {
		info.activate(false);
		if (info.typeTrap == Trap.TypeTrap.damage || info.typeTrap == Trap.TypeTrap.poison || info.typeTrap == Trap.TypeTrap.curse || info.typeTrap == Trap.TypeTrap.ice || info.typeTrap == Trap.TypeTrap.randomDebuff) {
			GameManager.playerScript.effectManagerScript.playInterfaceSFX(16);
			parentTransform.gameObject.SetActiveRecursively(false);
		}
		if (info.experience > 0) {
			Vector3 pos = Vector3.zero;
			// Experience appears 1.5 units above the trap for damage traps and 3.5 units above the
			// player for all other types.
			if (info.typeTrap == Trap.TypeTrap.damage) {
				pos = new Vector3(thisTransform.position.x, thisTransform.position.y + 1.5f, thisTransform.position.z);
			} else {
				pos = new Vector3(GameManager.playerTransform.position.x, GameManager.playerTransform.position.y + 3.5f, GameManager.playerTransform.position.z);
			}
			GameManager.playerScript.spawnExperience(info.experience, pos);
		}
		if (activateThisWhenDisarmed != null) {
			activateThisWhenDisarmed.SetActiveRecursively(true);
		}
		if (deactivateThisWhenDisarmed != null) {
			deactivateThisWhenDisarmed.SetActiveRecursively(false);
		}
		if (playWhenDisarmed != null) {
			AudioSource.PlayClipAtPoint(playWhenDisarmed, GameManager.playerTransform.position, GameManager.calcVolume(0.8f));
		}
		// Quest progress is added only while the linked quest is still incomplete.
		if (info.linkToQuest != null && !info.linkToQuest.currentQuest.isQuestCompleted()) {
			info.linkToQuest.currentQuest.addObjectiveCompleted(questObjectiveRefId, saveActivated);
		}
		// Without a quest link, a positive questObjectiveRefId is recorded on the character: in
		// eatDeactivated for eat traps and in trapDeactivated for the others.
		if (info.linkToQuest == null && questObjectiveRefId > 0) {
			if (info.typeTrap == Trap.TypeTrap.eat) {
				Character.GetInstance().eatDeactivated.Add(questObjectiveRefId);
			} else {
				Character.GetInstance().trapDeactivated.Add(questObjectiveRefId);
			}
		}
		if (deactivateParticles != null) {
			deactivateParticles.enableEmission = false;
		}
		
		if (IsBlackPest) {
			// Falls back to a fresh lookup when Awake did not cache the script.
			if (genericActionScript == null) {
				genericActionScript = GetComponent<GenericAction>();
			}
			if (genericActionScript != null) {
				Destroy(genericActionScript);
			}
		}
	}
}
