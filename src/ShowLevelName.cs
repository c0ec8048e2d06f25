/*
 * Waits delay seconds, brings in the "LevelName" panel of the UIPanelManager on this object, then
 * dismisses it showTime seconds later.
 */
using UnityEngine;
using System.Collections;

public class ShowLevelName : MonoBehaviour 
{
	public float delay = 2.0f;
	public float showTime = 6.0f;
	private UIPanelManager panelManager;
	
	private void Awake()
	{
		panelManager = GetComponent<UIPanelManager>();
	}
	
	private void Start()
	{
        StartCoroutine("delayToShowText");
	}
	
	private IEnumerator delayToShowText()
	{
		yield return new WaitForSeconds(delay);
		
		// show text
		panelManager.BringIn("LevelName");
		
		yield return new WaitForSeconds(showTime);
		
        // hide text
        panelManager.Dismiss();
	}
}
