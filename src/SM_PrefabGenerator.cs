using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns a spell's pieces (for example the arrows of an arrow storm) one by one around this
/// object and hands the spell to each piece's SpellTrigger (or its MagicArrow, through
/// LinkToMagicArrow), so every piece deals the spell's damage. The SpellTrigger that owns this
/// generator passes the spell on and deals none itself.
/// </summary>
public class SM_PrefabGenerator : MonoBehaviour
{
	public Transform[] prefabs;
	public int amount = 5;
	/// Seconds from the first piece to the last.
	public float overTime = 1f;
	/// Pieces land at random within this distance on x and z.
	public float spread = 2f;
	private Spell spellInfo;
	private Transform thisTransform;
	
	public void setSpellInfo(Spell _spell)
	{
		this.spellInfo = new Spell(_spell);
	}
	
	private void Awake()
	{
		this.thisTransform = this.GetComponent<Transform>();
	}
	
	private void Start()
	{
		this.StartCoroutine("generate");
	}
	
	IEnumerator generate()
	{
		if(this.prefabs == null || this.prefabs.Length == 0)
			yield break;
		float wait = this.amount > 1 ? this.overTime / (this.amount - 1) : 0f;
		for(int i = 0; i < this.amount; i++)
		{
			Vector3 pos = this.thisTransform.position + new Vector3(Random.Range(-this.spread, this.spread), 0f, Random.Range(-this.spread, this.spread));
			// Pieces are children of this object, so they go when the spell is destroyed.
			Transform piece = (Transform)Instantiate(this.prefabs[Random.Range(0, this.prefabs.Length)], pos, this.thisTransform.rotation);
			piece.parent = this.thisTransform;
			SpellTrigger trigger = piece.GetComponent<SpellTrigger>();
			if(trigger != null && this.spellInfo != null)
				trigger.setSpellInfo(this.spellInfo);
			LinkToMagicArrow arrow = piece.GetComponent<LinkToMagicArrow>();
			if(arrow != null && this.spellInfo != null)
				arrow.defineSpell(this.spellInfo);
			if(wait > 0f)
				yield return new WaitForSeconds(wait);
		}
	}
}
