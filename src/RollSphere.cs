/*
 * Each frame, spins the object about its local Z axis by rotationForce degrees per second and
 * moves it by force units per second. activate puts it back at initPos and sets its AudioSource
 * volume.
 */
using UnityEngine;

public class RollSphere : MonoBehaviour 
{
	public float rotationForce;
	public Vector3 force;
	
	public Transform initPos;
	
	private Transform thisTransform;
    private AudioSource audioSource;
    
    private void Awake()
    {
    	thisTransform = GetComponent<Transform>();
    	audioSource = GetComponent<AudioSource>();
    }
    
    public void activate()
    {
    	// set to original position
    	thisTransform.position = initPos.position;

        if (audioSource == null) audioSource = GetComponent<AudioSource>();
        if (audioSource != null) audioSource.volume = GameManager.calcVolume(1.0f);
    }
    
    private void Update()
    {
    	// rotate towards destination and move it along x axis
    	thisTransform.Rotate(new Vector3(0, 0, rotationForce * Time.deltaTime), Space.Self);
    	// Space.World keeps the spin above from turning the motion: force (2,0,0) moves the object
    	// 2 units per second along world X.
    	thisTransform.Translate(force * Time.deltaTime, Space.World);
    }
}
