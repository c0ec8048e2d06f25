using UnityEngine;

public class GoldenKnight : EnemyAI {
	

	// Use this for initialization
	public override void Start () {
		// Cross-fades into the idle clip, then enables the component so the knight animates from
		// the first frame.
		animation.CrossFade("MKnght_IDLE");
		animation.enabled = true;
	}
	
}
