/*
 * Rotates the object each Update by speed, defaulting to -1.5.
 */
using UnityEngine;

public class RotateWeapon : MonoBehaviour 
{
    public float speed = -1.5f;
    
    public bool useDeltaTime;
    public bool useZAxis;
    public bool useXAxis;
    
    private Transform thisTransform;
    
    private void Awake()
    {
    	thisTransform = GetComponent<Transform>();
    }
    
    private void Update() 
    {
    	// Only this branch is per second, about local Y. The others turn speed degrees per frame,
    	// so they depend on frame rate. useZAxis wins over useXAxis, and X turns about world
    	// space.
    	if (useDeltaTime)
    		thisTransform.Rotate(new Vector3 (0, (speed * Time.deltaTime), 0));
    	else
    	{
    		if (!useZAxis)
    		{
    			if (useXAxis)
	    			thisTransform.Rotate(new Vector3(speed, 0, 0), Space.World);
	    		else
	    			thisTransform.Rotate(new Vector3 (0, speed, 0));
    		}
    		else
    			thisTransform.Rotate(new Vector3 (0, 0, speed));
    	}
    		
    }
}
