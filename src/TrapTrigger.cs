/*
 * Fires a trap when a collider enters its trigger while the trap is active and the player is not
 * dead. It hurts the player and applies poison, curse or ice according to the trap type. It also
 * hides the sibling objects under its parent and, for traps with no quest link, re-arms everything
 * after a random 60 to 120 seconds. Awake tints the particle system by type and, for randomDebuff
 * traps, picks the debuff once, so the colour shown matches the effect applied later.
 */
using UnityEngine;
using System.Collections;

public class TrapTrigger : MonoBehaviour {
	public TrapInfo trapInfoScript;
	private static Color redColor = new Color(0.71f, 0.23f, 0.23f, 1);
	private static Color blueColor = new Color(0.05f, 0.47f, 0.70f, 1);
	private static Color greenColor = new Color(0.08f, 0.71f, 0.376f, 1f);
	private static Color orangeColor = new Color(1f, 0.431f, 0, 1f);
	public ParticleSystem pSystem;
	Transform thisTransform;
	private int rndDebuff = 0;
	Transform[] childs;
	
	void Awake() {
		thisTransform = GetComponent<Transform>();
		if (pSystem != null) {
			if (trapInfoScript.info.typeTrap == Trap.TypeTrap.ice) {
				pSystem.startColor = blueColor;
			} else if (trapInfoScript.info.typeTrap == Trap.TypeTrap.poison) {
				pSystem.startColor = greenColor;
			}else if (trapInfoScript.info.typeTrap == Trap.TypeTrap.curse){
				pSystem.startColor = orangeColor;
			}else if (trapInfoScript.info.typeTrap == Trap.TypeTrap.damage){
				pSystem.startColor = redColor;
			}else if (trapInfoScript.info.typeTrap == Trap.TypeTrap.randomDebuff){
				// Range with int bounds excludes the upper bound, giving 0, 1 or 2: green for
				// poison, orange for curse or blue for ice.
				rndDebuff = UnityEngine.Random.Range(0,3);
				if (rndDebuff == 0) {
					pSystem.startColor = greenColor;
				} else if (rndDebuff == 1) {
					pSystem.startColor = orangeColor;
				} else if (rndDebuff == 2) {
					pSystem.startColor = blueColor;
				} else {
					pSystem.startColor = redColor;
				}
			} else {
				pSystem.startColor = redColor;
			}
		}
		// GetComponentsInChildren includes the parent itself and this transform, so the array
		// holds the whole hierarchy.
		childs = new Transform[thisTransform.parent.childCount];
		childs = thisTransform.parent.GetComponentsInChildren<Transform>();
	}
	
	void OnTriggerEnter(Collider coli) {
		if (trapInfoScript.info.isActive() && GameManager.playerScript.playerState != PlayerMain.state.death) {
			// Disarmed first, so further entries do nothing until reactivateAfter re-arms the
			// trap.
			trapInfoScript.info.activate(false);
			GameManager.playerScript.getHit(trapInfoScript.info.damage, coli.ClosestPointOnBounds(thisTransform.position), null, thisTransform, ItemManager.ItemName.Trap, true);
			if (trapInfoScript.info.typeTrap == Trap.TypeTrap.randomDebuff) {
				if (rndDebuff == 0) {
					// The random choice overwrites typeTrap, so after the first hit this trap
					// keeps that debuff.
					trapInfoScript.info.typeTrap = Trap.TypeTrap.poison;
				} else if (rndDebuff == 1) {
					trapInfoScript.info.typeTrap = Trap.TypeTrap.curse;
				} else if (rndDebuff == 2) {
					trapInfoScript.info.typeTrap = Trap.TypeTrap.ice;
				}
			}
			if (trapInfoScript.info.typeTrap == Trap.TypeTrap.poison) {
				GameManager.playerScript.startPoison(false);
			} else if (trapInfoScript.info.typeTrap == Trap.TypeTrap.curse) {
				GameManager.playerScript.startCurse(false);
			} else if (trapInfoScript.info.typeTrap == Trap.TypeTrap.ice) {
				GameManager.playerScript.startIce(false);
			}
			if (trapInfoScript.info.linkToQuest == null) {
				float reactivateDelay = UnityEngine.Random.Range(60,120);
				StartCoroutine(reactivateAfter(reactivateDelay));
			}
			foreach (Transform _transform in childs) {
				// Children are matched by name, so this trigger stays active, along with any
				// object that shares its name.
				if (!_transform.name.Equals(thisTransform.name)) {
					_transform.gameObject.active = false;
				}
			}
		}
	}
	
	IEnumerator reactivateAfter(float _time) {
		yield return new WaitForSeconds(_time);
		trapInfoScript.info.activate(true);
		foreach (Transform _transform in childs) {
			_transform.gameObject.active = true;
		}
	}
}
