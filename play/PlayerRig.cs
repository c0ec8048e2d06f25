// The "Player" prefab of bundle pl.so: the player and everything the game finds by name with it.
using UnityEngine;

public static partial class Scenes
{
	static GameObject PlayerPrefab()
	{
		GameObject root = Host.MakePrefab(new GameObject("Player"));
		PauseMenuRig(root.transform);
		return root;
	}
}
