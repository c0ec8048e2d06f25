using UnityEngine;

//Follow the Baron Upgraded Load
public class LoadAdditive1 : MonoBehaviour
{
		private void Awake ()
		{
				Debug.Log ("Additive loaded");
				// Loads scene index 2 additively once per instance, at Awake. The current scene's
				// objects stay loaded.
				Application.LoadLevelAdditive (2); //load quest scene
		} //end awake

} //end load additive
