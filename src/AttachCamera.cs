/*
 * Keeps a camera at a fixed offset from a target and aimed at it, except while a shake is running.
 * Shake hands the camera to an iTween position shake and starts a half-second timer that gives
 * control back. Each frame the minimap icon's height is pinned to a value chosen by the scene
 * being loaded.
 */
using UnityEngine;
using System.Collections;

public class AttachCamera : MonoBehaviour
{
		public Transform target;
		public Vector3 offset = new Vector3(0.0f, 11.0f, -8.0f);
		
		private Transform thisTransform;
		private bool shakingCamera = false;
		private Hashtable shakeParams;
		private Transform minimapIcon;
		private float freezeMinimapYPos = 125.0f;
		
		void OnLevelWasLoaded(int level) {
				if(GameManager.levelToLoad == (int)GameManager.Scenes.OverWorld) {
						freezeMinimapYPos = 125.0f;
				}
				else if(GameManager.levelToLoad == (int)GameManager.Scenes.Cave) {
						freezeMinimapYPos = 6.0f;
				}
			else if(GameManager.levelToLoad == (int)GameManager.Scenes.Dungeon) {
				freezeMinimapYPos = 10.0f;
			}
			else {
				freezeMinimapYPos = 10.0f;
			}
		}
		
		void Awake()
		{
				thisTransform = GetComponent<Transform>();
				GameObject icon = GameObject.Find("Minimap Icon");
				
				if(icon != null) {
						minimapIcon = icon.GetComponent<Transform>();
				}
				
				shakeParams = new Hashtable();
				shakeParams.Add("x", 1f);
				shakeParams.Add("y", 1f);
				// The shake lasts 0.5 seconds, which matches the wait in activateAfter so control
				// returns when the shake ends.
				shakeParams.Add("time", 0.5f);
		}
		
		public void Shake() {
				// Stopping the earlier timer keeps an old timer from clearing the flag in the
				// middle of a repeated shake.
				StopCoroutine("activateAfter");
				shakingCamera = true;
				iTween.ShakePosition(gameObject, shakeParams);
				StartCoroutine("activateAfter");
		}
		
		IEnumerator activateAfter() {
			yield return new WaitForSeconds(0.5f);
			shakingCamera = false;
		}
		
		void LateUpdate()
		{
				// While shaking, this returns early so iTween alone moves the camera.
				if(target == null || shakingCamera) {
						return;
				}
				
				// For example, a target at the origin puts the camera at (0, 11, -8), above and
				// behind it.
				thisTransform.position = target.position + offset;
				thisTransform.LookAt(target.position, Vector3.up);
				if(minimapIcon != null) {
						minimapIcon.position = new Vector3(minimapIcon.position.x, freezeMinimapYPos, minimapIcon.position.z);
				}
		}
}
