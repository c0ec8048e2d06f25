using UnityEngine;

public class RunMill : MonoBehaviour {

	public Transform rotor;

	void OnBecameVisible() {
		enabled = true;
	}
	
	void OnBecameInvisible() {
		enabled = false;
	}
	
	/// <summary>
	/// Stay idle until the renderer is first seen.
	/// </summary>
	void Start () {
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 8 degrees per second about x, backwards.
		rotor.Rotate(Time.deltaTime*-8.0f, 0f, 0f);
	}
}
