using UnityEngine;

/// <summary>
/// This script is used by the Crusader Quest to fix the animation getting lost after playing it once
/// </summary>
public class FixCrusaderLoop : MonoBehaviour {

	/// <summary>
	/// Forcing Loop keeps "SwordCombatReady" playing instead of stopping after one pass.
	/// </summary>
	private void Awake(){		
		// Change animation to looping
		animation["SwordCombatReady"].wrapMode = WrapMode.Loop;
	}

}
