using UnityEngine;

//Level Required (needs 4.6 to upgrade)
[RequireComponent(typeof(SphereCollider))]
public class LevelRequired : MonoBehaviour
{
		public int requireLevel = 10; //required level

		private void OnTriggerEnter (Collider coli)
		{
				// Layer 8 below the required level gets panel text 68 with the level. This script
				// only shows the message. Players at or above the level see nothing.
				if (coli.gameObject.layer == 8 && Character.GetInstance ().level < requireLevel) {
						GameManager.playerScript.showPanelTextNoBorder (68, requireLevel.ToString ());
				} //end level check
		} //end on trigger enter event
} //edn script
