using UnityEngine;
using System.Collections;
using System;

//Load additive Scene to main menu scene
public class LoadAdditive : MonoBehaviour
{
		private void Awake ()
		{
				StartCoroutine (loadScene ()); //start loading
		} //end awake

		//call garbage collector and load title scene
		private IEnumerator loadScene ()
		{
				AsyncOperation asyncLoadScene = Resources.UnloadUnusedAssets ();
				Application.backgroundLoadingPriority = ThreadPriority.High;
				
				while (!asyncLoadScene.isDone) {
						yield return null;
				} //end while loop

				GC.Collect (); //analyzes sleeping huge memory chunks and unused variables
				// Additive: the current scene's objects stay loaded alongside scene 0.
				Application.LoadLevelAdditive (0);
		} //end load scene
} //end script
