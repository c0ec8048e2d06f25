// Stand-in for UnityEngine's rendering types (Unity 4 engine): Renderer, MeshRenderer,
// SkinnedMeshRenderer, TrailRenderer, Material, Shader, Texture, Texture2D, TextureFormat,
// RenderTexture, Camera, RenderingPath, Light, Projector, ParticleSystem, ParticleEmitter,
// GUITexture, TextAsset, RenderSettings, GeometryUtility and the Halo that scripts find by name.
// Nothing is drawn: these hold their properties; the camera maps between screen and world with a
// fixed field of view, and a renderer in a camera's view is reported visible (OnBecameVisible).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3 }
	public enum RenderingPath { VertexLit = 0, Forward = 1 }

	public class Shader : Object
	{
		static Dictionary<string, Shader> known = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader s;
			if (!known.TryGetValue(name, out s) || s == null)
			{
				s = new Shader();
				s.name = name;
				known[name] = s;
			}
			return s;
		}

		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		Shader _shader;
		int _renderQueue = 2000;
		Dictionary<string, object> values = new Dictionary<string, object>();

		public Material(Shader shader) { _shader = shader; }

		public Material(Material source)
		{
			_shader = source._shader;
			_renderQueue = source._renderQueue;
			values = new Dictionary<string, object>(source.values);
			name = source.name;
		}

		public Shader shader { get { return _shader; } set { _shader = value; } }
		public int renderQueue { get { return _renderQueue; } set { _renderQueue = value; } }
		public Color color { get { return Get("_Color", Color.white); } set { values["_Color"] = value; } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { values["_MainTex"] = value; } }

		public void SetColor(string propertyName, Color value) { values[propertyName] = value; }
		public void SetFloat(string propertyName, float value) { values[propertyName] = value; }
		public void SetTexture(string propertyName, Texture value) { values[propertyName] = value; }

		T Get<T>(string key, T fallback)
		{
			object v;
			return values.TryGetValue(key, out v) && v is T ? (T)v : fallback;
		}
	}

	public class Renderer : Component
	{
		bool _enabled = true;
		Material[] shared = new Material[0];
		bool instanced;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		// As in Unity, the first use gives this renderer its own copies of the materials.
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					for (int i = 0; i < shared.Length; i++)
						if (shared[i] != null) shared[i] = new Material(shared[i]);
					instanced = true;
				}
				return (Material[])shared.Clone();
			}
			set { shared = value != null ? (Material[])value.Clone() : new Material[0]; instanced = true; }
		}

		// The first material as it is, without making this renderer's own copy.
		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } }

		public Material material
		{
			get
			{
				if (shared.Length == 0 || shared[0] == null)
					materials = new Material[] { new Material(Shader.Find("Diffuse")) };
				return materials[0];
			}
			set
			{
				if (shared.Length == 0) shared = new Material[1];
				shared[0] = value;
			}
		}

		internal override void AfterClone(Component source) { instanced = false; seen = false; }

		// Whether a camera saw it when the last frame was rendered.
		internal bool seen;

		// Rendering, after LateUpdate: an enabled renderer is visible while its position (a unit box
		// there, or a skinned mesh's bounds) is inside the view of an enabled camera. When that
		// changes, every script on its object gets OnBecameVisible or OnBecameInvisible, disabled
		// ones too, as in Unity; an inactive object's renderer counts as unseen, without a message.
		// Only objects with a script that takes these messages are looked at, once their scripts
		// have started (an object made during a frame is first drawn after its Start).
		internal static void Cull()
		{
			List<Plane[]> views = null;
			List<Renderer> changed = new List<Renderer>();
			foreach (GameObject g in Engine.objects)
			{
				Renderer r = null;
				bool listened = false, starting = false;
				foreach (Component c in g.components)
				{
					if (c.destroyed) continue;
					if (r == null) r = c as Renderer;
					Behaviour b = c as Behaviour;
					if (b == null || !Listens(b.GetType())) continue;
					listened = true;
					if (b.isEnabled && !b.started) starting = true;
				}
				if (r == null || !listened || starting) continue;
				if (!g.live) { r.seen = false; continue; }
				bool visible = false;
				if (r._enabled)
				{
					if (views == null)
					{
						views = new List<Plane[]>();
						foreach (Camera cam in Engine.All<Camera>()) if (cam.enabled) views.Add(cam.FrustumPlanes());
					}
					SkinnedMeshRenderer skinned = r as SkinnedMeshRenderer;
					Bounds box = skinned != null ? skinned.bounds : new Bounds(r.transform.position, Vector3.one);
					visible = views.Exists(v => GeometryUtility.TestPlanesAABB(v, box));
				}
				if (visible != r.seen) { r.seen = visible; changed.Add(r); }
			}
			foreach (Renderer r in changed)
				foreach (Component c in r.go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.awoken && !b.destroyed && r.go.live) Engine.Send(b, r.seen ? "OnBecameVisible" : "OnBecameInvisible");
				}
		}

		static readonly Dictionary<Type, bool> listeners = new Dictionary<Type, bool>();

		static bool Listens(Type type)
		{
			bool found;
			if (!listeners.TryGetValue(type, out found))
				listeners[type] = found = Engine.FindMessage(type, "OnBecameVisible", null) != null || Engine.FindMessage(type, "OnBecameInvisible", null) != null;
			return found;
		}
	}

	// Unity's halo effect, which scripts reach only by its name (GetComponent("Halo")); it holds
	// whether it is on.
	internal sealed class Halo : Behaviour
	{
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		internal Vector3 size = new Vector3(1f, 2f, 1f);

		// A box of `size` standing on the object's position.
		public Bounds bounds { get { return new Bounds(transform.position + new Vector3(0f, size.y * 0.5f, 0f), size); } }
	}

	public class TrailRenderer : Renderer
	{
		float _time = 5f;
		float _startWidth = 1f;
		float _endWidth = 1f;

		public float time { get { return _time; } set { _time = value; } }
		public float startWidth { get { return _startWidth; } set { _startWidth = value; } }
		public float endWidth { get { return _endWidth; } set { _endWidth = value; } }
	}

	public class Texture : Object
	{
		internal int width;
		internal int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }

		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		// Nothing is drawn, so there is no image to encode.
		public byte[] EncodeToPNG() { return new byte[0]; }
	}

	public class RenderTexture : Texture
	{
		bool _isPowerOfTwo;
		internal bool created;
		static RenderTexture _active;

		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }

		public bool isPowerOfTwo { get { return _isPowerOfTwo; } set { _isPowerOfTwo = value; } }
		public static RenderTexture active { get { return _active; } set { _active = value; } }

		public bool Create() { created = true; return true; }
		public void Release() { created = false; }
		public void DiscardContents() { }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp.Release(); }
	}

	public class TextAsset : Object
	{
		string _text;

		// Stand-in-only: play/ and tests make a text asset from its content.
		public TextAsset(string text) { _text = text; }

		public string text { get { return _text; } }
	}

	public static class RenderSettings
	{
		static bool _fog;

		public static bool fog { get { return _fog; } set { _fog = value; } }
	}

	// A perspective camera with a fixed vertical field of view over the whole screen.
	public class Camera : Behaviour
	{
		internal const float fieldOfView = 60f;
		internal const float nearClipPlane = 0.3f;
		internal const float farClipPlane = 1000f;
		float _orthographicSize = 5f;
		RenderingPath _renderingPath = RenderingPath.Forward;
		RenderTexture _targetTexture;
		internal int renders;

		public float orthographicSize { get { return _orthographicSize; } set { _orthographicSize = value; } }
		public RenderingPath renderingPath { get { return _renderingPath; } set { _renderingPath = value; } }
		public RenderTexture targetTexture { get { return _targetTexture; } set { _targetTexture = value; } }

		public void Render() { renders++; }

		float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }
		static float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		// Direction in camera space through a screen point (z = 1).
		Vector3 LocalDirection(Vector3 screen)
		{
			float nx = 2f * screen.x / Screen.width - 1f, ny = 2f * screen.y / Screen.height - 1f;
			return new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1f);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 d = transform.rotation * LocalDirection(position);
			return new Ray(transform.position + d * nearClipPlane, d);
		}

		// Screen pixels, with z the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float z = local.z;
			if (Math.Abs(z) < 1e-6f) z = 1e-6f;
			float nx = local.x / (z * TanHalf * Aspect), ny = local.y / (z * TanHalf);
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
		}

		// The six planes of the view volume, normals pointing inwards.
		internal Plane[] FrustumPlanes()
		{
			Quaternion r = transform.rotation;
			Vector3 p = transform.position, forward = r * Vector3.forward;
			float tx = TanHalf * Aspect, ty = TanHalf;
			Vector3[] corners = {
				r * new Vector3(-tx, -ty, 1f), r * new Vector3(tx, -ty, 1f),
				r * new Vector3(tx, ty, 1f), r * new Vector3(-tx, ty, 1f) };
			Plane[] planes = new Plane[6];
			for (int i = 0; i < 4; i++)
			{
				Vector3 n = Vector3.Cross(corners[i], corners[(i + 1) % 4]);
				if (Vector3.Dot(n, forward) < 0f) n = -n;
				planes[i] = new Plane(n, p);
			}
			planes[4] = new Plane(forward, p + forward * nearClipPlane);
			planes[5] = new Plane(-forward, p + forward * farClipPlane);
			return planes;
		}
	}

	public static class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera camera) { return camera.FrustumPlanes(); }

		// False when the box lies wholly behind any one plane.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane pl in planes)
			{
				Vector3 n = pl.normal, e = bounds.extents;
				Vector3 far = bounds.center + new Vector3(n.x >= 0f ? e.x : -e.x, n.y >= 0f ? e.y : -e.y, n.z >= 0f ? e.z : -e.z);
				if (pl.GetDistanceToPoint(far) < 0f) return false;
			}
			return true;
		}
	}

	public class Light : Behaviour
	{
		float _intensity = 1f;

		public float intensity { get { return _intensity; } set { _intensity = value; } }
	}

	public class Projector : Behaviour
	{
	}

	public class ParticleSystem : Component
	{
		bool _enableEmission = true;
		Color _startColor = Color.white;
		internal bool playing;
		internal float simulated;

		public bool enableEmission { get { return _enableEmission; } set { _enableEmission = value; } }
		public Color startColor { get { return _startColor; } set { _startColor = value; } }

		public void Play() { playing = true; }
		public void Simulate(float t) { simulated += t; }
	}

	public class ParticleEmitter : Component
	{
		bool _enabled = true;
		bool _emit = true;
		internal float simulated;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool emit { get { return _emit; } set { _emit = value; } }

		public void Simulate(float deltaTime) { simulated += deltaTime; }
	}

	// A screen-space picture: pixelInset is in pixels, offset by the transform's position in
	// screen fractions (0..1), as Unity places GUI textures.
	public class GUITexture : Behaviour
	{
		Color _color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		Rect _pixelInset;
		Texture _texture;

		public Color color { get { return _color; } set { _color = value; } }
		public Rect pixelInset { get { return _pixelInset; } set { _pixelInset = value; } }
		public Texture texture { get { return _texture; } set { _texture = value; } }

		public bool HitTest(Vector3 screenPosition)
		{
			Vector3 p = transform.position;
			Rect r = new Rect(p.x * Screen.width + _pixelInset.x, p.y * Screen.height + _pixelInset.y, _pixelInset.width, _pixelInset.height);
			return r.Contains(new Vector2(screenPosition.x, screenPosition.y));
		}
	}
}
