/*
 * Turns shadows on only while this object's renderer is visible and off when it is not. The
 * shadows are the NPC shadow built by NPCScript, when useShadow is set and the shadow exists, and
 * the shadow of an optional MyShadow. Unless dontCheckParent is set, a missing npcScript is taken
 * from the parent.
 */
using UnityEngine;

public class OptimizeShadow : MonoBehaviour {
	
	public NPCScript npcScript;
	public MyShadow myShadowScript;

    public bool dontCheckParent;
	
	void Awake () {
        if (!dontCheckParent && npcScript == null)  {
            npcScript = transform.parent.GetComponent<NPCScript> ();
		}
	}
	
	void OnBecameVisible () {

        // check for npcs
		if (npcScript != null && npcScript.useShadow && npcScript.shadow != null) {
			npcScript.shadow.enabled = true;
		}
		
		// check for trees and stuff
		if (myShadowScript != null && myShadowScript.shadow != null) {
			myShadowScript.shadow.enabled = true;
		}

	}
	
	void OnBecameInvisible () {

        // check for npcs
		if (npcScript != null && npcScript.useShadow && npcScript.shadow != null) {
			npcScript.shadow.enabled = false;
		}

        // check for trees and stuff
		if (myShadowScript != null && myShadowScript.shadow != null) {
			myShadowScript.shadow.enabled = false;
		}
	}
	
}
