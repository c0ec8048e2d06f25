/*
 * Inspector tag marking a GameObject with one item or spell name.
 */
using UnityEngine;

public class SpellInfoName : MonoBehaviour
{
	public ItemManager.ItemName spellName;
}
