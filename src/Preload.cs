/*
 * Startup step for Android. Awake keeps the screen on, shows text 69 and asks the Java side for
 * version data. afterReceiveAndroidVersions ignores its string argument. It compares the stored
 * VERSION with the bundle version code, and a change clears the cache and deletes old expansion
 * files. It then passes expansion file versions and sizes to Java and loads scene 1 if the files
 * are delivered; otherwise it starts their download.
 */
using UnityEngine;

public class Preload : MonoBehaviour
{
	public SpriteText 				spriteText;
	private bool					isUpdate			= false;
	
	void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		spriteText.Text 				= Translations.GetInstance().getText(69);
		
		using(AndroidJavaClass cls = new AndroidJavaClass("com.melvofen.rogue.RogueMain"))
		{
			cls.CallStatic("getAndroidVersions");
		}
	}
	
	void afterReceiveAndroidVersions(string _str)
	{
		if(PreviewLabs.PlayerPrefs.HasKey("VERSION"))
		{
			if(PreviewLabs.PlayerPrefs.GetInt("VERSION") != GameManager.GetInstance().androidBundleVersionCode)
			{
				isUpdate = true;
				Caching.CleanCache();
				PreviewLabs.PlayerPrefs.SetInt("VERSION", GameManager.GetInstance().androidBundleVersionCode);
				PreviewLabs.PlayerPrefs.Flush();
			}
			else
			{
				isUpdate = false;
			}
		}
		else
		{
			// A first run stores the current version without counting it as an update, so nothing
			// is cleared or deleted.
			isUpdate = false;
			PreviewLabs.PlayerPrefs.SetInt("VERSION", GameManager.GetInstance().androidBundleVersionCode);
			PreviewLabs.PlayerPrefs.Flush();
		}
		
		using(AndroidJavaClass cls = new AndroidJavaClass("com.melvofen.rogue.RogueMain"))
		{				
			if(GameManager.GetInstance().useObbPatch())
			{
				cls.CallStatic("populateXAPKFile", 
				GameManager.xAPKS[0].mFileVersion, 
				GameManager.xAPKS[0].mFileSize, 
				GameManager.xAPKS[1].mFileVersion, 
				GameManager.xAPKS[1].mFileSize);
			}
			else
			{
				// Without the OBB patch only the first expansion file is described; the second
				// gets zero version and size.
				cls.CallStatic("populateXAPKFile", 
				GameManager.xAPKS[0].mFileVersion, 
				GameManager.xAPKS[0].mFileSize, 
				0, 
				0L);
			}
			
			if(isUpdate)
			{
				using (AndroidJavaObject obj_Activity = cls.GetStatic<AndroidJavaObject>("ctx"))
				{
					obj_Activity.Call ("deleteOldOBB");
				}
			}
			
			if(cls.CallStatic<bool>("expansionFilesDelivered"))
				continueCheck();
			else
			{
				using (AndroidJavaObject obj_Activity = cls.GetStatic<AndroidJavaObject>("ctx"))
				{
					obj_Activity.Call ("startDownloadOBB");			
				}
			}
		}
	}
	
	void continueCheck()
	{	
		Application.LoadLevel(1);
	}
}
