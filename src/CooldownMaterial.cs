/*
 * Gives this object's renderer the material set in the inspector, once, when the component wakes.
 */
using UnityEngine;

public class CooldownMaterial : MonoBehaviour 
{
    public Material currentMaterial;

	void Awake () 
	{
        Renderer renderer = this.GetComponent<Renderer>();
        renderer.material = currentMaterial;
	}
}
