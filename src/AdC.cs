/*
 * Persists across scene loads and calls static Java methods on Android, passing the current
 * activity.
 */
using UnityEngine;

public class AdC : MonoBehaviour {
	private static AndroidJavaObject andObject;

	// Use this for initialization
	void Awake () 
	{
		DontDestroyOnLoad(this);
		
	}

	public void s1()
	{
		AndroidJavaClass javaClass = new AndroidJavaClass("com.melvofen.rogue.RogueMain");
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		andObject = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
		javaClass.CallStatic("s1",andObject);
	}
	/// <summary>
	/// Passes the activity cached by s1, so s1 must have run first.
	/// </summary>
	public void h1()
	{
		AndroidJavaClass javaClass = new AndroidJavaClass("com.melvofen.rogue.RogueMain");
		javaClass.CallStatic("h1",andObject);
	}
	
}
