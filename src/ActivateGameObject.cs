/*
 * When enabled, sets the referenced object's whole hierarchy active or inactive according to
 * activateObject.
 */
using UnityEngine;

public class ActivateGameObject : MonoBehaviour 
{
	public GameObject thisGameObject;
	public bool activateObject;

	private void OnEnable()
	{
		if(thisGameObject != null)
			thisGameObject.SetActiveRecursively(activateObject);
	}
}
