// Stand-ins for single-script effect plug-ins: FS_ShadowSimple (a blob shadow), MeleeWeaponTrail
// (a sword trail), MobileBloom and GrayscaleEffect (camera image effects), DisableFog (turns fog off
// while its camera renders), BuildCircleMesh and BuildFilledCircleMesh (ring and disc meshes for the
// target and map circles) and RotateThisAround (a spinning helper). Nothing is drawn, so each only
// holds the settings the game gives it and is switched on and off through `enabled`.
using UnityEngine;

public class FS_ShadowSimple : MonoBehaviour
{
	public float girth;
	public bool isStatic;
	public LayerMask layerMask;
	public float shadowHoverHeight;
}

public class MeleeWeaponTrail : MonoBehaviour
{
	public bool Emit;
	public Transform _base;
	public Transform _tip;
	public Material _material;
	internal bool created;

	public void Create() { created = true; }
}

public class MobileBloom : MonoBehaviour
{
}

public class GrayscaleEffect : MonoBehaviour
{
}

public class DisableFog : MonoBehaviour
{
}

public class BuildCircleMesh : MonoBehaviour
{
	public float innerRadius;
	public float offset;
	public Transform pelvis;
}

public class BuildFilledCircleMesh : MonoBehaviour
{
	public float radius;
}

public class RotateThisAround : MonoBehaviour
{
}
