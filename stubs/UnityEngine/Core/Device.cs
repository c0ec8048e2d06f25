// Stand-in for UnityEngine.Input, Touch, TouchPhase, KeyCode, Screen, SleepTimeout, Debug, the
// script attributes (RequireComponent, HideInInspector, SerializeField, ExecuteInEditMode,
// AddComponentMenu) and AndroidJavaClass/AndroidJavaObject (Unity 4 engine). Touches, keys and a
// controller's stick axes are what the host queued for the next frame; the Java side is reached
// by reflection on the C# class of the same full name in this assembly (stubs/Android), as JNI
// reaches the Java class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Input
	{
		static List<Touch> queuedTouches = new List<Touch>(), frameTouches = new List<Touch>();
		static HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>(), frameKeys = new HashSet<KeyCode>();
		static Dictionary<string, float> queuedAxes = new Dictionary<string, float>(), frameAxes = new Dictionary<string, float>();
		static readonly Dictionary<int, Vector2> lastPosition = new Dictionary<int, Vector2>();

		public static bool GetKeyDown(KeyCode key) { return frameKeys.Contains(key); }

		public static int touchCount { get { return frameTouches.Count; } }
		public static Touch[] touches { get { return frameTouches.ToArray(); } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= frameTouches.Count) throw new ArgumentException("Index out of bounds.");
			return frameTouches[index];
		}

		// Stand-in-only: the key goes down during the next frame.
		public static void QueueKey(KeyCode key) { queuedKeys.Add(key); }

		// Stand-in-only: a controller's stick axis of that input name (e.g. "Joystick X") holds that
		// value during the next frame; otherwise it rests at 0.
		public static void QueueAxis(string name, float value) { queuedAxes[name] = value; }

		internal static float Axis(string name) { float v; return frameAxes.TryGetValue(name, out v) ? v : 0f; }

		// Stand-in-only: a touch seen during the next frame; the movement since that finger's last
		// queued touch becomes deltaPosition.
		public static void QueueTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			Vector2 last;
			Vector2 delta = phase != TouchPhase.Began && lastPosition.TryGetValue(fingerId, out last) ? position - last : Vector2.zero;
			lastPosition[fingerId] = position;
			queuedTouches.Add(new Touch { id = fingerId, pos = position, delta = delta, touchPhase = phase, dt = Host.stepSeconds, taps = 1 });
		}

		internal static void NextFrame()
		{
			frameTouches = queuedTouches;
			queuedTouches = new List<Touch>();
			frameKeys = queuedKeys;
			queuedKeys = new HashSet<KeyCode>();
			frameAxes = queuedAxes;
			queuedAxes = new Dictionary<string, float>();
		}

		internal static void Reset()
		{
			queuedTouches.Clear();
			frameTouches.Clear();
			queuedKeys.Clear();
			frameKeys.Clear();
			queuedAxes.Clear();
			frameAxes.Clear();
			lastPosition.Clear();
		}
	}

	public struct Touch
	{
		internal int id, taps;
		internal Vector2 pos, delta;
		internal float dt;
		internal TouchPhase touchPhase;

		public int fingerId { get { return id; } }
		public Vector2 position { get { return pos; } }
		public Vector2 deltaPosition { get { return delta; } }
		public float deltaTime { get { return dt; } }
		public int tapCount { get { return taps; } }
		public TouchPhase phase { get { return touchPhase; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		Return = 13, Escape = 27, Pause = 19,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6,
		DownArrow = 274, RightShift = 303, LeftShift = 304, RightAlt = 307, LeftAlt = 308,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
		JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
		JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15
	}

	// The screen size comes from env SCREEN_WIDTH / SCREEN_HEIGHT (default 800 x 480).
	public static class Screen
	{
		public static int width { get { return int.Parse(Host.Setting("SCREEN_WIDTH", "800")); } }
		public static int height { get { return int.Parse(Host.Setting("SCREEN_HEIGHT", "480")); } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	// Messages go to the console; every error is also kept in Host.errors.
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }

		public static void LogError(object message)
		{
			Host.errors.Add(Convert.ToString(message));
			Console.Error.WriteLine("Error: " + message);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	public sealed class HideInInspector : Attribute { }

	public sealed class SerializeField : Attribute { }

	public sealed class ExecuteInEditMode : Attribute { }

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	// A Java object: its calls go to the wrapped C# object's method of the same name.
	public class AndroidJavaObject : IDisposable
	{
		internal readonly object target;
		internal readonly Type type;

		internal AndroidJavaObject(object target, Type type) { this.target = target; this.type = type; }

		public void Call(string methodName, params object[] args) { Invoke(methodName, args, false); }

		public void Dispose() { }

		internal object Invoke(string name, object[] args, bool isStatic)
		{
			args = args ?? new object[0];
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			foreach (MethodInfo m in type.GetMethods(flags).Where(x => x.Name == name))
			{
				object[] converted = Convert(m.GetParameters(), args);
				if (converted == null) continue;
				try { return m.Invoke(isStatic ? null : target, converted); }
				catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
			throw new Exception("java.lang.NoSuchMethodError: no " + (isStatic ? "static " : "") + "method " + type.FullName + "." + name + " taking " + args.Length + " arguments");
		}

		// The arguments as the method's parameter types (a wrapped object is unwrapped), or null.
		static object[] Convert(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length != args.Length) return null;
			object[] result = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				Type p = ps[i].ParameterType;
				object a = args[i];
				if (a is AndroidJavaObject && !typeof(AndroidJavaObject).IsAssignableFrom(p)) a = ((AndroidJavaObject)a).target;
				if (a == null) { if (p.IsValueType) return null; }
				else if (!p.IsInstanceOfType(a))
				{
					if (!p.IsPrimitive || !a.GetType().IsPrimitive) return null;
					try { a = System.Convert.ChangeType(a, p); } catch (Exception) { return null; }
				}
				result[i] = a;
			}
			return result;
		}

		internal static T As<T>(object value)
		{
			if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject))
				return value == null ? default(T) : (T)(object)new AndroidJavaObject(value, value.GetType());
			if (value == null) return default(T);
			return value is T ? (T)value : (T)System.Convert.ChangeType(value, typeof(T));
		}
	}

	// A Java class: statics of the C# class with that full name (a missing class or method throws).
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(null, FindClass(className)) { }

		static Type FindClass(string className)
		{
			Type t = typeof(AndroidJavaClass).Assembly.GetType(className);
			if (t == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
			return t;
		}

		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args, true); }

		public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Invoke(methodName, args, true)); }

		public T GetStatic<T>(string fieldName)
		{
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo f = type.GetField(fieldName, flags);
			if (f != null) return As<T>(f.GetValue(null));
			PropertyInfo p = type.GetProperty(fieldName, flags);
			if (p != null) return As<T>(p.GetValue(null));
			throw new Exception("java.lang.NoSuchFieldError: " + type.FullName + "." + fieldName);
		}
	}
}
