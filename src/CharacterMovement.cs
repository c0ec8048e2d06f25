/*
 * Mirrors a MOGA controller's live input on an on-screen 3D controller model. Awake finds the two
 * models, a detection plane and the scene light, then maps joystick buttons and axes to MogaInput
 * keys. Each Update checks the connection. While connected, it hides the plane and raises the
 * light; on the first connected frame it also shows the Pro or standard model and looks up its
 * parts by name, after which mogaUpdate moves the sticks, buttons and triggers. On disconnect
 * padFound is cleared, so the parts are looked up again on the next connection.
 */
using UnityEngine;

[AddComponentMenu("Player/C# Script Version")]

public class CharacterMovement : MonoBehaviour
{
	void Awake(){
		// NeverSleep stops the device screen from dimming while the app runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep; 
		
		// Both models must exist in the scene, since showMogaProController and the velocity reset
		// use them directly.
		mogaCtrl = GameObject.Find("Controller_Model");
		mogaCtrlPro = GameObject.Find("Controller_Model_Pro");
		detectingPlane = GameObject.Find("Detecting");
		sceneLighting = GameObject.Find("Directional light");
		
		// Joystick buttons 0 to 15 map to the MOGA keys in order, and mogaUpdate queries them by
		// these same KeyCodes.
		MogaInput.RegisterInputKey(KeyCode.JoystickButton0,(int)MogaInput.Key.A);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton1,(int)MogaInput.Key.B);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton2,(int)MogaInput.Key.X);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton3,(int)MogaInput.Key.Y);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton4,(int)MogaInput.Key.L1);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton5,(int)MogaInput.Key.R1);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton6,(int)MogaInput.Key.SELECT);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton7,(int)MogaInput.Key.START);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton8,(int)MogaInput.Key.THUMBL);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton9,(int)MogaInput.Key.THUMBR);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton10,(int)MogaInput.Key.L2);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton11,(int)MogaInput.Key.R2);		
		MogaInput.RegisterInputKey(KeyCode.JoystickButton12,(int)MogaInput.Key.DPAD_UP);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton13,(int)MogaInput.Key.DPAD_DOWN);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton14,(int)MogaInput.Key.DPAD_LEFT);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton15,(int)MogaInput.Key.DPAD_RIGHT);
		MogaInput.RegisterInputAxis("Horizontal", (int)MogaInput.Axis.X);
		MogaInput.RegisterInputAxis("Vertical", (int)MogaInput.Axis.Y);		
		MogaInput.RegisterInputAxis("LookHorizontal", (int)MogaInput.Axis.Z);
		MogaInput.RegisterInputAxis("LookVertical", (int)MogaInput.Axis.RZ);
		// The trigger axes are registered by raw axis index.
		MogaInput.RegisterInputAxis("L2", 17);
		MogaInput.RegisterInputAxis("R2", 18);		
	}

	void Update () 
	{			
			if(MogaInput.GetControllerState() == ControllerState.Connected){ 
				// The plane stays hidden while a controller is connected; it is shown again, with
				// dimmer light, once the controller drops.
				detectingPlane.renderer.enabled = false;
				sceneLighting.light.intensity = 0.98f;
				
				// This only runs while padFound is false, so part lookups happen on the first
				// connected frame after each disconnect. If neither version matches, padFound
				// stays false and mogaUpdate is skipped.
				if (MogaInput.GetControllerSupportedVersion() == SupportedControllerVersion.Established && !padFound){
					mogaPro = true;
					showMogaProController(true);
					// The Pro parts have rotating sticks, d-pad bases and L2/R2 triggers; no nub
					// origins are looked up.
					leftNub= GameObject.Find("Left_Nub_Pro");
					rightNub = GameObject.Find("Right_Nub_Pro");
					dPadBaseX = GameObject.Find("DPadX");
					dPadBaseY = GameObject.Find("DPadY");
					aButton = GameObject.Find("A_Pro");
					bButton = GameObject.Find("B_Pro");
					xButton = GameObject.Find("X_Pro");
					yButton = GameObject.Find("Y_Pro");
					startButton = GameObject.Find("Start_Pro");
					selectButton = GameObject.Find("Select_Pro");
					l1button = GameObject.Find("L1_Pro");
					r1button = GameObject.Find("R1_Pro");
					l2button = GameObject.Find("L2_Pro");
					r2button = GameObject.Find("R2_Pro");
					padFound=true;						
				} else if (MogaInput.GetControllerSupportedVersion() == SupportedControllerVersion.NotEstablished && !padFound){
					mogaPro = false;
					showMogaProController(false);
					aButton = GameObject.Find("A");
					bButton = GameObject.Find("B");
					xButton = GameObject.Find("X");
					yButton = GameObject.Find("Y");
					startButton = GameObject.Find("Start");
					selectButton = GameObject.Find("Select");
					// The standard sticks slide, so they need origin objects to snap back to. No
					// L2, R2 or d-pad parts are looked up, which matches the mogaPro-only code in
					// mogaUpdate.
					leftNub= GameObject.Find("Left_Stick");
					rightNub = GameObject.Find("Right_Stick");
					rightNubOrigin = GameObject.Find("RightNubOrigin");
					leftNubOrigin = GameObject.Find("LeftNubOrigin");
					l1button = GameObject.Find("Left_Trigger");
					r1button = GameObject.Find("Right_Trigger");
					padFound = true;				
				}
						
				if (padFound) mogaUpdate();
			}
			else{
				sceneLighting.light.intensity=0.4f;
				padFound=false;
				detectingPlane.renderer.enabled = true;	
			}
	}
	
	/// <summary>
	/// Runs on each connected frame after the part lookup. Sticks, trigger angles and d-pad tilts
	/// follow the current input. Buttons sink on key down and move back by the same amount on key
	/// up, so each press ends where it began.
	/// </summary>
	void mogaUpdate(){
			// With the stick centered, the Pro nub realigns to the controller body and the
			// standard nub snaps back to its origin.
			if (MogaInput.GetAxis("Horizontal") == 0 && MogaInput.GetAxis("Vertical") == 0 ) {
				if(mogaPro==true){
					leftNub.transform.rotation = mogaCtrlPro.transform.rotation;
				} else{
					leftNub.transform.position = leftNubOrigin.transform.position;
				}
		    }
			else
			{	
				if(mogaPro)
				{
				    // On the Pro model the angles grow by 2 degrees per frame at full deflection
				    // (1 * 100 * 0.02) and are clamped to ±20, so a held stick reaches its limit
				    // in 10 frames.
				    Nub1Horizontal -= MogaInput.GetAxis("Horizontal") * 100 * 0.02f;					
					Nub1Vertical += MogaInput.GetAxis("Vertical") * 100 * 0.02f;
				    Nub1Vertical = ClampAngle(Nub1Vertical,-20.0f,20.0f);
				  	Nub1Horizontal = ClampAngle(Nub1Horizontal,-20.0f,20.0f);
					
					Quaternion rot = Quaternion.Euler(Nub1Vertical,Nub1Horizontal,0);
				    // The tilt is applied relative to the model's current rotation, so the nub
				    // follows the model as it moves.
				    leftNub.transform.rotation = mogaCtrlPro.transform.rotation * rot;
				}
				else
				{
				 	// On the standard model the fields hold a per-frame distance, not an angle;
				 	// full deflection moves the nub 1 unit per second along its local up and left
				 	// axes.
				 	Nub1Vertical = -MogaInput.GetAxis("Vertical") * 1 * Time.deltaTime;
			    	Nub1Horizontal = MogaInput.GetAxis("Horizontal") * 1 * Time.deltaTime;	
					leftNub.transform.Translate(Vector3.up * Nub1Vertical);
					leftNub.transform.Translate(Vector3.left * Nub1Horizontal);
				}
			}

			// The right stick is handled the same way, using the look axes and the Nub2 fields.
			if (MogaInput.GetAxis("LookHorizontal") == 0 && MogaInput.GetAxis("LookVertical") == 0 ) {
				if(mogaPro){
					rightNub.transform.rotation = mogaCtrlPro.transform.rotation;
				} else{
					rightNub.transform.position = rightNubOrigin.transform.position;
				}
		    }
			else
			{	
				if(mogaPro)
				{
					Nub2Horizontal -= MogaInput.GetAxis("LookHorizontal") * 100 * 0.02f;					
					Nub2Vertical += MogaInput.GetAxis("LookVertical") * 100 * 0.02f;
				    Nub2Vertical = ClampAngle(Nub2Vertical,-20.0f,20.0f);
				  	Nub2Horizontal = ClampAngle(Nub2Horizontal,-20.0f,20.0f);
					
					Quaternion rot = Quaternion.Euler(Nub2Vertical,Nub2Horizontal,0);
				    rightNub.transform.rotation = mogaCtrlPro.transform.rotation * rot;		
					
				}
				else
				{
					Nub2Vertical = -MogaInput.GetAxis("LookVertical") * 1 * Time.deltaTime;
			    	Nub2Horizontal = MogaInput.GetAxis("LookHorizontal") * 1 * Time.deltaTime;	
					rightNub.transform.Translate(Vector3.up * Nub2Vertical);
					rightNub.transform.Translate(Vector3.left * Nub2Horizontal);
				}				
			}
			
			if(mogaPro)			{
				
				// Clicking a Pro stick pushes it 0.03 units along local -z, and releasing it
				// brings it back.
				if(MogaInput.GetKeyDown(KeyCode.JoystickButton8)){
					leftNub.transform.Translate(0,0,-0.03f);
				} 
				if(MogaInput.GetKeyUp(KeyCode.JoystickButton8)){
					leftNub.transform.Translate(0,0,+0.03f);
				} 
				if(MogaInput.GetKeyDown(KeyCode.JoystickButton9)){
					rightNub.transform.Translate(0,0,-0.03f);
				} 
				if(MogaInput.GetKeyUp(KeyCode.JoystickButton9)){
					rightNub.transform.Translate(0,0,0.03f);
				} 	
				
				// A trigger axis of 0 to 1 maps to 0 to 12.5 degrees, and only the change since
				// the last frame is rotated. Moving from 2 to 5 turns the trigger by -3 degrees
				// about z, and going back to 2 turns it by +3.
				l2Trigger= MogaInput.GetAxis("L2")*12.5f;
				l2Trigger= Mathf.Clamp(l2Trigger,0,12.5f);
			
				if(l2Trigger!=oldL2Value)
				{
					if(l2Trigger>oldL2Value)
					{
						float delta;
						delta=l2Trigger-oldL2Value;
						l2button.transform.Rotate(0,0,-delta,Space.Self);
						oldL2Value=l2Trigger;
					}
					else if(l2Trigger<oldL2Value)
					{
						float delta;
						delta=oldL2Value-l2Trigger;
						l2button.transform.Rotate(0,0,delta,Space.Self);
						oldL2Value=l2Trigger;
					}
				}
				
				
				r2Trigger= MogaInput.GetAxis("R2")*12.5f;
				r2Trigger= Mathf.Clamp(r2Trigger,0,12.5f);
				if(r2Trigger!=oldR2Value)
				{
					if(r2Trigger>oldR2Value)
					{
						float delta;
						delta=r2Trigger-oldR2Value;
						r2button.transform.Rotate(0,0,-delta,Space.Self);
						oldR2Value=r2Trigger;
					}
					else if(r2Trigger<oldR2Value)
					{
						float delta;
						delta=oldR2Value-r2Trigger;
						r2button.transform.Rotate(0,0,delta,Space.Self);
						oldR2Value=r2Trigger;
					}
				}
				
				// D-pad up and down tilt dPadBaseX by ±7.5 degrees about z, and left and right
				// tilt dPadBaseY about x; each release undoes its press.
				if (MogaInput.GetKeyDown (KeyCode.JoystickButton12)){
					dPadBaseX.transform.Rotate(0,0,-7.5f,Space.Self);
				} 
				if (MogaInput.GetKeyUp(KeyCode.JoystickButton12)){			
					dPadBaseX.transform.Rotate(0,0,7.5f,Space.Self);
				}	
				
				if (MogaInput.GetKeyDown (KeyCode.JoystickButton13)){
					dPadBaseX.transform.Rotate(0,0,7.5f,Space.Self);
				} 
				if (MogaInput.GetKeyUp(KeyCode.JoystickButton13)){			
					dPadBaseX.transform.Rotate(0,0,-7.5f,Space.Self);
				}	

				if (MogaInput.GetKeyDown (KeyCode.JoystickButton14)){
					dPadBaseY.transform.Rotate(7.5f,0,0,Space.Self);
				} 
				if (MogaInput.GetKeyUp(KeyCode.JoystickButton14)){			
					dPadBaseY.transform.Rotate(-7.5f,0,0,Space.Self);
				}	
				
				if (MogaInput.GetKeyDown (KeyCode.JoystickButton15)){
					dPadBaseY.transform.Rotate(-7.5f,0,0,Space.Self);
				} 
				if (MogaInput.GetKeyUp(KeyCode.JoystickButton15)){			
					dPadBaseY.transform.Rotate(7.5f,0,0,Space.Self);
				}											
			}
				
			// These buttons work on both models: the face and menu buttons sink along local z,
			// while L1 and R1 sink along local y.
			if (MogaInput.GetKeyDown (KeyCode.JoystickButton0)){
				aButton.transform.Translate(0,0,-0.03f);
			} 
			if (MogaInput.GetKeyUp(KeyCode.JoystickButton0)){			
				aButton.transform.Translate(0,0,0.03f);
			}
			
			if (MogaInput.GetKeyDown (KeyCode.JoystickButton1)){
				bButton.transform.Translate(0,0,-0.03f);
			}	
			if (MogaInput.GetKeyUp (KeyCode.JoystickButton1)){
				bButton.transform.Translate(0,0,0.03f);
			} 	
			
			if (MogaInput.GetKeyDown(KeyCode.JoystickButton2)){
				xButton.transform.Translate(0,0,-0.03f);
			} 
			if (MogaInput.GetKeyUp(KeyCode.JoystickButton2)){			
				xButton.transform.Translate(0,0,0.03f);
			}					
			
			if (MogaInput.GetKeyDown(KeyCode.JoystickButton3)){
				yButton.transform.Translate(0,0,-0.03f);
			} 
			if (MogaInput.GetKeyUp(KeyCode.JoystickButton3)){
				yButton.transform.Translate(0,0,0.03f);
			}			
			
			if (MogaInput.GetKeyDown (KeyCode.JoystickButton4)){
				l1button.transform.Translate(0,-0.03f,0);
			} 
			if (MogaInput.GetKeyUp (KeyCode.JoystickButton4)){			
				l1button.transform.Translate(0,0.03f,0);
			} 	
			
			if (MogaInput.GetKeyDown (KeyCode.JoystickButton5)){
				r1button.transform.Translate(0,-0.03f,0);
			} 
			if (MogaInput.GetKeyUp (KeyCode.JoystickButton5)){			
				r1button.transform.Translate(0,0.03f,0);
			} 					
			
			if (MogaInput.GetKeyDown(KeyCode.JoystickButton6)){
				selectButton.transform.Translate(0,0,-0.03f);
			} 
			if (MogaInput.GetKeyUp(KeyCode.JoystickButton6)){
				selectButton.transform.Translate(0,0,0.03f);
			} 	
			if (MogaInput.GetKeyDown(KeyCode.JoystickButton7)){
				startButton.transform.Translate(0,0,-0.03f);
			} 
			if (MogaInput.GetKeyUp(KeyCode.JoystickButton7)){
				startButton.transform.Translate(0,0,0.03f);
			} 
			
			//Debugging and Testing
			if (MogaInput.GetKeyDown(KeyCode.JoystickButton0) && MogaInput.GetKeyDown(KeyCode.JoystickButton1) ) {
				// Pressing A and B on the same frame stops the shown model's rigidbody motion;
				// pressing L1 and R1 together below does the same.
				if(mogaPro==true){
					mogaCtrlPro.rigidbody.angularVelocity = Vector3.zero;
					mogaCtrlPro.rigidbody.velocity = Vector3.zero;		
				} else{
					mogaCtrl.rigidbody.angularVelocity = Vector3.zero;
					mogaCtrl.rigidbody.velocity = Vector3.zero;			
				}
			}
			
			if (MogaInput.GetKeyDown(KeyCode.JoystickButton4) && MogaInput.GetKeyDown(KeyCode.JoystickButton5) ) {
				if(mogaPro==true){
					mogaCtrlPro.rigidbody.angularVelocity = Vector3.zero;
					mogaCtrlPro.rigidbody.velocity = Vector3.zero;		
				} else{
					mogaCtrl.rigidbody.angularVelocity = Vector3.zero;
					mogaCtrl.rigidbody.velocity = Vector3.zero;			
				}
			}			
	}
	
	/// <summary>
	/// Exactly one of the two models is active at a time, and SetActiveRecursively switches their
	/// children as well.
	/// </summary>
	void showMogaProController(bool showPad){
		if(showPad){
			mogaCtrl.SetActiveRecursively(false);
			mogaCtrlPro.SetActiveRecursively(true);				
		}else {
			mogaCtrlPro.SetActiveRecursively(false);
			mogaCtrl.SetActiveRecursively(true);				
		}			
	}
	
	/// <summary>
	/// The angle is wrapped by one turn when it lies beyond ±360 and then clamped. For example, 370
	/// becomes 10 and stays 10 within ±20, while -400 becomes -40 and is clamped to -20.
	/// </summary>
	public static float ClampAngle ( float angle, float min, float max ) {
     if (angle < -360)
        angle += 360;
     if (angle > 360)
        angle -= 360;
     return Mathf.Clamp (angle, min, max);
	}
	
	private GameObject aButton;
	private GameObject bButton;
	private GameObject xButton;
	private GameObject yButton;
	private GameObject startButton;
	private GameObject selectButton;
	private GameObject leftNub;
	private GameObject rightNub;
	private GameObject rightNubOrigin;
	private GameObject leftNubOrigin;	

	private GameObject mogaCtrl;
	private GameObject mogaCtrlPro;	
	private GameObject l1button;
	private GameObject r1button;
	private GameObject l2button;
	private GameObject r2button;	
	private GameObject detectingPlane;
	private GameObject dPadBaseX;
	private GameObject dPadBaseY;	
	private GameObject sceneLighting;	
	
	/// <summary>
	/// Set on the first connected frame; it decides which branches mogaUpdate takes.
	/// </summary>
	private bool mogaPro;
	/// <summary>
	/// Set after the part lookups and cleared on disconnect, so reconnecting repeats the lookups.
	/// </summary>
	private bool padFound;
	
	/// <summary>
	/// On the Pro model these hold the accumulated tilt angles in degrees; on the standard model,
	/// the per-frame movement just applied.
	/// </summary>
	float Nub1Vertical;
	float Nub1Horizontal;
	
	float Nub2Vertical;
	float Nub2Horizontal;	
	
	/// <summary>
	/// Holds the last trigger angle, so only the change is rotated each frame.
	/// </summary>
	float oldR2Value;
	float r2Trigger;
	
	float oldL2Value;
	float l2Trigger;	
}
