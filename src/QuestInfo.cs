 /*
  * Serializable holder pairing a quest name with an integer scene level.
  */
 using UnityEngine;
 using System;

[Serializable]
public class QuestInfo{
	
	

	public Quest.QuestName questName;

	public int questSceneLevel;



	public QuestInfo
	(		
	){


	}

}
