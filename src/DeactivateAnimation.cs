/*
 * Freezes this object in the NPCDyingA pose at two seconds, then switches off the animation.
 */
using UnityEngine;

public class DeactivateAnimation : MonoBehaviour {
	
	private void OnEnable ()
	{
		base.animation ["NPCDyingA"].time = 2f;
		base.animation ["NPCDyingA"].speed = 0f;
		base.animation.Play ();
	}
	
	
	private void LateUpdate ()
	{
		// After one frame the pose is applied, so both the Animation and this component are turned
		// off.
		base.animation.enabled = false;
		base.enabled = false;
	}
}
