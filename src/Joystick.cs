using UnityEngine;
using System.Collections.Generic;

// Joystick
// Joystick with tap recognition


[RequireComponent(typeof(GUITexture))]
public class Joystick : MonoBehaviour
{
		// A simple joystick with tap recognition.
	
		//Static Variables
		static string joysticksTag = "joystick";
		/// <summary>
		/// Shared by all joysticks and filled once, by the first Awake that runs, from objects
		/// carrying the joystick tag. Joysticks created later are not in it.
		/// </summary>
		static List<Joystick> joysticks;
		static bool enumeratedJoysticks = false;
		/// <summary>
		/// Seconds after a first tap during which further taps add to tapCount.
		/// </summary>
		static float tapTimeDelta = 0.3f;
	
		//Public Variables
		public Vector2 deadZone = Vector2.zero;
		public bool touchPad = false;
		public bool fadeGUI = false;
		public bool normalize = false;
		
		/// <summary>
		/// -1 until the first Update. It drops to 0 whenever the tap window has run out.
		/// </summary>
		public int tapCount = -1;

		//Private variables.
		Rect touchZone;
		float tapTimeWindow;
		
		private int lastFingerId = -1;	//no finger

		Vector2 fingerDownPos;

		float firstDeltaTime = 0.5f;

		private GUITexture gui;			// Joystick graphic.
		private Rect defaultRect;		// Default position / extents of the joystick graphic.
		private Boundary guiBoundary = new Boundary();	// Boundary for joystick graphic.
		private Vector2 guiTouchOffset;	// Offset to apply to touch input.
		private Vector2 guiCenter;		// Center of joystick.

		// having Color.grey in the Inspector doesn't work b/c of the opaque alpha
		Color alphaColor = new Color(0.5f, 0.5f, 0.5f, 0.25f);
		Color normalColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	
		//properties
		public bool isFingerDown {
				get {
						return (lastFingerId != -1);
				}
		} //end isFingerDown

		/// <summary>
		/// Setting a finger id resets this joystick only if it is tracking that same finger. Update
		/// uses this so one finger drives at most one joystick.
		/// </summary>
		public int latchedFinger {
				set {
						if (lastFingerId == value) {
								// another joystick has latched this finger: this joystick must be reset
								Restart ();
						} //end if
				}
		} //end latched finger

		public Vector2 position { get; private set; }

		/// <summary>
		/// Runs when the component is added or reset in the editor. The tag is what lets Awake's
		/// tag search find this joystick, so a missing tag is rethrown rather than ignored.
		/// </summary>
		private void Reset ()
		{
				try {
						gameObject.tag = joysticksTag; //add to Joysticks tag in Unity
				} catch (System.Exception) {
						Debug.LogError ("The \"" + joysticksTag + "\" tag has not yet been defined in the Tag Manager.");
						throw;
				} //end try/catch
		} //end reset function

