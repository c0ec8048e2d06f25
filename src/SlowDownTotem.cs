/*
 * Sits on a placed totem. setSpellInfo copies the spell into the SpellInfo component and activates
 * the linked SlowDown. Every frame, the totem despawns itself if the player is dead.
 */
using UnityEngine;

[RequireComponent(typeof(SpellInfo))]
public class SlowDownTotem : MonoBehaviour
{
	private SpellInfo info;
	private Transform thisTransform;
	public SlowDown slowdownScript;
	
	private void Awake()
	{
		this.info = this.GetComponent<SpellInfo>();
		this.thisTransform = this.GetComponent<Transform>();
	}
	
	public Transform getTransform()
	{
		return this.thisTransform;
	}
	
	public void setSpellInfo(Spell _spell)
	{
		this.info.spellInfo = new Spell(_spell);
		this.slowdownScript.activateTotem();
	}
	
	public void despawnNow()
	{
		if(this.slowdownScript != null)
		{
			this.slowdownScript.despawnNow();
		}
	}
	
	private void Update()
	{
		if(GameManager.playerScript.playerState == PlayerMain.state.death)
		{
			this.despawnNow();
		}
	}
}
