// Stand-in for the Unity engine: cameras, colliders and raycasts, renderers, materials, textures,
// lights, particles, audio and animation. They hold their state as the game sets and reads it: no pixels, no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor = Color.black;
		public static Camera main
		{
			get
			{
				foreach (var g in Host.LiveObjects())
					if (g.activeSelf && g.tag == "MainCamera")
					{
						var c = (Camera)g.GetComponent(typeof(Camera));
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		public float pixelWidth { get { return rect.width * Screen.width; } }
		public float pixelHeight { get { return rect.height * Screen.height; } }
		public float aspect { get { return pixelWidth / pixelHeight; } }
		float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		Vector2 ToNdc(Vector3 s) { return new Vector2((s.x - rect.x * Screen.width) / pixelWidth * 2 - 1, (s.y - rect.y * Screen.height) / pixelHeight * 2 - 1); }
		Vector3 FromNdc(Vector2 n, float z) { return new Vector3((n.x + 1) / 2 * pixelWidth + rect.x * Screen.width, (n.y + 1) / 2 * pixelHeight + rect.y * Screen.height, z); }

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector2 n = ToNdc(s);
			Vector3 local = orthographic
				? new Vector3(n.x * orthographicSize * aspect, n.y * orthographicSize, s.z)
				: new Vector3(n.x * s.z * TanHalf * aspect, n.y * s.z * TanHalf, s.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (orthographic) return FromNdc(new Vector2(local.x / (orthographicSize * aspect), local.y / orthographicSize), local.z);
			float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
			return FromNdc(new Vector2(local.x / (z * TanHalf * aspect), local.y / (z * TanHalf)), local.z);
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
			Vector2 n = ToNdc(s);
			return new Ray(transform.position, transform.rotation * new Vector3(n.x * TanHalf * aspect, n.y * TanHalf, 1));
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		internal virtual bool Intersect(Ray local, out float t) { t = 0; return false; }
		public Bounds bounds
		{
			get
			{
				var b = LocalBounds;
				var m = transform.localToWorldMatrix;
				Vector3 c = m.MultiplyPoint(b.center);
				Vector3 e = b.extents, x = m.MultiplyVector(new Vector3(e.x, 0, 0)), y = m.MultiplyVector(new Vector3(0, e.y, 0)), z = m.MultiplyVector(new Vector3(0, 0, e.z));
				return new Bounds(c, 2 * new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z)));
			}
		}
		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }
		internal bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			var w2l = transform.worldToLocalMatrix;
			var local = new Ray(w2l.MultiplyPoint(ray.origin), w2l.MultiplyVector(ray.direction));
			float t;
			if (!Intersect(local, out t)) return false;
			Vector3 p = transform.localToWorldMatrix.MultiplyPoint(local.GetPoint(t));
			float d = Vector3.Distance(p, ray.origin);
			if (d > maxDistance) return false;
			hit = new RaycastHit { point = p, distance = d, collider = this };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2; } }
		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
		/// <summary>
		/// When the ray starts inside the box, tmin is negative and the exit point tmax is
		/// returned, so the box is hit from inside; Unity raycasts do not detect a collider that
		/// contains the ray origin.
		/// </summary>
		internal override bool Intersect(Ray r, out float t)
		{
			Vector3 min = center - extents, max = center + extents, o = r.origin, d = r.direction;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
				float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(a, b)); tmax = Math.Min(tmax, Math.Max(a, b));
			}
			if (tmax < Math.Max(tmin, 0)) return false;
			t = tmin >= 0 ? tmin : tmax;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2); } }
		/// <summary>
		/// Because the ray is moved into local space, a non-uniform scale stretches the sphere into
		/// an ellipsoid, whereas Unity scales the radius by the largest axis of the scale; a ray
		/// starting inside still hits the far side, unlike Unity.
		/// </summary>
		internal override bool Intersect(Ray r, out float t)
		{
			Vector3 oc = r.origin - center, d = r.direction;
			float a = Vector3.Dot(d, d), b = 2 * Vector3.Dot(oc, d), c = Vector3.Dot(oc, oc) - radius * radius;
			float disc = b * b - 4 * a * c;
			t = 0;
			if (disc < 0) return false;
			float s = (float)Math.Sqrt(disc), t0 = (-b - s) / (2 * a), t1 = (-b + s) / (2 * a);
			t = t0 >= 0 ? t0 : t1;
			return t >= 0;
		}
	}

	public sealed class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (var g in Host.LiveObjects().ToList())
				if (g.activeSelf && (layerMask & (1 << g.layer)) != 0)
					foreach (var c in g.components.OfType<Collider>())
					{
						RaycastHit h;
						if (!c.destroyed && c.enabled && c.Raycast(ray, distance, out h)) hits.Add(h);
					}
			return hits.ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			var all = RaycastAll(ray, distance, layerMask);
			hit = all.OrderBy(h => h.distance).FirstOrDefault();
			return all.Length > 0;
		}
	}

	/// Moves with its velocity and the forces added, but not into a solid collider; sends OnTriggerEnter when its
	/// collider starts to overlap a trigger.
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public float drag, mass = 1f;
		Vector3 force;
		HashSet<Collider> touching = new HashSet<Collider>();
		public void AddForce(Vector3 f) { force += f; }
		public void Sleep() { velocity = Vector3.zero; force = Vector3.zero; }
		static bool Overlap(Bounds a, Bounds b)
		{
			return Math.Abs(a.center.x - b.center.x) <= a.extents.x + b.extents.x && Math.Abs(a.center.y - b.center.y) <= a.extents.y + b.extents.y && Math.Abs(a.center.z - b.center.z) <= a.extents.z + b.extents.z;
		}
		internal void Simulate(float dt)
		{
			if (isKinematic) { force = Vector3.zero; return; }
			// No gravity is applied, unlike Unity where useGravity is on by default, so only added
			// forces and drag change the velocity.
			velocity += force / mass * dt;
			force = Vector3.zero;
			velocity *= Math.Max(0f, 1f - drag * dt);
			var mine = collider;
			if (mine == null) { transform.position += velocity * dt; return; }
			var others = Host.LiveObjects().Where(g => g != gameObject && g.activeSelf).SelectMany(g => g.components.OfType<Collider>()).Where(c => !c.destroyed && c.enabled).ToList();
			var before = mine.bounds;
			transform.position += velocity * dt;
			var after = mine.bounds;
			// A move that would start an overlap with a solid collider is undone and the velocity
			// zeroed, with no bounce or slide and no OnCollisionEnter, which Unity would send.
			if (others.Any(c => !c.isTrigger && Overlap(after, c.bounds) && !Overlap(before, c.bounds)))
			{
				transform.position -= velocity * dt;
				velocity = Vector3.zero;
			}
			var b = mine.bounds;
			foreach (var c in others)
			{
				if (c.destroyed || !c.isTrigger) continue;
				bool overlap = Overlap(b, c.bounds);
				// Only OnTriggerEnter is sent; leaving a trigger just drops it from the set, with
				// no OnTriggerExit or OnTriggerStay as in Unity.
				if (overlap && touching.Add(c)) { Host.Send(c.gameObject, "OnTriggerEnter", mine); Host.Send(gameObject, "OnTriggerEnter", c); }
				else if (!overlap) touching.Remove(c);
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared, own;
		public Material sharedMaterial { get { return shared; } set { shared = value; own = null; } }
		public Material material
		{
			get
			{
				if (own == null) { own = shared != null ? (Material)Object.Instantiate(shared) : new Material(); own.name = (shared != null ? shared.name : "Default") + " (Instance)"; }
				return own;
			}
			set { shared = value; own = value; }
		}
		internal override void CopyFrom(Component src, Func<object, object> map)
		{
			var r = (Renderer)src;
			enabled = r.enabled; shared = r.shared; own = r.own != null ? (Material)Object.Instantiate(r.own) : null;
		}
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }


	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		public Material() { }
		T Get<T>(string n) { object v; return props.TryGetValue(n, out v) && v is T ? (T)v : default(T); }
		public void SetFloat(string n, float v) { props[n] = v; }
		public float GetFloat(string n) { return Get<float>(n); }
		public void SetColor(string n, Color c) { props[n] = c; }
		public Color GetColor(string n) { object v; return props.TryGetValue(n, out v) && v is Color ? (Color)v : Color.white; }
		public void SetTexture(string n, Texture t) { props[n] = t; }
		public Texture GetTexture(string n) { return Get<Texture>(n); }
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public Vector4 GetVector(string n) { return Get<Vector4>(n); }
		public void SetTextureOffset(string n, Vector2 v) { props[n + "_ST_offset"] = v; }
		public Vector2 GetTextureOffset(string n) { return Get<Vector2>(n + "_ST_offset"); }
		public void SetTextureScale(string n, Vector2 v) { props[n + "_ST_scale"] = v; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		internal Material Copy() { return new Material { name = name, props = new Dictionary<string, object>(props) }; }
	}

	public class Texture : Object
	{
		internal int w, h;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { w = width; h = height; }
		internal void SetSize(int width, int height) { w = width; h = height; pixels = null; }
		public Color[] GetPixels() { return (Color[])(pixels ?? (pixels = Enumerable.Repeat(Color.white, w * h).ToArray())).Clone(); }
		public void SetPixels(Color[] c) { pixels = (Color[])c.Clone(); }
		public void Apply(bool updateMipmaps) { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int vertexCount { get { return vertices.Length; } }
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		Mesh m;
		public Mesh mesh { get { if (m == null) m = new Mesh(); return m; } set { m = value; } }
	}

	public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
	public class Light : Behaviour
	{
		public float intensity = 1f, range = 10f;
		public Color color = Color.white;
		public LightRenderMode renderMode;
	}

	public sealed class RenderSettings : Object
	{
		public static Color ambientLight = Color.gray;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public struct Particle
	{
		public Vector3 position, velocity;
		public Color color;
		public float energy, size;
	}

	/// Legacy particles: emitting adds particles that live for their energy. While enabled with emit on, an emitter
	/// emits between minEmission and maxEmission particles a second (their mean).
	public class ParticleEmitter : Component
	{
		public bool enabled = true, emit = true;
		public float minEmission = 10, maxEmission = 10, maxEnergy = 1;
		List<Particle> list = new List<Particle>();
		float owed;
		public Particle[] particles { get { return list.ToArray(); } set { list = value.ToList(); } }
		public int particleCount { get { return list.Count; } }
		/// <summary>
		/// Emits exactly (int)maxEmission particles, whereas Unity's legacy Emit() picks a random
		/// count between minEmission and maxEmission.
		/// </summary>
		public void Emit() { Emit((int)maxEmission); }
		public void Emit(int count) { for (int i = 0; i < count; i++) list.Add(new Particle { position = transform.position, energy = maxEnergy, color = Color.white }); }
		internal void Simulate(float dt)
		{
			for (int i = list.Count - 1; i >= 0; i--)
			{
				var p = list[i];
				p.energy -= dt;
				if (p.energy <= 0) list.RemoveAt(i); else list[i] = p;
			}
			if (!enabled || !emit) { owed = 0; return; }
			owed += (minEmission + maxEmission) / 2 * dt;
			Emit((int)owed);
			owed -= (int)owed;
		}
	}
	public class ParticleAnimator : Component { }

	public class AudioClip : Object
	{
		public float length { get; internal set; }
		/// Length of a WAV file from its header; other files count as one second.
		internal static float ReadLength(string file)
		{
			try
			{
				byte[] b = File.ReadAllBytes(file);
				if (b.Length > 44 && b[0] == 'R' && b[1] == 'I' && b[2] == 'F' && b[3] == 'F')
				{
					int byteRate = BitConverter.ToInt32(b, 28);
					return byteRate > 0 ? (b.Length - 44) / (float)byteRate : 0f;
				}
			}
			catch (IOException) { }
			return 1f;
		}
		public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
	}

	/// Plays nothing: it keeps the clip, the volume and whether the clip is still playing.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, rolloffFactor = 1f;
		public bool loop, playOnAwake = true;
		float startedAt = -1f, offset;
		public float time { get { return isPlaying ? offset + Time.time - startedAt : offset; } set { offset = value; if (startedAt >= 0) startedAt = Time.time; } }
		public bool isPlaying { get { return startedAt >= 0 && clip != null && (loop || offset + Time.time - startedAt < clip.length); } }
		public void Play() { startedAt = Time.time; }
		public void Stop() { startedAt = -1f; offset = 0; }
		public void Pause() { if (startedAt >= 0) { offset += Time.time - startedAt; startedAt = -1f; } }
		/// <summary>
		/// Does nothing, whereas Unity creates a temporary audio object at the point and plays the
		/// clip there.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float speed = 1f, time, weight;
		public bool enabled;
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	/// Plays clips by name: a clip plays for its length divided by its speed.
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		List<AnimationState> states = new List<AnimationState>();
		string playing; float playStart;
		public void AddClip(AnimationClip c, string name) { states.Add(new AnimationState { clip = c, name = name }); if (clip == null) clip = c; }
		public AnimationClip GetClip(string name) { var s = this[name]; return s != null ? s.clip : null; }
		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public bool Play() { return clip != null && Play(states.First(s => s.clip == clip).name); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		/// <summary>
		/// The mode is ignored, whereas Unity uses it to decide which other animations to stop.
		/// </summary>
		public bool Play(string name, PlayMode mode)
		{
			var s = this[name];
			if (s == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			playing = name; playStart = Time.time;
			return true;
		}
		public void Stop() { playing = null; }
		public bool isPlaying
		{
			get
			{
				var s = playing != null ? this[playing] : null;
				if (s == null) return false;
				// The clip counts as ended after its length divided by its speed even if it should
				// loop, whereas Unity keeps a clip with a looping wrap mode playing until it is
				// stopped.
				return Time.time - playStart < s.clip.length / Math.Max(Math.Abs(s.speed), 1e-4f);
			}
		}
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
		internal override void CopyFrom(Component src, Func<object, object> map)
		{
			var a = (Animation)src;
			enabled = a.enabled; clip = a.clip;
			foreach (var s in a.states) states.Add(new AnimationState { clip = s.clip, name = s.name, speed = s.speed });
		}
	}
}
