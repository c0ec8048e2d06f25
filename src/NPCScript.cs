/*
 * Sets up an NPC's animations, optional shadow and voice clips, and tracks whether the NPC can
 * talk. Awake puts the greeting clip on layer 2 and the talk clip on layer 1, both set to play
 * once. activateConversation and deActivateConversation change canTalk only while conversations
 * remain, and each change is saved through Character.addOrUpdateNPCInfo. playRndVoice picks a
 * random clip and, when at least two exist, avoids repeating the previous one.
 */
using UnityEngine;
using InControl;
 
[RequireComponent (typeof (Rigidbody))]
[RequireComponent (typeof (CapsuleCollider))]
public class NPCScript : MonoBehaviour {
	private Transform thisTransform;
	
	public bool rotateToPlayerWhenTalk = true;
	
    public bool inverseRotateToPlayerWhenTalk = false;

	public bool canTalk = true;
	
	public NPC npcInfo;
	public AnimationClip idleAnim;
	public AnimationClip talkAnim;
	public AnimationClip greetingAnim;

    private NPCConversation npcConversation;
    public AudioClip[] rndVoice; 
    private int rndVoiceSFX = -1;

    public Transform parentShadowTo;
    public bool staticShadow = false;
    [HideInInspector]
	public FS_ShadowSimple shadow;
    public bool useShadow = true;
    public float shadowSize = 0.75f;
    private Rigidbody rigidBody;
	void Awake () {
        thisTransform = GetComponent<Transform>();
        npcConversation = GetComponent<NPCConversation>();
		if (greetingAnim != null) {
			// Higher layers take priority, so the greeting overrides talk and talk overrides clips
			// on the base layer.
			animation[greetingAnim.name].layer = 2;
			animation[greetingAnim.name].wrapMode = WrapMode.Once;
		}
		
		if (talkAnim != null) {
			animation[talkAnim.name].layer = 1;
			animation[talkAnim.name].wrapMode = WrapMode.Once;	
		}

        if (useShadow)
		    addShadow();
	}
	void addShadow() {
		// The shadow object sits at the origin of parentShadowTo when one is set; otherwise it
		// sits three units above the NPC.
		GameObject ns = new GameObject("NPC Shadow");
        if (parentShadowTo != null)
        {
            ns.transform.parent = parentShadowTo;
            ns.transform.localPosition = Vector3.zero;
        }
        else
        {
            //normal
            ns.transform.parent = thisTransform;
            ns.transform.localPosition = new Vector3(0, 3f, 0);
        }
		ns.AddComponent<FS_ShadowSimple>();
		shadow = ns.GetComponent<FS_ShadowSimple>();
        shadow.girth = shadowSize;
		LayerMask lM = new LayerMask();
		lM.value = 8389632;
		shadow.layerMask = lM;
		shadow.shadowHoverHeight = 0.01f;
        shadow.isStatic = staticShadow;
        // The shadow starts disabled, and OptimizeShadow enables it while the NPC is visible.
        shadow.enabled = false;
	}

	public void activateConversation () {
        if (npcConversation == null) npcConversation = GetComponent<NPCConversation>();
        if (thisTransform == null) thisTransform = GetComponent<Transform>();
		// Once the index has passed the last conversation, canTalk is left as it is and nothing is
		// saved.
		if (npcConversation != null && npcConversation.currentConversation < npcConversation.conversation.Length) {
			canTalk = true;
            Character.GetInstance().addOrUpdateNPCInfo(thisTransform.name, npcConversation.currentConversation, canTalk, this.getNPCConversation().getNPCPos(), this.getNPCConversation().getNPCRot());
		}
	}
	
	public void deActivateConversation () {
        if (npcConversation == null) npcConversation = GetComponent<NPCConversation>();
		if (npcConversation != null  && npcConversation.currentConversation < npcConversation.conversation.Length) {
				canTalk = false;
				Character.GetInstance().addOrUpdateNPCInfo(thisTransform.name, npcConversation.currentConversation, canTalk, this.getNPCConversation().getNPCPos(), this.getNPCConversation().getNPCRot());	
		}
	}
	public NPCConversation getNPCConversation () {
        if (npcConversation == null) npcConversation = GetComponent<NPCConversation>();
		return npcConversation;
	}
    public Transform getTransform () {
        if (thisTransform == null) thisTransform = GetComponent<Transform>();
        return thisTransform;
    }

    public void playRndVoice () {
        if (rndVoice.Length > 0)
        {
            int nextSFX = Random.Range(0, rndVoice.Length);

            // For example, with three clips and a previous pick of 2, a roll of 2 becomes 3 and
            // wraps to 0. With a single clip it wraps back to that same clip.
            if (nextSFX == rndVoiceSFX)
            {
                nextSFX++;
                if (nextSFX >= rndVoice.Length) nextSFX = 0;
            }


            // The pick is remembered so the next call can avoid repeating it.
            rndVoiceSFX = nextSFX;
            AudioSource.PlayClipAtPoint(rndVoice[nextSFX], Vector3.zero, GameManager.calcVolume(0.6f));
        }
    }
	
	public void startTalkingAnim (Transform _destination) {
		if (rotateToPlayerWhenTalk) {
			// The target is flattened to the NPC's height, so only the NPC's yaw changes.
			Vector3 rotLook = new Vector3(_destination.position.x, thisTransform.position.y, _destination.position.z);
			// The forward vector runs from the player's point to the NPC, so this branch turns the
			// NPC away from the player, while the LookAt branch below turns it toward the player.
			thisTransform.rotation = Quaternion.LookRotation(thisTransform.position - rotLook);
		}else if (inverseRotateToPlayerWhenTalk) {
            Vector3 rotLook = new Vector3(_destination.position.x, thisTransform.position.y, _destination.position.z);
            thisTransform.LookAt(rotLook);
        }
		
		// All three cross-fades are issued in the same call; the once-only greeting and talk clips
		// set up in Awake run on their own layers above the idle clip.
		if (greetingAnim != null)
			animation.CrossFade(greetingAnim.name);
		if (talkAnim != null)
			animation.CrossFade(talkAnim.name);
		if (idleAnim != null)
			animation.CrossFade(idleAnim.name);
	}
}
