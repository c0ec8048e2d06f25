// Scene 2: the loading scene.
using UnityEngine;

public static partial class Scenes
{
	static void Loading()
	{
	}
}
