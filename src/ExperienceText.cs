/*
 * Shows a "+N" experience label in a panel and dismisses it after four seconds. Two seconds later
 * it returns this object to the "Effects" pool if it is still spawned there.
 */
using UnityEngine;
using System.Collections;

public class ExperienceText : MonoBehaviour {
	
	private UIPanelManager panelManager;
	
	public SpriteText experienceText;
	
	private Transform thisTransform;
	
	void Awake(){
		panelManager = GetComponent<UIPanelManager>();
		thisTransform = GetComponent<Transform>();
	}
	
	public void setExperience(int _exp){
		experienceText.Text = string.Empty;
		experienceText.Text = "+"+_exp;
		
		panelManager.BringIn("Experience Panel");
		StartCoroutine("dismissAfter");
	}
	
	private IEnumerator dismissAfter(){
		yield return new WaitForSeconds(4f);
		panelManager.Dismiss();
		yield return new WaitForSeconds(2f);
		if(PoolManager.Pools["Effects"].IsSpawned(thisTransform)){
			PoolManager.Pools["Effects"].Despawn(thisTransform);
		}
	}
}
