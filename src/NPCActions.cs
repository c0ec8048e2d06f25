/*
 * Runs an NPC's scripted action when its conversation calls WhatToDo: either run over the NavMesh
 * to destinationPoint, or start the boss battle reached through finalTrigger. The component
 * disables itself in Start, so Update only works after runToPoint re-enables it. Each frame it
 * steers toward destPoint, and once within one unit it goes idle, advances the conversation with
 * talking allowed, and disables itself. Saves go to Character.addOrUpdateNPCInfo with the position
 * from getDestPoint, so the destination is recorded rather than the mid-run position.
 */
using UnityEngine;

public class NPCActions : MonoBehaviour {

    public FinalTrigger finalTrigger;
	
	public MeshRenderer weaponStaff;
	
	public TypeAction typeAction;
	
	public AnimationClip idleAnimation;
	public AnimationClip runAnimation;
	
	public Transform destinationPoint;
	
	private NavMeshAgent navMeshAgent;
	
	private Transform thisTransform;
	
	public enum TypeAction {
		runToPoint, activateBoss
	}
	
	private Vector3 destPoint;
	
	private NPCScript npcScript;

    private NPCConversation npcConversation;

	void Awake () {
		navMeshAgent = GetComponent<NavMeshAgent>();
		thisTransform = GetComponent<Transform>();
		npcScript = GetComponent<NPCScript> ();
		npcConversation = GetComponent<NPCConversation> ();
		showWeaponStaff (false);
		// Until a run or a later conversation changes it, the stored point is the NPC's starting
		// position.
		destPoint = thisTransform.position;
	}
	void Start () {
		// The component stays disabled so Update does no navigation work until runToPoint enables
		// it.
		enabled = false;
	}

    public Vector3 getDestPoint() {
        if (npcConversation == null) npcConversation = GetComponent<NPCConversation>();
        // After the first conversation, destinationPoint replaces the stored point, so saves hold
        // the destination even before the NPC arrives.
        if (npcConversation.currentConversation > 0 && destinationPoint != null)
            destPoint = destinationPoint.position;
        return destPoint;
    }
	
	public void showWeaponStaff (bool _enable) {
		if (weaponStaff != null) {
			weaponStaff.enabled = _enable;
		}
	}
	
	
	
	public void WhatToDo () {
		if (thisTransform == null)  thisTransform = GetComponent<Transform>();
        if (npcConversation == null) npcConversation = GetComponent<NPCConversation>();
		
		if (typeAction == TypeAction.runToPoint) {
			runToPoint();
            // The save uses the conversation index plus one because the counter itself only
            // advances when the run finishes in setNextQuest.
            Character.GetInstance().addOrUpdateNPCInfo(thisTransform.name, npcConversation.currentConversation + 1, true, getDestPoint(), npcConversation.getNPCRot());
		} else if (typeAction == TypeAction.activateBoss) {
            finalTrigger.getEnemyScript().startBattle();
			GameManager.playerScript.changeToIdleOrCombatState();
		}
	}
	
	protected void runToPoint () {
		if (runAnimation != null)
			animation.CrossFade(runAnimation.name);
		destPoint = destinationPoint.position;
		enabled = true;
	}
	
	/// <summary>
	/// This is a squared distance, so the comparison with 1 in Update means within one unit.
	/// </summary>
	protected float distanceToTarget() {
		if (thisTransform == null) thisTransform = GetComponent<Transform>();
		return (destPoint - thisTransform.position).sqrMagnitude;
	}
	public void setNextQuest() {
		if (thisTransform == null)  thisTransform = GetComponent<Transform>();
        if (npcConversation == null) npcConversation = GetComponent<NPCConversation>();
		if (npcScript == null) npcScript = GetComponent<NPCScript>();
		// setNextConversation already saves the NPC info once; the save below repeats it with
		// canTalk set to true.
		npcConversation.setNextConversation();
		npcScript.canTalk = true;
        Character.GetInstance().addOrUpdateNPCInfo(thisTransform.name, npcConversation.currentConversation, npcScript.canTalk, getDestPoint(), npcConversation.getNPCRot());
	}
	void Update () {
		if (typeAction == TypeAction.runToPoint) {
			if (navMeshAgent == null)
				navMeshAgent = GetComponent<NavMeshAgent>();
            if (!navMeshAgent.enabled)
                navMeshAgent.enabled = true;
			
			// The destination is re-sent every frame while the component is enabled.
			navMeshAgent.SetDestination (destPoint);
			
			// On arrival the NPC goes idle and unlocks the next conversation, and disabling the
			// component stops this loop.
			if (distanceToTarget () < 1f) {
				animation.CrossFade(idleAnimation.name);
				setNextQuest();
				enabled = false;
			}
		}
	}
	
}
