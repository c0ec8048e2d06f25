using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FogFollowPlayer : MonoBehaviour {
	[System.Serializable]
	public class FogSettings{
		public int scene = 4;
		public float fogMultiplier = 1;
		public float nearContraction = 4;
		public float fogHeight = 10;
		public Texture2D fogTexture;
	}
	
	private FogSettings currentFog = new FogSettings();
	public List<FogSettings> fogSettings;
	
	private Transform thisTransform;
	private Material fakeFogMat;
	
	
	/// <summary>
	/// Level 2 is skipped entirely, so the fog keeps its previous settings there. Outside the
	/// editor the target level comes from GameManager.levelToLoad rather than the loaded index.
	/// </summary>
	private void OnLevelWasLoaded(int _level){
		if(_level == 2) //IMPORTANT
			return;		
		
		if(!Application.isEditor)
			_level = GameManager.levelToLoad; //THIS SCREWS THE CORRECT LEVEL LOADING WHEN IN PLAY MODE FROM A MENU =/
		
		
		// Find returns null when no entry matches the scene, and the SetTexture below would then
		// throw; every scene reached here needs a FogSettings entry.
		currentFog = fogSettings.Find(i => i.scene == _level);
		
		// The material is fetched once and reused, so later levels change the same instance.
		if(fakeFogMat == null) //Probably a little cleaner	 it here instead of the awake on this object
			fakeFogMat = renderer.material;
		
		fakeFogMat.SetTexture("_MainTex", currentFog.fogTexture);
		fakeFogMat.SetFloat("_Multiplier", currentFog.fogMultiplier);
		fakeFogMat.SetFloat("_ContractionAmount", currentFog.nearContraction);
		
	}
	
	private void Awake () {
		thisTransform = GetComponent<Transform>();
	}
	

	/// <summary>
	/// LateUpdate runs after the player has moved this frame, so the fog stays fogHeight units
	/// above the player without lagging a frame.
	/// </summary>
	private void LateUpdate () {
		thisTransform.position = new Vector3(GameManager.playerTransform.position.x,
											GameManager.playerTransform.position.y + currentFog.fogHeight,
											GameManager.playerTransform.position.z);
	}
}
