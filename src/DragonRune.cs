/*
 * Shows or hides a rune by toggling its MeshRenderer and RotateThisAround together. Hidden runes
 * do not rotate.
 */
using UnityEngine;

public class DragonRune : MonoBehaviour {
	
	[HideInInspector]
	public Transform thisTransform;
	private MeshRenderer meshRenderer;
	private RotateThisAround rotateScript;
	
	
	private void Awake ()
	{
		this.thisTransform = base.GetComponent<Transform> ();
		this.meshRenderer = this.thisTransform.GetComponent<MeshRenderer> ();
		this.rotateScript = this.thisTransform.GetComponent<RotateThisAround> ();
	}
	
	
	/// <summary>
	/// Both components must be on this object, because Awake fetches them from here.
	/// </summary>
	public void activateRune (bool _activate)
	{
		this.meshRenderer.enabled = _activate;
		this.rotateScript.enabled = _activate;
	}
}
