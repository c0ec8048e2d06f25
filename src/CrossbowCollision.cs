using UnityEngine;

public class CrossbowCollision : MonoBehaviour 
{	
	private Transform thisTransform; 
	private Transform arrowTransform;
	private Rigidbody thisRigidbody;
	public Transform contactPoint;
	public TrailFade arrowTrail;
	
	[HideInInspector]
	void Awake ()
	{
		thisTransform = transform;
		thisRigidbody = rigidbody;
       
		arrowTransform = thisTransform.FindChild("Arrow Mesh");
	}
	
	void OnCollisionEnter(Collision coli)
	{                    
        // The hidden arrow mesh marks an arrow that has already hit, so each arrow triggers one
        // impact only.
        if(GameManager.checkCollisionMask(coli.gameObject.layer) && arrowTransform.renderer.enabled) //atingiu objeto válido que pode ser atingido pela flecha e ela ainda não atingiu nada          
            {          
                thisRigidbody.Sleep();//para o objeto caso esteja se movendo
                // Kinematic keeps the arrow fixed where it hit instead of falling or bouncing.
                thisRigidbody.isKinematic = true;
                arrowTransform.renderer.enabled = false;
                GameManager.playerScript.effectManagerScript.playArrowImpact(contactPoint.position); //cria o impacto no objeto
                PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("holyExplosionBase"), contactPoint.position, thisTransform.rotation); //cria um impacto          
                arrowTrail.enableRenderer(false); //desliga renderer do trail
            }
	}
}
