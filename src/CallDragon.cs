/*
 * Spawns a dragon that flies from startPoint to endPoint the first time something enters this
 * sphere trigger, unless the dragon quest is already completed.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class CallDragon : MonoBehaviour {
	
	public Transform startPoint;
	public Transform endPoint;
	[HideInInspector]
	public bool called = false;
	
	private SphereCollider sphereCollider;
	
	void Awake () {
		sphereCollider = GetComponent<SphereCollider>();
	}
	
	void Start () {
		// A completed quest marks the call as done and turns off the trigger, so no dragon
		// appears.
		if (Character.GetInstance().hasCompletedQuest(Quest.QuestName.KillDragon)) {
			called = true;
			sphereCollider.enabled = false;
		}
	}
	
	void OnTriggerEnter (Collider coli) {
		if (!called) {
			called = true;
			sphereCollider.enabled = false;
			Transform dragon = (Transform)Instantiate(GameManager.playerScript.effectManagerScript.getEffectUnique(1), Vector3.zero, Quaternion.identity);
			Dragon dragonScript = dragon.GetComponent<Dragon>();
			if (dragonScript != null) {
				dragonScript.startAction(Dragon.DragonActions.flyFromTo, startPoint, endPoint);
			} else {
				Destroy(dragon.gameObject);
			}
		}
	}
}
