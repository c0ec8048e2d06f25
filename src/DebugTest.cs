using UnityEngine;

/// <summary>
/// An empty component: Start and Update do nothing.
/// </summary>
public class DebugTest : MonoBehaviour {
	
	private void Start ()
	{
	}
	
	
	private void Update ()
	{
	}
}
