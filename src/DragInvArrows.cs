/*
 * While an item is dragged over this control, each DragEnter turns the inventory one page to the
 * right or left, according to inventoryRight.
 */
using UnityEngine;

public class DragInvArrows : MonoBehaviour {
	
	public bool inventoryRight;
	
	
	private void OnEZDragDrop (EZDragDropParams parms)
	{
		switch (parms.evt) {
		case EZDragDropEvent.DragEnter:
			this.nextPage ();
			break;
		case EZDragDropEvent.DragExit:
			break;
		}
	}
	
	
	private void nextPage ()
	{
		if (this.inventoryRight) {
			GameManager.playerScript.pauseMenuScript.touchInventoryRight ();
		} else {
			GameManager.playerScript.pauseMenuScript.touchInventoryLeft ();
		}
	}
}
