/*
 * On its first trigger entry, this disables its sphere collider and calls, by reflection, the
 * parameterless method named SFXFunction on the player's effect manager. It does this only when
 * combat mode is off or ignored. A positive reactivateAfter re-arms it that many seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

[RequireComponent(typeof(SphereCollider))]
public class PlayRandomSFX : MonoBehaviour
{
	public string SFXFunction;
	public float reactivateAfter;
	bool played = false;
	SphereCollider sphereCollider;
	
	public bool ignoreCombatMode;

	void Awake()
	{
		sphereCollider = GetComponent<SphereCollider>();
	}
	
	void OnTriggerEnter(Collider coli)
	{
		if (!played)
		{
			// The second clause reduces to the player not being in combat mode.
			if (ignoreCombatMode || (!ignoreCombatMode && !GameManager.playerScript.combatMode))
			{
				played = true;
				sphereCollider.enabled = false;
				if (SFXFunction != null)
				{
					if (reactivateAfter > 0)
					{
						// The coroutine is started by its name as a string, so renaming reactivate
						// breaks this call.
						StartCoroutine("reactivate");	
					}
					
					// GetMethod(string) finds only public methods, and an unknown name gives null
					// and is skipped.
					MethodInfo theMethod = GameManager.playerScript.effectManagerScript.GetType().GetMethod(SFXFunction);
			        if (theMethod != null)
			        {
			            theMethod.Invoke(GameManager.playerScript.effectManagerScript, null);
			        }
				}
			}
		}	
	}
	
	IEnumerator reactivate()
	{
		yield return new WaitForSeconds(reactivateAfter);
		sphereCollider.enabled = true;
		played = false;
	}
}
