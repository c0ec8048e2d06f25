/*
 * Shows the death sphere and starts its roll when something enters the trigger, then hides it
 * again ten seconds later.
 */
using UnityEngine;
using System.Collections;

public class ActivateDeathSphere : MonoBehaviour 
{
	public GameObject deathSphere;
	public RollSphere rollSphereScript;
	private bool init;

	private void OnTriggerEnter(Collider _coli)
	{
		// Set here and cleared only after hiding, so entries during those ten seconds are ignored.
		if(init)
			return;

		init = true;
		deathSphere.SetActiveRecursively(true);
		rollSphereScript.activate();
		StartCoroutine(deactivateSphere(10.0f));
	}

	private IEnumerator deactivateSphere(float _sec)
	{
		yield return new WaitForSeconds(_sec);
		deathSphere.SetActiveRecursively(false);
		init = false;

	}
}
