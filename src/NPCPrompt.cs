/*
 * When a collider enters its trigger sphere, this hands the player its conversation, prompt
 * action, quantity and translation index, then shows the talk button in Prompt mode. On exit, if
 * the player is no longer inside the sphere, it resets those player fields and hides the button.
 * IsTriggered stops the setup from repeating while it is already active.
 */
using UnityEngine;

[RequireComponent (typeof (NPCConversation))]
[RequireComponent (typeof (SphereCollider))]
[RequireComponent (typeof (Rigidbody))]
public class NPCPrompt : MonoBehaviour {

	private float sphereRadius;

    public PromptActions promptAction;
    public enum PromptActions {
        none,
        requestGold
    }
    public int promptQuantity;

    private NPCConversation promptConversation;

    public int translationPromptUnable;

	private Transform thisTransform;

	private bool IsTriggered = false;
	void Awake () {
        promptConversation = GetComponent<NPCConversation>();
		// This radius is cached for OnTriggerExit, which fires for any leaving collider. Checking
		// the player's own position keeps the prompt open while the player is still inside.
		sphereRadius = GetComponent<SphereCollider>().radius;
		thisTransform = GetComponent<Transform>();
	}
	void OnTriggerEnter(Collider coli) {
		if (!IsTriggered) {
			IsTriggered = true;
            GameManager.playerScript.promptConversation = promptConversation;
            GameManager.playerScript.promptTranslationUnable = translationPromptUnable;
			GameManager.playerScript.promptActions = promptAction;
			GameManager.playerScript.promptQuantity = promptQuantity;
			GameManager.playerScript.showTalkButton(PlayerMain.TypeAction.Prompt);
		}
	}
	void OnTriggerExit(Collider coli) {
		if (IsTriggered && !GameManager.playerInsideSphere(thisTransform.position, sphereRadius)) {
			IsTriggered = false;
			// These fields are reset so that an old prompt's values do not carry over to the next
			// interaction.
			GameManager.playerScript.promptActions = NPCPrompt.PromptActions.none;
			GameManager.playerScript.promptQuantity = 0;
            GameManager.playerScript.promptConversation = null;
            GameManager.playerScript.promptTranslationUnable = -1;
			GameManager.playerScript.hideTalkButton();
		}
	}

}
