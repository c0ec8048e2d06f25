// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour (Unity 4
// engine): named objects that treat a destroyed object as null, game objects holding components,
// and the script base class with coroutines and repeated invokes. The messages themselves are sent
// by Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable 660, 661 // == is Unity's "destroyed counts as null"; Equals stays identity

namespace UnityEngine
{
	public class Object
	{
		internal string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null && c.go != null ? c.go.objectName : objectName; }
			set { Component c = this as Component; if (c != null && c.go != null) c.go.objectName = value; else objectName = value; }
		}

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject;
			if (g == null && target is Component) g = ((Component)target).go;
			if (!IsNull(g)) g.keep = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, position, rotation);
		}

		internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.destroyed = false; return o; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly Transform trans;
		internal bool activeSelf = true;
		internal bool keep;   // DontDestroyOnLoad
		internal bool asset;  // a prefab held by the host: no messages, not found, never unloaded
		internal bool dying;  // being destroyed right now
		/// <summary>
		/// Any string is accepted here; in Unity, setting a tag that is not defined in the tag
		/// manager throws.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			objectName = name;
			trans = new Transform();
			Attach(trans);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return trans; } }

		internal bool activeInHierarchy
		{
			get { for (Transform t = trans; t != null; t = t.parentT) if (!t.go.activeSelf) return false; return true; }
		}

		// Active in the running world: gets messages, is found, runs coroutines.
		internal bool live
		{
			get
			{
				if (destroyed) return false;
				for (Transform t = trans; ; t = t.parentT)
				{
					GameObject g = t.go;
					if (!g.activeSelf || g.dying) return false;
					if (t.parentT == null) return !g.asset;
				}
			}
		}

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			Engine.Sync(this, true);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (GameObject g in Tree()) g.activeSelf = state;
			Engine.Sync(this, true);
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform c in trans.children.ToArray())
				foreach (GameObject g in c.go.Tree()) yield return g;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			Type t = Engine.FindComponentType(className);
			if (t == null) { Debug.LogError("AddComponent: no component type named '" + className + "'"); return null; }
			return AddComponent(t);
		}

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.type != null && GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Sync(this, false);
			return c;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		internal Component GetComponent(string type)
		{
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}

		internal T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T) list.Add((T)c);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject g in Tree())
				if (!g.destroyed && (includeInactive || g.activeInHierarchy))
					foreach (Component c in g.components) if (!c.destroyed && c is T) list.Add((T)c);
			return list.ToArray();
		}

		/// <summary>
		/// The body is empty in this stub, so the object's pose never changes; Unity samples the
		/// clip at the given time and applies that pose to the object.
		/// </summary>
		public void SampleAnimation(AnimationClip animation, float time) { }

		// Calls every component's method of that name (any visibility, declared on the type or a
		// base); objects that are not active get nothing and a missing receiver is ignored.
		public void SendMessage(string methodName, object value = null)
		{
			if (!live) return;
			foreach (Component c in components.ToArray())
				if (!c.destroyed) Engine.Send(c, methodName, value);
		}

		public void BroadcastMessage(string methodName, object value = null)
		{
			foreach (GameObject g in Tree()) g.SendMessage(methodName, value);
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		// By name anywhere, or by path "a/b" (a leading "/" means a is a root); active objects only.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Engine.objects)
			{
				if (g.objectName != parts[parts.Length - 1] || !g.live) continue;
				Transform t = g.trans;
				int i = parts.Length - 1;
				while (i > 0 && t.parentT != null && t.parentT.go.objectName == parts[i - 1]) { t = t.parentT; i--; }
				if (i == 0 && (!rooted || t.parentT == null)) return g;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.objects) if (g.tag == tag && g.live) return g;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in Engine.objects) if (g.tag == tag && g.live) list.Add(g);
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(false); }
		internal T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }

		public Animation animation { get { return go.GetComponent<Animation>(); } }
		public Camera camera { get { return go.GetComponent<Camera>(); } }
		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return go.GetComponent<Rigidbody>(); } }

		// Called on each new component made by Instantiate, after its fields were copied from source.
		internal virtual void AfterClone(Component source) { }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		internal bool awoken, enableSent, started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (go != null) Engine.Sync(go, false);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMessage(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.coroutines) if (c.owner == (object)this && c.methodName == methodName) c.done = true;
		}

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, next = Time.now + time, repeat = repeatRate });
		}

		public void CancelInvoke() { Engine.CancelInvoke(this, null); }

		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
	}

	// What StartCoroutine returns; yielding it waits until that coroutine has finished.
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal int frame;
		internal bool atEnd;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame
	{
	}
}
