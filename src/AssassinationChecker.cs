/*
 * Sphere trigger for the player's assassinate action. Entering it while the player is vanished
 * marks a living enemy as the target and shows the assassinate panel; leaving it hides the panel.
 * Callers turn detection on and off with activateCheck and deactivateCheck.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class AssassinationChecker : MonoBehaviour 
{
	private SphereCollider _sphereCollider;

	public bool canAssassinate;
	public Transform enemyTransform;
	public EnemyTrigger enemyTriggerScript;

	private void Awake()
	{
		_sphereCollider = GetComponent<SphereCollider>();	
	}

	public void activateCheck()
	{
		_sphereCollider.enabled = true;
	}

	public void deactivateCheck()
	{
		canAssassinate = false;

		_sphereCollider.enabled = false;
	}

	public void resetEnemyTransform()
	{
		enemyTransform = null;
	}

	private void OnTriggerEnter(Collider _coli)
	{
		// Only a vanished player who is neither dead nor loading can get a target.
		if(GameManager.playerScript.playerBuff == PlayerMain.buff.vanish && GameManager.playerScript.playerState != PlayerMain.state.death &&
			GameManager.playerScript.playerState != PlayerMain.state.loading)
		{
			EnemyTrigger _trigger = _coli.GetComponent<EnemyTrigger>();

			if(_trigger != null && _trigger.canBeAssassinated() && _trigger.getState() != EnemyAI.EnemyState.dead)
			{
				enemyTriggerScript = _trigger;
				enemyTransform = _coli.transform;
				canAssassinate = true;
			
				GameManager.playerScript.showAssassinatePanel();
			}
		}
	}

	private void OnTriggerExit(Collider _coli)
	{
		// Any exiting collider clears the flag, not only the current target.
		canAssassinate = false;
		GameManager.playerScript.hideAssassinatePanel();
	}

	private void OnLevelWasLoaded(int level)
	{
		// Loading level index 2 keeps the current check state; any other load hides the panel and
		// resets the target.
		if(level == 2)
			return;

		if(_sphereCollider == null)
			_sphereCollider = GetComponent<SphereCollider>();

		if(GameManager.playerScript != null)
			GameManager.playerScript.hideAssassinatePanelNow();

		deactivateCheck();
		resetEnemyTransform();
	}
}
