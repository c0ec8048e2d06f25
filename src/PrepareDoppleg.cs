using UnityEngine;

public class PrepareDoppleg : MonoBehaviour
{
	public bool				activateThisObjects;
	public GameObject[] 	npcToDeactivate; 

	/// <summary>
	/// On every enable, sets each listed object and its children active or inactive to match
	/// activateThisObjects.
	/// </summary>
	void OnEnable() //starts on enable instead of awake because it's a prefab.
	{ 		
		foreach(GameObject _obj in npcToDeactivate)
		{
			_obj.SetActiveRecursively(activateThisObjects);
		}
	}
}
