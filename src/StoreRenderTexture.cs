/*
 * While enabled, this object's camera draws into a temporary 256×256 texture, which is shown as
 * the _MainTex of renderContent's material; on disable the texture goes back to Unity's temporary
 * pool.
 */
using UnityEngine;

public class StoreRenderTexture : MonoBehaviour {

	public Transform renderContent;
	
	private RenderTexture renderTexture;
	
	private Camera thisCamera;
	
	// Use this for initialization
	void Awake () {
		thisCamera = GetComponent<Camera>();
	}
	
	void OnEnable() {
		renderTexture = RenderTexture.GetTemporary(256, 256, 0);
		renderTexture.name = "preview temp";
		thisCamera.targetTexture = renderTexture;
		renderContent.renderer.material.SetTexture("_MainTex", renderTexture);
	}
	
	void OnDisable() {
		// The camera's target is cleared before the release, so it never draws into a texture that
		// has already been returned.
		thisCamera.targetTexture = null;
		RenderTexture.ReleaseTemporary(renderTexture); 
		renderTexture = null;
	}
}