		void Awake ()
		{
				useGUILayout = false;
		
				// Cache the GUITexture component
				gui = GetComponent<GUITexture> ();
				// Without a texture the object is deactivated and the rest of Awake is skipped, so
				// the rect and boundaries are never set.
				if (gui.texture == null) {
						Debug.LogError ("Joystick object requires a valid texture!");
						gameObject.active = false;
						return;
				} //end null check

				//Find joystick gameObjects with the Joystick tag and add to joystick list
				if (!enumeratedJoysticks) {
						try {
								GameObject[] taggedJoysticks = GameObject.FindGameObjectsWithTag (joysticksTag);
								joysticks = new List<Joystick> (taggedJoysticks.Length);
								foreach (GameObject go in taggedJoysticks) {
										Joystick joystick = go.GetComponent<Joystick> (); //get joystick script on game object
										if (joystick == null) {
												throw new System.NullReferenceException ("Joystick gameObject found without a suitable Joystick component.");
										} //end joystick null check
										joysticks.Add (joystick); //add to the list
								} //end foreach
								enumeratedJoysticks = true;
						} catch (System.Exception ex) {
								Debug.LogError ("Error collecting Joystick objects: " + ex.Message);
								throw;
						} //end try/catch
				} //end enumeratedJoystick if


				// Store the default rect for the gui, so we can snap back to it
				// instead of PixelInset in resolutions reinserts the objects
				defaultRect = gui.pixelInset;
				// The transform position is read as a screen fraction: x = 0.1 on a
				// 1000-pixel-wide screen shifts the rect 100 pixels right. The transform is then
				// zeroed so the graphic is placed by its pixel inset alone.
				defaultRect.x += transform.position.x * Screen.width; //offset from middle of screen
				defaultRect.y += transform.position.y * Screen.height; //use bottom left corner of screen
				transform.position = new Vector3 (0, 0, transform.position.z);
		
				//tracking area
				if (touchPad) {
						touchZone = defaultRect;	
				} else { //touch zone is the joystick rect (center of circle)
						//center of joystick	
						guiTouchOffset.x = defaultRect.width * 0.5f;
						guiTouchOffset.y = defaultRect.height * 0.5f;
				
						guiCenter.x = defaultRect.x + guiTouchOffset.x;
						guiCenter.y = defaultRect.y + guiTouchOffset.y;
						
						guiBoundary.min.x = defaultRect.x - guiTouchOffset.x;
						guiBoundary.max.x = defaultRect.x + guiTouchOffset.x;
						guiBoundary.min.y = defaultRect.y - guiTouchOffset.y;
						guiBoundary.max.y = defaultRect.y + guiTouchOffset.y;
				} //end areas
		} //end awake task

    /// <summary>
    /// Reassign the pixel inset for changing resolutions, adjusts the boundaries for the touch zones
    /// </summary>
		public void reAssignPixelInset() {
            defaultRect = gui.pixelInset;
            defaultRect.x += transform.position.x * Screen.width; //offset from middle of screen
            defaultRect.y += transform.position.y * Screen.height; //use bottom left corner of screen
            transform.position = new Vector3(0, 0, transform.position.z);

            //tracking area
            if (touchPad) {
                touchZone = defaultRect;
            }
            else { //touch zone is the joystick rect (center of circle)
                //center of joystick	
                guiTouchOffset.x = defaultRect.width * 0.5f;
                guiTouchOffset.y = defaultRect.height * 0.5f;

                guiCenter.x = defaultRect.x + guiTouchOffset.x;
                guiCenter.y = defaultRect.y + guiTouchOffset.y;

                guiBoundary.min.x = defaultRect.x - guiTouchOffset.x;
                guiBoundary.max.x = defaultRect.x + guiTouchOffset.x;
                guiBoundary.min.y = defaultRect.y - guiTouchOffset.y;
                guiBoundary.max.y = defaultRect.y + guiTouchOffset.y;
            } //end areas
		} //end assign pixel inset

		public void Enable ()
		{
				enabled = true;
		} //end enable function

		public void Disable ()
		{
				enabled = false;
		} //end disable function

		/// <summary>
		/// Also triggered by other joysticks through latchedFinger when they take this one's
		/// finger.
		/// </summary>
		public void Restart ()
		{
				if (gui != null) {
						gui.pixelInset = defaultRect; //return back to normal pixel inset
						gui.color = alphaColor; //make joystick faded
				}
				lastFingerId = -1; //no finger touch
				position = Vector2.zero; //0 position
				fingerDownPos = Vector2.zero;
		} //end restart

