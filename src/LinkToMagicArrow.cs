using UnityEngine;

//Link Magic Arrow (Simple)
//2DToolKit Animations
public class LinkToMagicArrow : MonoBehaviour
{
		public MagicArrow magicArrowScript; //for 2D Tk Animations

		/// <summary>
		/// With no MagicArrow assigned, the spell is dropped.
		/// </summary>
		public void defineSpell (Spell _spell)
		{
				if (magicArrowScript != null) { //set spell to magic arrow
						magicArrowScript.setSpellInfo (_spell);
				} //end script null check
		} //end _spell function
} //end script
