/*
 * Drives the full-screen map camera, which renders into a temporary 1024x1024 texture shown on the
 * "Map Content" renderer while this component is enabled, and hands back to the minimap camera
 * when disabled. On each level load it rebuilds the list of quest-area indicators from children of
 * an "Indicators" object. On enable it finds the current quest's area, from the target quest when
 * it is in the loaded scene or else from that scene's indicator, then draws a smoothed NavMesh
 * path toward it and places the quest circle meshes there. Update pans the map with one finger,
 * pinch-zooms with two, and eases the camera toward the target set by the centering buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

public class FullMap : MonoBehaviour {
	
	#region Full Map
	
	//Path
	public Material mapPathMaterial;

	/// <summary>
	/// The bitmask holds layers 10 and 23, which the downward raycasts use to find ground height
	/// under the player and under the path target.
	/// </summary>
	private LayerMask groundMask = ( 1 << 10 ) | ( 1 << 23 );   
	
	//Camera
	private int minZoom = 20;
	/// <summary>
	/// Every zoom change clamps the orthographic size into 20..200.
	/// </summary>
	private int maxZoom = 200;
	
	private Transform cameraMapTransform;
	private Camera cameraMap;

	//Quest Mesh	
	public Transform mapSphere;
	private BuildFilledCircleMesh mapSphereScript;
	
	public Transform mapSphereAnimated;
	private BuildCircleMesh mapSphereAnimatedScript;
	
	//Path
	private VectorLine vectorLine;
	
	//Buttons
	public UIButton centerMapQuestButton;	
	
	//Auto Center
	private bool autoMovement;
	private Vector3 autoMovementEnd;
	
	
	private Camera minimapCamera;
	public Transform minimapIcon;
	
	/// <summary>
	/// One quest area per scene: mapPosition and mapRadius describe the circle, and mapOffset is
	/// the point the path is routed toward.
	/// </summary>
	public class Indicator{
	
		public int questScene;
		public Vector3 mapPosition;
		public float mapRadius;
		public Vector3 mapOffset;
		
		public Indicator(){}
		
		public Indicator(int _questScene, Vector3 _mapPosition, float _mapRadius, Vector3 _mapOffset){
			questScene = _questScene;
			mapPosition = _mapPosition;
			mapRadius = _mapRadius;
			mapOffset = _mapOffset;
		}
	}
	
	/// <summary>
	/// This is cleared and refilled on each level load, and getIndicatorForScene searches it.
	/// </summary>
	private List<Indicator>	indicators = new List<Indicator>();
	
	#endregion
	
	
	#region Original Map Script
	
	private void Awake(){
		cameraMapTransform = GetComponent<Transform>();
		cameraMap = GetComponent<Camera>();
		
		mapSphereScript = mapSphere.GetComponent<BuildFilledCircleMesh>();
		mapSphereAnimatedScript = mapSphereAnimated.GetComponent<BuildCircleMesh>();
		
		// This camera and cameraMap are switched in turn: OnEnable turns this one off and
		// OnDisable turns it back on.
		minimapCamera = GameObject.Find("Minimap Camera").GetComponent<Camera>();
	}
	
	private void Start(){
		if(fullMap == null){
			// OnEnable does the same lookup, because it can run before Start.
			fullMap = GameObject.Find("Map Content").GetComponent<Renderer>();
		}
	}
	
	private void OnLevelWasLoaded(int _level)
	{
		// Level 2, the same index OnDisable skips, leaves the map's state untouched.
		if(_level == 2) //IMPORTANT
			return;

		// The rest of the method keys off GameManager.levelToLoad rather than the index Unity
		// passes in.
		_level = GameManager.levelToLoad;
				
		deleteDisableFog();
		
		// Each load resets the camera height to 140.
		transform.position = new Vector3(transform.position.x, 140, transform.position.z);
			
		// Scenes at or after Cave in the GameManager.Scenes order get a fresh DisableFog, and the
		// old one was removed just above.
		if(_level >= (int)GameManager.Scenes.Cave)
			gameObject.AddComponent<DisableFog>();
		
		
		indicators.Clear();
		
		//Looking for indicators
		GameObject indicatorsGO = GameObject.Find("Indicators");
		if(indicatorsGO != null){
			Transform indicatorsTransform = indicatorsGO.GetComponent<Transform>();
		
			int count = indicatorsTransform.GetChildCount();
			for(int i = 0; i < count; i++){
				Transform child = indicatorsTransform.GetChild(i);
				
				// Child names are split on spaces and the second token is parsed as the scene
				// number, so a child named "Area 5" maps to scene 5. A name without a second
				// numeric token makes int.Parse throw. Each child also needs a SphereCollider for
				// the radius and at least one child of its own for the path point.
				string[] indicatorSplit = child.name.Split(' ');
				
				int _questScene = int.Parse(indicatorSplit[1]);
				Vector3 positionMap = child.position;
				float radiusMap = child.GetComponent<SphereCollider>().radius;
				Vector3 pathMap = child.GetChild(0).position;
				
				indicators.Add(new Indicator(_questScene, positionMap,  radiusMap, pathMap));
			}
		}
		
		centerMinimapIcon();
	}
	
	/// <summary>
	/// Returns the first indicator whose scene matches, or null when none does.
	/// </summary>
	public Indicator getIndicatorForScene(int _scene){
		Indicator toReturn = null;
		
		foreach(Indicator ind in indicators){
			if(ind.questScene == _scene){
				toReturn = ind;
				break;
			}
		}
		
		return toReturn;
	}
	
	
	private void deleteDisableFog(){
		DisableFog disableFogScript = GetComponent<DisableFog>();
		if(disableFogScript != null)
			Destroy(disableFogScript);
	}
	
	


	#region Public Methods
	public void centerMapToPlayer(){
		
		GameManager.playerScript.effectManagerScript.playClickSFX();
		
		// Only x and z follow the player, and Update then eases the camera there.
		autoMovementEnd = new Vector3(
									GameManager.playerTransform.position.x,
									cameraMapTransform.position.y,
									GameManager.playerTransform.position.z);
		autoMovement = true;
	}
	
	public void centerMapToQuest(){
		
		// With no current quest this returns before the click sound plays.
		if(Character.GetInstance().currentQuest == null)
			return;
		
		
		GameManager.playerScript.effectManagerScript.playClickSFX();
		
		Vector3 questAreaPosition = Vector3.zero;
		
		int questScene = 0;
		// The scene used is the target quest's scene when one is set, otherwise the current
		// quest's own scene.
		if(Character.GetInstance().currentQuest.targetQuest == null)
			questScene = Character.GetInstance().currentQuest.questSceneLevel;
		else
			questScene = Character.GetInstance().currentQuest.targetQuest.currentQuest.questSceneLevel;
		
		if(questScene == GameManager.levelToLoad && Character.GetInstance().currentQuest.targetQuest != null){
			// Reached when the scene matches and a target quest is set.
			questAreaPosition = Character.GetInstance().currentQuest.targetQuest.getTargetArea();
		}else{
			
			Indicator currentIndicator = getIndicatorForScene(questScene);
			
			// If the scene has no indicator, the target stays at world x=0, z=0.
			if(currentIndicator != null){
				questAreaPosition = currentIndicator.mapPosition;
			}
		}
		
		questAreaPosition = new Vector3(questAreaPosition.x, cameraMapTransform.position.y, questAreaPosition.z);
		autoMovementEnd = questAreaPosition;
		autoMovement = true;
		}
	#endregion
	
	#region Old Map Methods
	private void zoomIn(){
		
		GameManager.playerScript.effectManagerScript.playClickSFX();
		
		// Example: with speed 4, a size of 22 becomes 18 and is clamped up to 20.
		cameraMap.orthographicSize = Mathf.Clamp(cameraMap.orthographicSize - speed, minZoom, maxZoom);	
	}
	
	private void zoomOut(){
		
		GameManager.playerScript.effectManagerScript.playClickSFX();
		
		cameraMap.orthographicSize = Mathf.Clamp(cameraMap.orthographicSize + speed, minZoom, maxZoom);		
	}
	
	public void centerMap(){
		cameraMapTransform.position = new Vector3(GameManager.playerTransform.position.x,
										cameraMapTransform.position.y,
										GameManager.playerTransform.position.z);

	}
	
	public void centerMinimapIcon(){
		if(minimapIcon != null){
			
			Vector3 iconPosLocal = minimapIcon.localPosition;
		
			// The local Y depends on the loaded scene: 125 for OverWorld (the world Y is also set
			// to 125), 6 for Cave, and 10 for every other scene.
			if(GameManager.levelToLoad == (int)GameManager.Scenes.OverWorld)
			{
				minimapIcon.localPosition = new Vector3(iconPosLocal.x, 125f, iconPosLocal.z);
				minimapIcon.position = new Vector3(minimapIcon.position.x, 125f, minimapIcon.position.z);				
			}				
			else if(GameManager.levelToLoad == (int)GameManager.Scenes.Cave)			
				minimapIcon.localPosition = new Vector3(iconPosLocal.x, 6f, iconPosLocal.z);			
			else if(GameManager.levelToLoad == (int)GameManager.Scenes.Dungeon)
				minimapIcon.localPosition = new Vector3(iconPosLocal.x, 10f, iconPosLocal.z);   				
			else
				minimapIcon.localPosition = new Vector3(iconPosLocal.x, 10f, iconPosLocal.z);
			
		}
	}
	
	#endregion
	
	
	#endregion
	
	
	#region Scripts Depencencies
	
	private RenderTexture fullMapRenderTexture;
	private Renderer fullMap;	
	
	
	private void OnEnable(){		
		// The texture is taken from Unity's temporary pool here and released in OnDisable.
		fullMapRenderTexture = RenderTexture.GetTemporary(1024, 1024, 0);
		fullMapRenderTexture.name = "fullmap temp";
		cameraMap.targetTexture = fullMapRenderTexture;		
		
		if(fullMap == null)
			fullMap = GameObject.Find("Map Content").GetComponent<Renderer>();		
		fullMap.material.SetTexture("_MainTex", fullMapRenderTexture);		

		autoMovement = false;
		
		centerMinimapIcon();
		centerMap();
		
		cameraMap.enabled = true;
		minimapCamera.enabled = false;
		
		// The quest button is hidden when there is no quest or only QuestsDone, and the path and
		// quest circles are then not touched on this enable.
		if(Character.GetInstance().currentQuest == null || Character.GetInstance().currentQuest.questName == Quest.QuestName.QuestsDone){
			centerMapQuestButton.Hide(true);
			return;
		}else{
			centerMapQuestButton.Hide(false);
		}
	
		float addedHeight = 0;
		// Path points and circles are drawn at Y=122 in scenes past index 3 and at Y=0 otherwise.
		if(Application.loadedLevel > 3)
			addedHeight = 122f; //So the lines are renderd well is dungeons that are too high
		else
			addedHeight = 0f; 
		
		if(Character.GetInstance().currentQuest != null){
			//Path		
			NavMeshPath path = new NavMeshPath ();
			
			RaycastHit hitInfo;				
			RaycastHit hitInfoTarget;		
			
			
			Vector3 startPosition = GameManager.playerTransform.position;	
			
			Vector3 customRaycastStart = new Vector3(startPosition.x, 400, startPosition.z);
	 		if(Physics.Raycast(customRaycastStart, Vector3.down, out hitInfo, Mathf.Infinity, groundMask))		
				startPosition = hitInfo.point; //Got the correct Y pos for player
		
		
			
			Vector3 endArea = Vector3.zero;
			// Used when no area is found; a found target quest or indicator overrides it.
			float radiusArea = 60f; //default in case we didnt find the correct scene	
			
			Indicator currentIndicator = new Indicator();
			
			int questScene = 0;
			if(Character.GetInstance().currentQuest.targetQuest == null)
				questScene = Character.GetInstance().currentQuest.questSceneLevel;
			else
				questScene = Character.GetInstance().currentQuest.targetQuest.currentQuest.questSceneLevel;
			
			if(questScene == GameManager.levelToLoad && Character.GetInstance().currentQuest.targetQuest != null){
				endArea = Character.GetInstance().currentQuest.targetQuest.getTargetArea();			
				radiusArea = Character.GetInstance().currentQuest.targetQuest.getTargetAreaRadius();					
			}else{
				
				currentIndicator = getIndicatorForScene(questScene);			
				if(currentIndicator != null)						
				{
					endArea = currentIndicator.mapPosition;
					radiusArea = currentIndicator.mapRadius;					
				}				
			}
			
			// The area centre is flattened to the player's ground height so the inside-sphere test
			// and the ray clip below compare like heights.
			endArea = new Vector3(endArea.x, startPosition.y, endArea.z);
			
			if(!GameManager.playerInsideSphere(endArea, radiusArea)){	//Only draws path if the player is not inside the quest area sphere			
				
				Vector3 endAreaOffset = Vector3.zero;
				
				if(questScene == GameManager.levelToLoad && Character.GetInstance().currentQuest.targetQuest != null){
					endAreaOffset = Character.GetInstance().currentQuest.targetQuest.getTargetAreaOffset();
				}else{					
					if(currentIndicator != null)
						endAreaOffset = currentIndicator.mapOffset;
				}
				
				// The target's ground height is found by casting down from Y=400, the same way as
				// for the player above.
				customRaycastStart = new Vector3(endAreaOffset.x, 400, endAreaOffset.z);	
				if(Physics.Raycast(customRaycastStart, Vector3.down, out hitInfoTarget, Mathf.Infinity, groundMask))
					endAreaOffset = hitInfoTarget.point; //Got the correct Y pos				
				
				
				// Ray-sphere intersection: Ray normalizes its direction, so dot is the distance
				// along the ray to the point nearest the area centre, and distanceSqr is the
				// squared gap from that point to the centre. If the ray passes inside the circle,
				// t0 is where it enters. Example: start at (0,0,0), area centre and offset at
				// (100,0,0), radius 60, giving dot=100, distanceSqr=0, thc=60 and t0=40. The
				// endpoint moves to (40,0,0) on the circle's edge.
				float radiusSqr = radiusArea * radiusArea;							
				
				// If start is overlapping the sphere, find the mit-point between start and end
				Ray ray = new Ray(startPosition, (endAreaOffset - startPosition));
				
				Vector3 difference = endArea - ray.origin;
				float dot = Vector3.Dot (difference, ray.direction);
				
				// A non-positive dot means the area centre is behind the start, and then the
				// endpoint keeps its original value.
				if (dot > 0.0f) {
					float distanceSqr = Vector3.Dot (difference, difference) - dot * dot;
					if (distanceSqr < radiusSqr) {
						float thc = Mathf.Sqrt (radiusSqr - distanceSqr);
						float t0 = dot - thc;					
						
						endAreaOffset = ray.GetPoint(t0);
					}		
					
				}			
				
				
				
				bool foundPath = NavMesh.CalculatePath(startPosition, endAreaOffset, -1, path);
						
				
				//If we didnt find a path, hit the navmesh around the positions
				if (!foundPath){					
					
					NavMeshHit navMeshHit;
					navMeshHit = new NavMeshHit ();
					
					if (NavMesh.SamplePosition (startPosition, out navMeshHit, 40, -1)) {
						startPosition = navMeshHit.position;
						
						foundPath = NavMesh.CalculatePath(startPosition, endAreaOffset, -1, path);
					}
					
					if (!foundPath){						
						navMeshHit = new NavMeshHit ();
						
						if (NavMesh.SamplePosition (endAreaOffset, out navMeshHit, 40, -1)) {
							endAreaOffset = navMeshHit.position;
							
							foundPath = NavMesh.CalculatePath(startPosition, endAreaOffset, -1, path);
						}						
					}
				}
				
				VectorLine.vectorLayer3D = 25; //Layer used by the camera with the vectorline	
				VectorLine.SetCamera3D(cameraMap);
				
				if(foundPath){				
					
					//Path
					int num = 250; // Number of points in the path line
					// Each corner is flattened to the same drawing height so the line lies flat
					// under the orthographic map camera.
					int pathCount = path.corners.Length;
					Vector3[] points = new Vector3[pathCount];
					
					for (int i = 0; i < pathCount; i++) {
						points[i] = new Vector3(path.corners[i].x, addedHeight, path.corners[i].z);
					}
					
					// Create a 3D vector line, line type is Continuous. Lines are on layer 25 and have a width of 30 pixels.
					vectorLine = new VectorLine("questPath", new Vector3[num + 1], mapPathMaterial, 30, LineType.Continuous);
					vectorLine.joins = Joins.Fill;
					vectorLine.layer = 25;
					vectorLine.MakeSpline(points, num, false); //Makes a spline with the player path, smoothing the points						
					vectorLine.Draw3D();
					vectorLine.SetTextureScale(1);
					
				}
			}			
		}
	
		
		//The quest sphere has to be centered before we can update the button for the player center
		if(Character.GetInstance().currentQuest != null){
			Vector3 areaPosition = Vector3.zero;			
			
			int questScene = 0;
			if(Character.GetInstance().currentQuest.targetQuest == null)
				questScene = Character.GetInstance().currentQuest.questSceneLevel;
			else
				questScene = Character.GetInstance().currentQuest.targetQuest.currentQuest.questSceneLevel;
			
			if(questScene == GameManager.levelToLoad && Character.GetInstance().currentQuest.targetQuest != null){
				areaPosition = Character.GetInstance().currentQuest.targetQuest.getTargetArea();						
				mapSphereScript.radius = Character.GetInstance().currentQuest.targetQuest.getTargetAreaRadius();				
			}else{
				
				Indicator currentIndicator = getIndicatorForScene(questScene);
				if(currentIndicator != null)						
				{
					areaPosition = currentIndicator.mapPosition;
					mapSphereScript.radius = currentIndicator.mapRadius;					
				}			
			}
			
			Vector3 positions = new Vector3(areaPosition.x, addedHeight, areaPosition.z);		
			
			//Light
			mapSphere.position = positions;
			mapSphere.renderer.enabled = true;
			mapSphereScript.enabled = true;			
			
			//Animated
			mapSphereAnimated.position = positions;			
			// The animated ring's inner radius matches the filled circle's radius, so the ring
			// starts at the circle's edge. If no area was found, both keep their previous radius
			// and are placed at x=0, z=0.
			mapSphereAnimatedScript.innerRadius = mapSphereScript.radius;
			mapSphereAnimated.renderer.enabled = true;				
			mapSphereAnimatedScript.enabled = true;
			
		}else{ 
			
			mapSphere.renderer.enabled = false;
			mapSphereScript.enabled = false;		
			
			mapSphereAnimated.renderer.enabled = false;
			mapSphereAnimatedScript.enabled = false;
		}		
		
	}
	
	private void OnDisable(){
		
		// The early return also skips releasing the texture and swapping the cameras back.
		if(Application.loadedLevel == 2) //preload
			return;
		
		cameraMap.targetTexture = null;
		RenderTexture.ReleaseTemporary(fullMapRenderTexture);
		fullMapRenderTexture = null;
		
		autoMovement = false;

		if(mapSphereAnimatedScript != null){
			mapSphereAnimatedScript.enabled = false;
			mapSphereAnimated.renderer.enabled = false;
		}
		if(mapSphereScript != null){
			mapSphereScript.enabled = false;
			mapSphere.renderer.enabled = false;
		}		
		
		
		cameraMap.enabled = false;
		minimapCamera.enabled = true;
		
		// Each enable makes a new line, and this destroys it so lines do not pile up across
		// openings.
		if(vectorLine != null)
			VectorLine.Destroy(ref vectorLine);
	}
	
	#endregion
	
	
	#region Scripts Renders

	public float scrollingSpeed = -30f;
	public int speed = 4;
	
	public float varianceInDistances = 5f;	
	private Touch touch;
	
	public float minPinchSpeed = 5f;	
	private float touchDelta;	
	private float speedTouch0;
	private float speedTouch1;
	
	private void Update () {		
		//Center map auto movement code
		if(autoMovement){
			// Each frame moves the camera a fraction Time.deltaTime*1.5 of the remaining gap. At
			// 60 fps that is 2.5% per frame, so the motion slows as it nears the target.
			cameraMapTransform.position = Vector3.Lerp(cameraMapTransform.position, autoMovementEnd, Time.deltaTime * 1.5f);
			float sqrDistance = (autoMovementEnd - cameraMapTransform.position).sqrMagnitude;
			
			// The easing ends once the camera is within 1 unit of the target, since the squared
			// distance is below 1.
			if(sqrDistance < 1){
				autoMovement = false; // stopped moving			
								
			}
			
			if(Input.touchCount >= 2){ //Zoom in and out
				pinchToZoom();	
			}
			
			// One-finger panning is ignored while auto-centering runs, but pinch zoom still works.
			return;
		}
		
		if (Input.touchCount == 0)
			return;
		
		if(Input.touchCount >= 2){ //Zoom in and out
			pinchToZoom();	
		}else if(Input.touchCount == 1){ //Move map		
			
			touch = Input.touches[0];
			
			if (touch.phase == TouchPhase.Moved){
		        // Panning is scaled by a negative speed, so the map moves opposite the finger's
		        // screen delta.
		        cameraMapTransform.Translate(touch.deltaPosition * scrollingSpeed * Time.deltaTime);		        
			}	
			
		}
		
	}
	
	private void pinchToZoom(){
		// Distances, speeds and the zoom only change while a finger moves.
		if(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved){
			Vector2 pinch1 = Input.GetTouch(0).position - Input.GetTouch(1).position;
	        // pinch2 is the finger separation one frame earlier, found by subtracting each touch's
	        // delta from its current position.
	        Vector2 pinch2 = Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
 
	        // touchDelta is the change in finger distance, which is negative when the fingers
	        // close.
	        touchDelta = pinch1.magnitude - pinch2.magnitude;
			
			// Each speed is in pixels per second, and both fingers must beat minPinchSpeed for any
			// zoom to happen.
			speedTouch0 = Input.GetTouch(0).deltaPosition.magnitude / Input.GetTouch(0).deltaTime;
            speedTouch1 = Input.GetTouch(1).deltaPosition.magnitude / Input.GetTouch(1).deltaTime;         
		
			// With varianceInDistances 5, a touchDelta of -4 or less makes the size larger and
			// zooms out. Example: a touchDelta of -10 gives -5, which is at most 1, so the size
			// grows.
			if((touchDelta + varianceInDistances) <= 1 && speedTouch0 > minPinchSpeed && speedTouch1 > minPinchSpeed){ 
				cameraMap.orthographicSize = Mathf.Clamp(cameraMap.orthographicSize + speed, minZoom, maxZoom);	
			}
			// Any other touchDelta, including 0 (0+5=5 > 1), makes the size smaller and zooms in,
			// and the result is clamped to 20..200.
			if((touchDelta + varianceInDistances) > 1 && speedTouch0 > minPinchSpeed && speedTouch1 > minPinchSpeed){			
				cameraMap.orthographicSize =  Mathf.Clamp(cameraMap.orthographicSize - speed, minZoom, maxZoom);	
			}	
		}
	}
	
	#endregion
	
}
