using UnityEngine;
/// <summary>
/// this is a hack to attach a shadow component at runtime, doint it in the prefab messes with the component referencerd
/// </summary>
public class MyShadow : MonoBehaviour
{
	[HideInInspector]
	public FS_ShadowSimple shadow;
    public Transform parentShadowTo;
    public bool staticShadow;
    public float shadowSize = 0.75f;

    /// <summary>
    /// Runs in Awake so the shadow field is filled before other scripts' Start.
    /// </summary>
    void Awake()
    {
        addShadow();
    }

    private void addShadow()
    {
        // create gameobject for the shadow
        GameObject go = new GameObject("My Shadow");

        // Without parentShadowTo, no shadow component is added and the shadow field stays null.
        if(parentShadowTo != null)
        {
            go.transform.parent = parentShadowTo;
            go.transform.localPosition = Vector3.zero;
        }    
        else
        { 
            // if there's no parent dont do it
            return;
        }

        go.AddComponent<FS_ShadowSimple>();

        shadow = go.GetComponent<FS_ShadowSimple>();
        shadow.girth = shadowSize;           
        shadow.layerMask = 8389632;
        shadow.shadowHoverHeight = 0.01f;
        // The shadow starts disabled and must be enabled from elsewhere. Girth comes from
        // shadowSize, 0.75 by default.
        shadow.enabled = false;
        shadow.isStatic = staticShadow;
    }
}