		void Update ()
		{
				int count = Input.touchCount;
				
				// Adjust the tap time window while it still available
				if (tapTimeWindow > 0) {
						tapTimeWindow -= Time.deltaTime;
				} else { //0 or less
						tapCount = 0; //no taps
				} //end elses

				//no touches active
				if (count == 0) {
						// With no touches the joystick restarts every frame, so position reads
						// zero while idle.
						Restart ();
				} else { 
						//go through all touches until i hit the control
						for (int i = 0; i < count; i++) {
								Touch touch = Input.GetTouch (i); //get the touch

							    //get the touch position
								Vector2 guiTouchPos = touch.position - guiTouchOffset;

								//is the finger is in the area of this joystick (i.e. "owned" by it)
                                bool shouldLatchFinger = false;
                                // A touch pad claims touches inside its zone. Any control, touch
                                // pad included, also claims touches that hit its graphic.
                                if (touchPad && touchZone.Contains (touch.position)) {
                                    shouldLatchFinger = true;
                                } //end touchPad if
                                else if (gui.HitTest(touch.position)) {
                                    shouldLatchFinger = true;
                                } //end hit test if

								//save the finger
				                if (shouldLatchFinger) {
									//new touch id: assign it to me
				                    if (lastFingerId == -1 || lastFingerId != touch.fingerId) { 
												lastFingerId = touch.fingerId;
												fingerDownPos = touch.position;

												if (tapTimeWindow > 0) {
														tapCount++;
												} else {
														tapCount = 1;
														tapTimeWindow = tapTimeDelta;
												} 

												// the joystick latched this finger so other joysticks must reset if they are using it
                                      			foreach (Joystick j in joysticks) {
														if (j == this) continue;
														j.latchedFinger = touch.fingerId;
											    } //end foreach
									    } //end finger id
                                } //end got the finger
							
								//the same finger was touched again
								if (lastFingerId == touch.fingerId) {	
										//register the finger taps, maintain max if TouchScreen was active for a short period
										if (touch.tapCount > tapCount) {
												tapCount = touch.tapCount;
										} //end touchcount

										if (touchPad) {
												//x and y position of finger down
												position = new Vector2( Mathf.Clamp((touch.position.x - fingerDownPos.x) / (touchZone.width / 2f), -1.0f, 1.0f),
			                                                    	Mathf.Clamp((touch.position.y - fingerDownPos.y) / (touchZone.height / 2), -1.0f, 1.0f));
										} else {
												gui.color = normalColor; //normal color while pressing joystick
												// Clamping keeps the graphic within half its size of
												// its default corner.
												gui.pixelInset = new Rect(Mathf.Clamp(guiTouchPos.x, guiBoundary.min.x, guiBoundary.max.x),
			                                                          Mathf.Clamp(guiTouchPos.y, guiBoundary.min.y, guiBoundary.max.y),
			                                                          gui.pixelInset.width, gui.pixelInset.height); 
										} //end touchpad bool
										//reset the joystick once the finger is lifted
										if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
												Restart (); //restart the joystick
										} //end if
								} //end checking for same finger with same id
							
						} //end for loop
				} //end else (count > 0)

				if (!touchPad) { //joystick insteasd of touchpad
						// The inset's displacement over the half size: an inset 25 pixels right of
						// default with an offset of 50 gives x = 0.5. The clamp keeps it within -1
						// to 1.
						position = new Vector2((gui.pixelInset.x + guiTouchOffset.x - guiCenter.x) / guiTouchOffset.x, (gui.pixelInset.y + guiTouchOffset.y - guiCenter.y) / guiTouchOffset.y);
				} //end joystick

				// Normalize the tap data a little bit
				float absJoyPosX = position.x;
				if (absJoyPosX < 0) {
						absJoyPosX *= -1.0f;
				} //end absolute check

				float absJoyPosY = position.y;
				if (absJoyPosY < 0) {
						absJoyPosY *= -1.0f;
				} //end absolute check
			
				//if joystick x does not have the deadzone value, it becomes zero
				if (absJoyPosX < deadZone.x) { 
						position = new Vector2(0, position.y);
				} else if (normalize) { //otherwise normalize it properly
						position = new Vector2(Mathf.Sign(position.x) * (absJoyPosX - deadZone.x) / (1 - deadZone.x),position.y); 
				} //end else if

				//if joystick y does not have the deadzone value, it becomes zero
				if (absJoyPosY < deadZone.y) { 
						position = new Vector2(position.x, 0); 
				} else if (normalize) { //otherwise normalize it properly
						position = new Vector2(position.x, Mathf.Sign(position.y) * (absJoyPosY - deadZone.y) / (1 - deadZone.y)); 
				} //end else if
		} //end update function
} //end class Joystick
