/*
 * Sets this renderer's material render queue to renderQueueValue once, at Awake.
 */
using UnityEngine;

public class ChangeRenderQueue : MonoBehaviour {
	
	public int renderQueueValue = 3001;
	
	void Awake () {
		renderer.material.renderQueue = renderQueueValue;
	}
}
