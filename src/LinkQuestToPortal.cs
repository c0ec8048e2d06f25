using UnityEngine;

//Link Quest to Portal
public class LinkQuestToPortal : MonoBehaviour
{
		public QuestManager questToLink; //quest to link to portal for indicator check
		public DebugLoadLevel portal; //portal to use

		private void OnEnable ()
		{
				// Both must be set; if either is missing, nothing is linked.
				if (questToLink != null && portal != null) { //link portal to quest manager (bypass for quest startup)
						portal.linkedQuest = questToLink;
				} //end quest null chec
	} //end on enable event
	
	private void OnDisable ()
	{
		//unlink portal to quest manager
		if (portal != null) {
			portal.linkedQuest = null;
		} //end portal null check
	} //end disable event
} //end script
