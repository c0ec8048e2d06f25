/*
 * Each time the object is enabled, plays the open animation on each assigned graveyard door and
 * skips any unassigned one.
 */
using UnityEngine;

public class GraveyardDoorOpened : MonoBehaviour 
{
	public Animation graveyardDoorNorth;
	public Animation graveyardDoorSouth;
	
	void OnEnable()
	{
		if(graveyardDoorNorth!=null)
			graveyardDoorNorth.Play("open_north");

		if(graveyardDoorSouth!=null)
			graveyardDoorSouth.Play("open_south_A");
	}
}
