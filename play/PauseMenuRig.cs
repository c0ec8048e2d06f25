// The pause menu and its panels, part of the "Player" prefab.
using UnityEngine;

public static partial class Scenes
{
	static void PauseMenuRig(Transform parent)
	{
	}
}
