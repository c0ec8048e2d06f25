using UnityEngine;

/// <summary>
/// Drives particles manually with real time, so effects keep running while Time.timeScale is zero.
/// </summary>
public class SimulateParticles : MonoBehaviour
{
    private ParticleEmitter pSystem;
	private ParticleSystem shurikenSystem;
    public bool activateOnEnable;
    private float deltaTime;
    private float lastInterval;
    private float elapsedTime;
    public float pauseEmitterBetween = 5.0f;
	/*The interval between particle system is enabled and disabled.
	Typically you would use this feature for particle effects such as steam or magic, where you want the particles to last for a certain time then fade away and then restart.*/

    private void Awake()
    {
        pSystem = GetComponent<ParticleEmitter>();
		
		if (pSystem == null)
			shurikenSystem = GetComponent<ParticleSystem>();
		
        // Seeding here keeps the first Update delta small instead of the whole time since startup.
        lastInterval = Time.realtimeSinceStartup;
    }
		
    private void OnEnable()
    {
        if (activateOnEnable)
        {
	        elapsedTime = Time.realtimeSinceStartup;
			
			if (pSystem != null)
            	pSystem.emit = true;
			else
				shurikenSystem.enableEmission = true;

            base.enabled = true;
		}                      
        else
        {
            // Disabling the component stops Update, so non-auto systems are never simulated by
            // this script.
            base.enabled = false;
		}
    }
	
    private void Update()
    {
        deltaTime = Time.realtimeSinceStartup - lastInterval;
        lastInterval = Time.realtimeSinceStartup;
		
		if (pSystem != null)
        	pSystem.Simulate(deltaTime);
		else
			shurikenSystem.Simulate(deltaTime);
		
        // pause emitter after a while since the system is enabled
        float currentElapsed = Time.realtimeSinceStartup - elapsedTime;
        // Emission flips at each interval: with 5 s it emits for 0–5 s, pauses for 5–10 s, then
        // resumes; 0 or less never pauses.
        if (pauseEmitterBetween > 0.0f && currentElapsed >= pauseEmitterBetween)
        {
			if (pSystem != null)
			{
				if (pSystem.emit)
	                pSystem.emit = false;
	            else
	                pSystem.emit = true;
			}
			else
			{
				if (shurikenSystem.enableEmission)
					shurikenSystem.enableEmission = false;
				else
					shurikenSystem.enableEmission = true;
			}
				
            elapsedTime = Time.realtimeSinceStartup;
        }
	}
}
