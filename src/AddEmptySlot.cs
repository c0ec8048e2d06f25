/*
 * At start, registers this object's UIButton with the player as an empty slot.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class AddEmptySlot : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
		GameManager.playerScript.setEmptySlot(GetComponent<UIButton>());
	}
	

}
