// Stand-in for iTween (Pixelplacement, free): nothing moves here, so a shake is only held (the
// stand-in-only lastShakeTarget and lastShakeArgs, for the tests).
using System.Collections;
using UnityEngine;

public static class iTween
{
	public static GameObject lastShakeTarget;
	public static Hashtable lastShakeArgs;

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		lastShakeTarget = target;
		lastShakeArgs = args;
	}
}
