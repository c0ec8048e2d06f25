using UnityEngine;

//ItemInfo prototyping in C#
public class ItemInfo : MonoBehaviour
{
		public ItemManager currentItem;
		private UIButton currentButton;
		private UIButton glowButton;
		public bool isActionBarSlot;
		public bool isInventorySlot;
		public bool showRecycleBin = false;
		public bool isRecycleBin = false;
		public bool isMainWeaponSlot = false;
		public bool isOffhandWeaponSlot = false;
		private bool changedMaterial = false;
		private UIButton blackTag;

		/// <summary>
		/// Children named "Glow" and "Black Tag" are looked up only when this object has a
		/// UIButton. Otherwise glowButton and blackTag stay null, which is why the methods below
		/// check them.
		/// </summary>
		private void Awake ()
		{
				currentButton = GetComponent<UIButton> ();
				if (currentButton != null) {
					Transform glowObj = transform.FindChild ("Glow");
					if (glowObj != null) {
							glowButton = glowObj.GetComponent<UIButton> ();
					} //end null check
					Transform blackTagObj = transform.FindChild ("Black Tag");
					if (blackTagObj != null) {
							blackTag = blackTagObj.GetComponent<UIButton> ();
					} //end null check
					Renderer ren = GetComponent<Renderer> ();
					if (ren != null) {
						// A renderer with no materials sets changedMaterial, so Start does not
						// reset this slot to the empty icon.
						if (ren.materials.Length == 0) {
								changedMaterial = true;
						} //end material size check
					} //end renderer check
				} //end button check
		} //end Awake

		private void Start ()
		{
				// Recycle bins and material-less slots keep their look at start. Every other slot
				// begins empty.
				if (!changedMaterial && !isRecycleBin) {
 					GameManager.playerScript.setEmptySlot (currentButton);
				}
		} //end start function

		/// <summary>
		/// Unlike setItem, there is no null path here. refreshQuantity reads currentItem.quantity
		/// directly.
		/// </summary>
		public void setItemByRef (ref ItemManager _newItem)
		{
				currentItem = _newItem; //set currentItem
				GameManager.playerScript.setSlotTexture (currentButton, currentItem.iconId); 
				refreshQuantity ();
		} //end function

		public void setItem (ItemManager _newItem)
		{
				//_newItem setup check
				if (_newItem == null) {
						currentItem = null; //clear currentItem
						GameManager.playerScript.setEmptySlot (currentButton);
						currentButton.isDraggable = false; //make not draggable
				} else { //some item is setup
						currentItem = _newItem; //set currentItem
						GameManager.playerScript.setSlotTexture (currentButton, currentItem.iconId);
				} //end else
				refreshQuantity (); //refresh numbers on slot
		} //end set item function

		public void refreshQuantity ()
		{
				// A count of 1 or less shows no number and hides the black tag. Only stacks of 2
				// or more display the count.
				if (currentItem != null && currentItem.quantity > 1) {
						currentButton.Text = currentItem.quantity.ToString (); 
						if (blackTag != null) {
								blackTag.Hide (false); //show black tag
						} //end blackTag check
				} else {
						currentButton.Text = string.Empty; //empty string
						if (blackTag != null) {
								blackTag.Hide (true); //hide black tag	
						} //end blackTag check
				} //end else
		} //end refreshQuantity function

		public void setButtonDraggable (bool _drag)
		{
				currentButton.isDraggable = _drag;
		} //end function

		public bool hasGlow ()
		{
				if (glowButton == null) { //null check
						return false;
				} //end null
				// True only when the glow child exists and is shown, whether it was shown by
				// activateGlow or activateGlowError.
				if (glowButton.IsHidden ()) { //glow already hidden
						return false;
				} //end hidden check
				return true;
		} //end hasGlow function

		public void activateGlow (bool _active)
		{
				if (glowButton == null) { //null check
						return;
				} //end null 
				if (_active) {
						// NORMAL is the regular highlight and plays the pop-up sound.
						// activateGlowError shows the same object in the DISABLED state, with no
						// sound.
						glowButton.SetControlState (UIButton.CONTROL_STATE.NORMAL);
						glowButton.Hide (false);
						GameManager.playerScript.effectManagerScript.playInterfaceSFX (2); //Play pop up sound
				} else {
						glowButton.Hide (true); //hide glow
				} //end if
		} //end activateGlow function

		public void activateGlowError (bool _active)
		{
				if (glowButton == null) { //null check
						return;
				} //end null 
				if (_active) {
						glowButton.SetControlState (UIButton.CONTROL_STATE.DISABLED);
						glowButton.Hide (false);
				} else {
						glowButton.Hide (true); //hide glow
				} //end if
		} //end activateGlowError function
} //end item info class
