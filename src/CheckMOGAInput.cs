/*
 * Turns MOGA button presses into pause-menu actions each frame, unless UI input is blocked or the
 * loaded level index is 2. While the player is alive, buttons open menus; after death, A continues
 * and X saves and exits.
 */
using UnityEngine;

public class CheckMOGAInput : MonoBehaviour {

	void Update () {
		if(GameManager.playerScript.uiManager.blockInput || Application.loadedLevel == 2) return;
		
		if(GameManager.playerScript.playerState != PlayerMain.state.death){
			
			//Joystick for Menu
			if(MogaInput.GetKeyDown(KeyCode.Alpha2)){
				GameManager.playerScript.pauseMenuScript.openSettingsMenu();
			}
			
			// MOGA 1 opens a menu on Pause using the second stick. One axis must be exactly ±1 and
			// the other within ±0.5, so x=1 with y=0.2 opens the map. Other products use keys
			// Alpha3 to Alpha6, opening one menu per frame.
			if(GameManager.GetInstance().getMogaProduct()==0){ // for Moga 1
				if(MogaInput.GetKeyDown(KeyCode.Pause)){
					float x = MogaInput.GetAxis("Joystick2 X");
					float y = MogaInput.GetAxis("Joystick2 Y");						
					if(y==-1 && x>=-0.5f && x<=0.5f){
						GameManager.playerScript.pauseMenuScript.openPlayerSettingsMenu(); //U
					}
					else if(y==1 && x>=-0.5f && x<=0.5f){
						GameManager.playerScript.pauseMenuScript.openQuests(); //D				
					} 
					else if(x==-1 && y>=-0.5f && y<=0.5f){
						GameManager.playerScript.pauseMenuScript.openInventory(); //L	
					} 
					else if(x==1 && y>=-0.5f && y<=0.5f){
						GameManager.playerScript.pauseMenuScript.openMap(); //R
					}					
				}	
			} else if(MogaInput.GetKeyDown(KeyCode.Alpha3)){ // for Moga 2
				GameManager.playerScript.pauseMenuScript.openPlayerSettingsMenu(); //U
			} else if(MogaInput.GetKeyDown(KeyCode.Alpha4)){
				GameManager.playerScript.pauseMenuScript.openQuests(); //D	
			} else if(MogaInput.GetKeyDown(KeyCode.Alpha5)){
				GameManager.playerScript.pauseMenuScript.openInventory(); //L	
			} else if(MogaInput.GetKeyDown(KeyCode.Alpha6)){	
				GameManager.playerScript.pauseMenuScript.openMap(); //R
			}
			
		} else {
			//Mode Death
			if(MogaInput.GetKeyUp("joystick button 0")) {//A
				GameManager.playerScript.effectManagerScript.playClickSFX();
				GameManager.playerScript.continueAfterDie();
			}
			else if(MogaInput.GetKeyUp("joystick button 2")) {//X
				// The click sound plays first, then the game-over panel closes before the save and
				// exit.
				GameManager.playerScript.effectManagerScript.playClickSFX();
				GameManager.playerScript.closeGameOverPanel();
				GameManager.playerScript.pauseMenuScript.SaveAndExit();
			}
		}
	}
}
