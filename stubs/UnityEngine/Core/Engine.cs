// Stand-in for the Unity 4 engine's player loop (internal; Host in Host.cs drives it). It keeps
// every game object, sends the script messages (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnGUI, OnDisable, OnDestroy, OnLevelWasLoaded, OnApplicationPause) in Unity's
// order, runs coroutines and repeated invokes, destroys objects at the end of the frame, loads
// scenes and clones objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable SYSLIB0050 // the Serializable flags decide what Instantiate copies, as Unity's serializer

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static int suspended;
		static readonly List<GameObject> pendingSync = new List<GameObject>();
		static bool endOfFrame;

		internal sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double next;
			internal float repeat;
			internal bool cancelled;
		}

		// Components on live (active, in-world) objects, as a snapshot.
		internal static IEnumerable<T> All<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject g in objects.ToArray())
				if (g.live) foreach (Component c in g.components) if (!c.destroyed && c is T) list.Add((T)c);
			return list;
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		// Methods of that name with 0 or 1 parameter, any visibility, most derived first.
		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (methodCache.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			return methodCache[(type, name)] = list.ToArray();
		}

		// The method a message with this argument goes to: one taking the argument, else one taking none.
		internal static MethodInfo FindMessage(Type type, string name, object arg)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; }
				else if (one == null && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
			}
			if (arg != null) return one ?? none;
			return none ?? one;
		}

		// Sends a message; an exception is logged (as Unity does) so the loop goes on.
		internal static void Send(Component c, string name, object arg = null)
		{
			MethodInfo m = FindMessage(c.GetType(), name, arg);
			if (m == null) return;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { arg } : null);
				IEnumerator routine = result as IEnumerator;
				if (routine != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, routine, null);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
			catch (Exception e) { LogException(e); }
		}

		internal static void LogException(Exception e)
		{
			// The stack down to the script, without the reflection frames that called it.
			string stack = string.Join("\n", (e.StackTrace ?? "").Split('\n').TakeWhile(l => !l.Contains(" System.Reflection.") && !l.Contains(" InvokeStub_")));
			Debug.LogError(e.GetType().FullName + ": " + e.Message + "\n" + stack);
		}

		// Brings the components of an object (and with deep, its children) in line with whether the
		// object is live: Awake once, OnEnable/OnDisable as enabled-and-live changes; coroutines stop
		// when the object goes inactive. While a scene or clone is being built this waits until the
		// build is over, so every object of it exists before the first Awake.
		internal static void Sync(GameObject g, bool deep)
		{
			if (suspended > 0) { if (!pendingSync.Contains(g)) pendingSync.Add(g); return; }
			SyncNow(g, deep);
		}

		static void SyncNow(GameObject g, bool deep)
		{
			foreach (Component c in g.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || b.destroyed) continue;
				if (!b.awoken && g.live) { b.awoken = true; Send(b, "Awake"); }
				bool want = g.live && b.isEnabled && !b.destroyed && b.awoken;
				if (want && !b.enableSent) { b.enableSent = true; Send(b, "OnEnable"); }
				else if (!want && b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
			}
			if (!g.live) foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner.go, g)) co.done = true;
			if (deep) foreach (Transform t in g.transform.children.ToArray()) SyncNow(t.go, true);
		}

		static void Suspend() { suspended++; }

		static void Resume()
		{
			if (--suspended > 0) return;
			GameObject[] list = pendingSync.ToArray();
			pendingSync.Clear();
			foreach (GameObject g in list) if (!g.destroyed) SyncNow(g, true);
		}

		// Live, awoken behaviours in object order, as a snapshot.
		static List<Behaviour> Behaviours()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject g in objects.ToArray())
				if (g.live) foreach (Component c in g.components) { Behaviour b = c as Behaviour; if (b != null && b.awoken) list.Add(b); }
			return list;
		}

		// A message to every script of the live objects, with its argument (OnApplicationPause).
		internal static void Broadcast(string message, object arg)
		{
			foreach (Behaviour b in Behaviours())
				if (!b.destroyed && b.go.live) Send(b, message, arg);
		}

		static void SendAll(string message)
		{
			foreach (Behaviour b in Behaviours())
				if (!b.destroyed && b.started && b.isEnabled && b.go.live && FindMessage(b.GetType(), message, null) != null)
					Send(b, message);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (Behaviour b in Behaviours())
					if (!b.started && b.enableSent && !b.destroyed && b.go.live) { b.started = true; any = true; Send(b, "Start"); }
				if (!any) return;
			}
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.go.live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines) if (co.owner == (object)owner) co.done = true;
		}

		// Runs the coroutine up to its next yield (nested IEnumerators run inside it).
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); co.done = true; return; }
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.wait = y;
				co.frame = Time.frameCount;
				co.atEnd = endOfFrame;
				if (y is WaitForSeconds) co.until = Time.now + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.wait;
			if (w is WaitForEndOfFrame) return endOfFrame && !(co.frame == Time.frameCount && co.atEnd);
			if (endOfFrame || co.frame == Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.now >= co.until - 1e-6;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			// Any other yielded value resumes in the next frame's coroutine pass after Update.
			// This includes null and WaitForFixedUpdate. In Unity, by contrast, a
			// WaitForFixedUpdate resumes after the fixed step.
			return true;
		}

		static void RunCoroutines(bool atEnd)
		{
			endOfFrame = atEnd;
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (IsDead(co.owner)) { co.done = true; continue; }
				if (Ready(co)) Advance(co);
			}
			endOfFrame = false;
			coroutines.RemoveAll(c => c.done);
		}

		static bool IsDead(MonoBehaviour b) { return Object.IsNull(b) || b.go.destroyed; }

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (Invocation i in invokes)
				if (i.owner == (object)owner && (method == null || i.method == method)) i.cancelled = true;
			invokes.RemoveAll(i => i.cancelled);
		}

		// Invokes keep running while the object is inactive or the script disabled, as in Unity.
		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.cancelled || IsDead(i.owner)) { i.cancelled = true; continue; }
				if (Time.now < i.next - 1e-6) continue;
				if (i.repeat > 0f) i.next = Math.Max(i.next + i.repeat, Time.now); else i.cancelled = true;
				MethodInfo m = FindMessage(i.owner.GetType(), i.method, null);
				if (m == null || m.GetParameters().Length != 0) { Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called."); continue; }
				Send(i.owner, i.method);
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		// ---- destroying ----

		internal static void Destroy(Object obj, float t)
		{
			if (Object.IsNull(obj)) return;
			GameObject g = obj as GameObject ?? (obj as Component)?.go;
			if (g != null && g.transform.root.go.asset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			GameObject g = obj as GameObject;
			if (g != null)
			{
				g.dying = true;
				SyncNow(g, true);
				List<GameObject> tree = g.Tree().ToList();
				foreach (GameObject x in tree)
					foreach (Component c in x.components.ToArray())
					{
						Behaviour b = c as Behaviour;
						if (b != null && b.awoken && !b.destroyed) Send(b, "OnDestroy");
					}
				g.transform.SetParent(null);
				foreach (GameObject x in tree)
				{
					x.destroyed = true;
					foreach (Component c in x.components) c.destroyed = true;
				}
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
				Behaviour b = comp as Behaviour;
				if (b != null && b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
				if (b != null && b.awoken) Send(b, "OnDestroy");
				comp.go.components.Remove(comp);
				comp.destroyed = true;
				return;
			}
			obj.destroyed = true;
		}

		static void RunDestroys()
		{
			double now = Time.now + 1e-6;
			List<KeyValuePair<Object, double>> due = destroys.Where(d => d.Value <= now).ToList();
			destroys.RemoveAll(d => d.Value <= now || Object.IsNull(d.Key));
			foreach (KeyValuePair<Object, double> d in due) DestroyNow(d.Key);
			objects.RemoveAll(g => g.destroyed);
		}

		// ---- cloning ----

		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.go;
			if (source == null) return original.ShallowCopy();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> made = new List<Component>();
			GameObject root;
			Suspend();
			try
			{
				root = CloneTree(source, map, made);
				root.objectName = source.objectName + "(Clone)";
				root.transform.localPosition = position;
				root.transform.localRotation = rotation;
				foreach (Component c in made) CopyFields((Component)map[c], c, map);
				foreach (Component c in made) ((Component)map[c]).AfterClone(c);
				pendingSync.Add(root);
			}
			finally { Resume(); }
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> made)
		{
			GameObject g = new GameObject(src.objectName) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(copy);
				map[c] = copy;
				made.Add(c);
			}
			foreach (Transform child in src.transform.children)
				CloneTree(child.go, map, made).transform.SetParent(g.transform);
			return g;
		}

		sealed class CloneField { internal FieldInfo field; internal bool deep; }
		static readonly Dictionary<Type, CloneField[]> fieldCache = new Dictionary<Type, CloneField[]>();

		// The fields Instantiate copies. The stand-ins' own components (in this assembly) copy every
		// field, as Unity copies an engine component's whole state; a game script copies what Unity
		// serializes (public or [SerializeField] fields of serializable types), so its other private
		// fields keep their initial values, as in Unity.
		static CloneField[] FieldsOf(Type type)
		{
			CloneField[] found;
			if (fieldCache.TryGetValue(type, out found)) return found;
			List<CloneField> list = new List<CloneField>();
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine) list.Add(new CloneField { field = f });
					else if (Serialized(f)) list.Add(new CloneField { field = f, deep = true });
			}
			return fieldCache[type] = list.ToArray();
		}

		static bool Serialized(FieldInfo f)
		{
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && SerializableType(f.FieldType, 0);
		}

		static bool SerializableType(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (depth > 0) { if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return false; }
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), 1);
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0], 1);
			if (t.IsValueType) return t.Assembly == typeof(Engine).Assembly || (t.Attributes & TypeAttributes.Serializable) != 0;
			return PlainSerializable(t);
		}

		static bool PlainSerializable(Type t)
		{
			return t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly
				&& !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);
		}

		static void CopyFields(Component dst, Component src, Dictionary<object, object> map)
		{
			foreach (CloneField f in FieldsOf(src.GetType()))
				f.field.SetValue(dst, CopyValue(f.field.GetValue(src), map, f.deep, 0));
			Behaviour b = src as Behaviour;
			if (b != null) ((Behaviour)dst).isEnabled = b.isEnabled;
			MonoBehaviour mb = src as MonoBehaviour;
			if (mb != null) ((MonoBehaviour)dst).useGUILayout = mb.useGUILayout;
		}

		// Objects inside the cloned tree are re-pointed to their copies; arrays and lists are new
		// instances; a game's [Serializable] plain class is copied deeply, as Unity's serializer does.
		static object CopyValue(object v, Dictionary<object, object> map, bool deep, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object) { object m; return map.TryGetValue(v, out m) ? m : v; }
			Array a = v as Array;
			if (a != null && a.Rank == 1)
			{
				Array c = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map, deep, depth), i);
				return c;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList c = (IList)Activator.CreateInstance(t, src.Count);
				foreach (object item in src) c.Add(CopyValue(item, map, deep, depth));
				return c;
			}
			if (!deep || depth > 7 || !PlainSerializable(t)) return v;
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(copy, CopyValue(f.GetValue(v), map, true, depth + 1));
			return copy;
		}

		// ---- types by name ----

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		// A UnityEngine component type by its simple name, else a script type of that name.
		internal static Type FindComponentType(string name)
		{
			Type found;
			if (typeCache.TryGetValue(name, out found)) return found;
			found = typeof(Engine).Assembly.GetType("UnityEngine." + name);
			if (found == null)
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
					found = types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
					if (found != null) break;
				}
			if (found != null && !typeof(Component).IsAssignableFrom(found)) found = null;
			return typeCache[name] = found;
		}

		// ---- scenes and bundles ----

		internal sealed class Scene { internal int index; internal string name; internal Action build; }
		sealed class Load { internal Scene scene; internal bool additive; internal AsyncOperation op; internal int frame; }

		internal static readonly List<Scene> scenes = new List<Scene>();
		static readonly List<Load> loads = new List<Load>();
		internal static readonly Dictionary<string, List<KeyValuePair<string, Object>>> bundleAssets = new Dictionary<string, List<KeyValuePair<string, Object>>>();
		internal static readonly Dictionary<string, string> bundleScenes = new Dictionary<string, string>();
		internal static readonly HashSet<string> loadedBundles = new HashSet<string>();

		// Queues a load for the end of the frame, as Unity does (an asynchronous one for the end of
		// the next frame, so what was made this frame has its Start first); a scene inside a bundle
		// needs that bundle to be loaded first.
		internal static AsyncOperation QueueLoad(Scene s, string what, bool additive, bool async = false)
		{
			if (s == null)
			{
				Debug.LogError("Level '" + what + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			string bundle;
			if (bundleScenes.TryGetValue(s.name ?? "", out bundle) && !loadedBundles.Contains(bundle))
			{
				Debug.LogError("Level '" + what + "' couldn't be loaded because its asset bundle '" + bundle + "' is not loaded.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			loads.Add(new Load { scene = s, additive = additive, op = op, frame = async ? Time.frameCount + 1 : 0 });
			return op;
		}

		static void RunLoads()
		{
			Load[] list = loads.Where(l => l.frame <= Time.frameCount).ToArray();
			loads.RemoveAll(l => l.frame <= Time.frameCount);
			foreach (Load l in list)
			{
				if (!l.additive)
					foreach (GameObject g in objects.ToArray())
						if (!g.destroyed && g.transform.parentT == null && !g.asset && !g.Tree().Any(x => x.keep)) DestroyNow(g);
				Suspend();
				try { l.scene.build(); }
				catch (Exception e) { LogException(e); }
				finally { Resume(); }
				if (!l.additive)
				{
					// A scene that a bundle holds is not in the build list: its index reads -1.
					int index = bundleScenes.ContainsKey(l.scene.name ?? "") ? -1 : l.scene.index;
					Application.level = index;
					foreach (Behaviour b in Behaviours())
						if (!b.destroyed && b.go.live) Send(b, "OnLevelWasLoaded", index);
				}
				l.op.done = true;
			}
			objects.RemoveAll(g => g.destroyed);
		}

		// ---- the frame ----

		internal static void Step(float seconds)
		{
			Time.frameCount++;
			Time.realtime += seconds;
			Time.delta = seconds * Time.scale;
			Time.now += Time.delta;
			Input.NextFrame();
			RunStarts();
			double now = Time.now;
			float delta = Time.delta;
			// Every whole fixed step that fits into the time since the last one runs before
			// Update. A long step such as Step(1f) with a fixedDeltaTime of 0.02 therefore gives
			// 50 FixedUpdate and physics calls in one frame. Unity, by contrast, caps the frame's
			// delta at Time.maximumDeltaTime, so it runs fewer fixed steps.
			while (Time.scale > 0f && Time.fixedNow + Time.fixedDeltaTime <= now + 1e-6)
			{
				Time.fixedNow += Time.fixedDeltaTime;
				Time.now = Time.fixedNow;
				Time.delta = Time.fixedDeltaTime;
				// What came into being during the last step (a trigger's Instantiate) starts first.
				RunStarts();
				SendAll("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.now = now;
			Time.delta = delta;
			RunStarts();
			SendAll("Update");
			RunInvokes();
			RunCoroutines(false);
			SendAll("LateUpdate");
			Renderer.Cull();
			SendAll("OnGUI");
			RunCoroutines(true);
			RunDestroys();
			RunLoads();
		}

		internal static void Reset()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			pendingSync.Clear();
			suspended = 0;
			scenes.Clear();
			loads.Clear();
			bundleAssets.Clear();
			bundleScenes.Clear();
			loadedBundles.Clear();
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			Vectrosity.VectorLine.shown.Clear();
			Application.level = 0;
			Application.backgroundLoadingPriority = default(ThreadPriority);
			Screen.sleepTimeout = 0;
		}
	}
}
