// Stand-in for the Java class com.unity3d.player.UnityPlayer of the Unity 4 Android player:
// currentActivity, and UnitySendMessage, which the Java side uses to call a method by name on a
// game object. As on the phone, a message is delivered on the next frame; it goes to the object
// of that name, or else to the object holding a component of that type name (the stand-in's
// scenes need not name the objects as the phone's code does).
using System.Collections.Generic;
using com.melvofen.rogue;
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static object currentActivity { get { return RogueMain.ctx; } }

		static readonly Queue<string[]> queue = new Queue<string[]>();
		static GameObject pump;

		public static void UnitySendMessage(string gameObject, string methodName, string message)
		{
			if (pump == null)
			{
				// A fresh world (after Host.Reset) drops what the old one had not received.
				queue.Clear();
				pump = new GameObject("UnityPlayer");
				Object.DontDestroyOnLoad(pump);
				pump.AddComponent<Pump>();
			}
			queue.Enqueue(new string[] { gameObject, methodName, message });
		}

		static GameObject Receiver(string name)
		{
			GameObject g = GameObject.Find(name);
			if (g != null) return g;
			foreach (Component c in Engine.All<Component>()) if (c.GetType().Name == name) return c.gameObject;
			return null;
		}

		sealed class Pump : MonoBehaviour
		{
			// Messages sent while these are delivered wait for the next frame.
			void Update()
			{
				for (int n = queue.Count; n > 0; n--)
				{
					string[] m = queue.Dequeue();
					GameObject g = Receiver(m[0]);
					if (g != null) g.SendMessage(m[1], m[2]);
					else Debug.Log("UnitySendMessage: object " + m[0] + " not found");
				}
			}
		}
	}
}
