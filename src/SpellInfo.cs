using UnityEngine;

/// <summary>
/// Carries the stats of a placed spell (crossbow, totem) on its object, so enemies and triggers
/// can read them with GetComponent.
/// </summary>
public class SpellInfo : MonoBehaviour {
	public Spell spellInfo;
}
