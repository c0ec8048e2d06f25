/*
 * Enemy type that adds nothing beyond the inherited EnemyAI behavior.
 */
using UnityEngine;

public class GuardAI : EnemyAI {

	
}
