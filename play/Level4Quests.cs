// Level 4: characters, conversations and quest objects.
using UnityEngine;

public static partial class Scenes
{
	static void Level4Quests()
	{
	}
}
