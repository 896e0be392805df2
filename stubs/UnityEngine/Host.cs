// Stand-in for the Unity engine: the host side (not Unity's API). It keeps the scene, runs the
// lifecycle, the coroutines and the frame loop, loads scenes through registered builders, takes
// queued input and records what each repaint draws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Holds the scene's objects, behaviours, coroutines, delayed invokes, queued input and pending
	/// scene load in static state, and drives them one frame at a time through Step: it advances
	/// the clock, loads any pending scene, applies one queued input event, sends Start, Update and
	/// LateUpdate around the due invokes, coroutines and physics, runs the GUI passes that record
	/// the repaint into Screen, and finally destroys what was queued. Build defers Awake and
	/// OnEnable until a builder or Instantiate has filled the fields, and then sends them to the
	/// active, non-prefab behaviours. The input helpers queue events and step the frames needed to
	/// consume them, and ScreenText reports the collider rectangles and the last repaint.
	/// </summary>
	public static class Host
	{
		/// <summary>
		/// Every frame lasts exactly this long, unlike Unity, where deltaTime follows the real
		/// frame rate.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> pendingAwake;
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Object> destroyQueue = new List<Object>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase); // scene names match in any case, as in Unity
		static string pendingLevel;
		static AsyncOperation pendingOp;
		static List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();
		static Queue<Event> input = new Queue<Event>();
		static GameObject hovered;
		public static List<string> Log = new List<string>();
		public static Action<string> LogSink = s => Console.WriteLine(s);
		public static List<GUI.DrawItem> Screen = new List<GUI.DrawItem>();
		public static bool QuitRequested;

		// ---- host API -------------------------------------------------------------------------

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		/// Runs a builder with Awake deferred until it has set the inspector fields.
		public static void Build(Action builder)
		{
			bool outer = pendingAwake == null;
			if (outer) pendingAwake = new List<MonoBehaviour>();
			try { builder(); }
			finally
			{
				if (outer)
				{
					var l = pendingAwake; pendingAwake = null;
					foreach (var mb in l) if (!mb.destroyed && !mb.go.prefab && mb.go.activeSelf) Wake(mb);
				}
			}
		}

		/// Marks an object (and its children) as a prefab: an asset that only Instantiate brings to life.
		public static GameObject Prefab(GameObject go)
		{
			foreach (var g in go.Hierarchy()) { g.prefab = true; objects.Remove(g); }
			return go;
		}

		public static void Reset()
		{
			foreach (var g in objects.ToList()) g.destroyed = true;
			objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); scenes.Clear(); invokes.Clear(); input.Clear();
			pendingLevel = null; pendingOp = null; hovered = null; pendingAwake = null; QuitRequested = false;
			Log.Clear(); Screen.Clear();
			Time.Reset(); Input.Reset(); GUI.Reset();
			Application.loadedLevelName = "";
			UnityEngine.Screen.Reset();
		}

		public static void Step()
		{
			Time.Advance(FrameTime);
			if (pendingLevel != null) DoLoadLevel();
			Event ev = input.Count > 0 ? input.Dequeue() : null;
			Input.Apply(ev);
			foreach (var mb in Behaviours().ToList())
				if (!mb.started && mb.awoken && mb.enabled && Alive(mb)) { mb.started = true; Call(mb, "Start", null); }
			foreach (var mb in Behaviours().ToList()) if (mb.started && mb.enabled && Alive(mb)) Call(mb, "Update", null);
			foreach (var inv in invokes.Where(i => i.Key <= Time.time).ToList()) { invokes.Remove(inv); inv.Value(); }
			ResumeCoroutines(false);
			// Rigidbodies and particle emitters advance once per frame by deltaTime, after Update
			// and the coroutines. Unity instead steps physics on its fixed timestep, before
			// Update.
			foreach (var c in LiveObjects().Where(g => g.activeSelf).SelectMany(g => g.components).Where(c => c is Rigidbody || c is ParticleEmitter).ToList())
			{
				if (c.destroyed) continue;
				if (c is Rigidbody) ((Rigidbody)c).Simulate(Time.deltaTime); else ((ParticleEmitter)c).Simulate(Time.deltaTime);
			}
			foreach (var mb in Behaviours().ToList()) if (mb.started && mb.enabled && Alive(mb)) Call(mb, "LateUpdate", null);
			Hover();
			if (ev != null) GuiPass(ev, false);
			GuiPass(new Event { type = EventType.Layout }, true);
			Screen = new List<GUI.DrawItem>();
			GuiPass(new Event { type = EventType.Repaint }, true);
			ResumeCoroutines(true);
			FlushDestroyed();
		}

		public static void Run(float seconds) { int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4); for (int i = 0; i < n && !QuitRequested; i++) Step(); }

		static void Queue(Event e) { input.Enqueue(e); }
		public static void MouseDown(float x, float y, int button = 0) { Queue(new Event { type = EventType.MouseDown, mousePosition = new Vector2(x, y), button = button }); }
		public static void MouseUp(float x, float y, int button = 0) { Queue(new Event { type = EventType.MouseUp, mousePosition = new Vector2(x, y), button = button }); }
		public static void MouseDrag(float x, float y) { Queue(new Event { type = EventType.MouseDrag, mousePosition = new Vector2(x, y) }); }
		public static void MouseMove(float x, float y) { Queue(new Event { type = EventType.MouseMove, mousePosition = new Vector2(x, y) }); }
		public static void KeyDown(KeyCode key, char c = '\0') { Queue(new Event { type = EventType.KeyDown, keyCode = key, character = c }); }
		public static void KeyUp(KeyCode key) { Queue(new Event { type = EventType.KeyUp, keyCode = key }); }

		/// Clicks at a point in GUI space (origin top left) and runs the frames the click takes.
		public static void Click(float x, float y, int button = 0) { MouseDown(x, y, button); MouseUp(x, y, button); Step(); Step(); }
		public static void Drag(float x1, float y1, float x2, float y2)
		{
			MouseDown(x1, y1);
			for (int i = 1; i <= 5; i++) MouseDrag(x1 + (x2 - x1) * i / 5f, y1 + (y2 - y1) * i / 5f);
			MouseUp(x2, y2);
			for (int i = 0; i < 7; i++) Step();
		}
		public static void Key(KeyCode key, char c = '\0') { KeyDown(key, c); KeyUp(key); Step(); Step(); }
		public static void Type(string text)
		{
			foreach (char c in text)
			{
				KeyCode k = char.IsLetter(c) ? (KeyCode)((int)KeyCode.A + char.ToLowerInvariant(c) - 'a') : (char.IsDigit(c) ? (KeyCode)((int)KeyCode.Alpha0 + c - '0') : (c == ' ' ? KeyCode.Space : KeyCode.None));
				Key(k, c);
			}
		}

		/// What the last repaint drew, back to front, after the clickable objects the main camera sees
		public static string ScreenText()
		{
			var sb = new System.Text.StringBuilder();
			Camera cam = Camera.main;
			if (cam != null)
				foreach (var g in LiveObjects().Where(o => o.activeSelf && o.layer != 2).ToList())
					foreach (var c in g.components.OfType<Collider>().Where(c => c.enabled && !c.isTrigger))
					{
						Bounds b = c.bounds;
						Vector3 p1 = cam.WorldToScreenPoint(b.min), p2 = cam.WorldToScreenPoint(b.max);
						var r = new Rect(Math.Min(p1.x, p2.x), UnityEngine.Screen.height - Math.Max(p1.y, p2.y), Math.Abs(p2.x - p1.x), Math.Abs(p2.y - p1.y));
						if (r.xMax <= 0 || r.yMax <= 0 || r.x >= UnityEngine.Screen.width || r.y >= UnityEngine.Screen.height || r.width >= UnityEngine.Screen.width) continue;
						var text = g.GetComponentInChildren(typeof(TextMesh)) as TextMesh;
						sb.AppendLine(string.Format("{0,-7} {1,-22} {2}", "object", r, g.name + (text != null && text.text != "" ? " \"" + text.text + "\"" : "")));
					}
			foreach (var d in Screen) sb.AppendLine(d.ToString());
			return sb.ToString();
		}

		// ---- objects --------------------------------------------------------------------------

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed); }
		static IEnumerable<MonoBehaviour> Behaviours()
		{
			// Only each object's own activeSelf is checked, so behaviours under an inactive parent
			// still get Start, Update and LateUpdate. In Unity, an inactive parent stops its whole
			// hierarchy.
			foreach (var g in objects.ToList())
				if (!g.destroyed && g.activeSelf)
					foreach (var c in g.components.ToList())
						if (c is MonoBehaviour && !c.destroyed) yield return (MonoBehaviour)c;
		}
		static bool Alive(Component c) { return !c.destroyed && c.go != null && !c.go.destroyed && c.go.activeSelf && !c.go.prefab; }

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { rc.m_Type0, rc.m_Type1 })
					if (req != null && go.GetComponent(req) == null) AddComponent(go, req);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			var mb = c as MonoBehaviour;
			if (mb != null && !go.prefab)
			{
				if (pendingAwake != null) pendingAwake.Add(mb);
				else if (go.activeSelf) Wake(mb);
			}
			return c;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
			if (mb.enabled && !mb.enableSent && Alive(mb)) { mb.enableSent = true; Call(mb, "OnEnable", null); }
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.activeSelf == value) return;
			go.activeSelf = value;
			if (go.prefab || go.destroyed || (pendingAwake != null && go.components.OfType<MonoBehaviour>().Any(m => pendingAwake.Contains(m)))) return;
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (value) Wake(mb);
				else
				{
					StopCoroutines(mb, null);
					if (mb.enableSent) { mb.enableSent = false; Call(mb, "OnDisable", null); }
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			var mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || !Alive(mb)) return;
			if (b.enabled && !mb.enableSent) { mb.enableSent = true; Call(mb, "OnEnable", null); }
			else if (!b.enabled && mb.enableSent) { mb.enableSent = false; Call(mb, "OnDisable", null); }
		}

		internal static void Keep(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		internal static Array FindObjects(Type type)
		{
			var l = new List<Object>();
			if (typeof(GameObject).IsAssignableFrom(type)) l.AddRange(LiveObjects().Where(g => g.activeSelf));
			else
				foreach (var g in LiveObjects().ToList())
					if (g.activeSelf)
						foreach (var c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			var a = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), l.Count);
			for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
			return a;
		}

		internal static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void FlushDestroyed()
		{
			while (destroyQueue.Count > 0)
			{
				var l = destroyQueue.ToList(); destroyQueue.Clear();
				foreach (var o in l) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (var g in go.Hierarchy().Reverse().ToList())
				{
					foreach (var c in g.components.ToList()) DestroyComponent(c);
					g.destroyed = true;
					objects.Remove(g);
				}
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				return;
			}
			var comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				DestroyComponent(comp);
				comp.go.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, null);
				if (mb.enableSent) { mb.enableSent = false; Call(mb, "OnDisable", null); }
			}
			c.destroyed = true;
		}

		// ---- instantiate ----------------------------------------------------------------------

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null)
			{
				var copy = original is Material ? ((Material)original).Copy() : (Object)CloneMemberwise(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>();
			var srcs = srcGo.Hierarchy().ToList();
			GameObject result = null;
			Build(() =>
			{
				foreach (var s in srcs)
				{
					var g = new GameObject(s == srcGo ? s.name + "(Clone)" : s.name);
					g.tag = s.tag; g.layer = s.layer; g.activeSelf = s.activeSelf;
					map[s] = g; map[s.transform] = g.transform;
					if (s != srcGo) g.transform.SetParentKeepLocal((Transform)map[s.transform.parentT]);
					foreach (var c in s.components)
					{
						if (c is Transform || c.destroyed) continue;
						var nc = (Component)Activator.CreateInstance(c.GetType(), true);
						nc.go = g; g.components.Add(nc);
						map[c] = nc;
					}
				}
				Func<object, object> m = o => o != null && map.ContainsKey(o) ? map[o] : o;
				foreach (var s in srcs)
					foreach (var c in s.components)
						if (!c.destroyed) ((Component)map[c]).CopyFrom(c, m);
				result = (GameObject)map[srcGo];
				if (position.HasValue) result.transform.position = position.Value;
				if (rotation.HasValue) result.transform.rotation = rotation.Value;
				foreach (var s in srcs)
					foreach (var c in s.components)
						if (c is MonoBehaviour && !c.destroyed) pendingAwake.Add((MonoBehaviour)map[c]);
			});
			if (original is GameObject) return result;
			return (Object)map[original];
		}

		static object CloneMemberwise(object o)
		{
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
		}

		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

		internal static void CopyFields(object src, object dst, Func<object, object> map)
		{
			// Every instance field is copied, including private and non-serialized ones. Unity's
			// Instantiate copies only serialized fields.
			for (Type t = src.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(dst, DeepCopy(f.GetValue(src), map, 0));
			var b = src as Behaviour;
			if (b != null) ((Behaviour)dst).SetEnabledSilently(b.enabled);
		}

		static object DeepCopy(object v, Func<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object) return map(v);
			Type t = v.GetType();
			if (t.IsPrimitive || v is string || t.IsEnum || v is Delegate || depth > 8) return v;
			var arr = v as Array;
			if (arr != null)
			{
				var na = (Array)arr.Clone();
				if (!t.GetElementType().IsPrimitive)
					for (int i = 0; i < na.Length; i++) na.SetValue(DeepCopy(arr.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) nl.Add(DeepCopy(e, map, depth + 1));
				return nl;
			}
			if (t.IsValueType || t.IsSerializable && !(v is IEnumerable))
			{
				var copy = CloneMemberwise(v);
				if (!t.IsValueType || t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => !f.FieldType.IsPrimitive))
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if (!f.FieldType.IsPrimitive) f.SetValue(copy, DeepCopy(f.GetValue(v), map, depth + 1));
				return copy;
			}
			return v;
		}

		// ---- messages -------------------------------------------------------------------------

		static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
				if (found != null) break;
			}
			methodCache[key] = found;
			return found;
		}

		/// Calls a message on a behaviour; an IEnumerator result (but Awake's) runs as a coroutine.
		internal static bool Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = (arg != null ? FindMethod(mb.GetType(), name, 1) : null) ?? FindMethod(mb.GetType(), name, 0);
			if (m == null) return false;
			var ps = m.GetParameters();
			if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return false;
			try
			{
				object r = m.Invoke(mb, ps.Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator && name != "Awake") StartCoroutine(mb, (IEnumerator)r, null);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			return true;
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			if (!go.activeSelf || go.destroyed) return false;
			bool any = false;
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
				if (!mb.destroyed) any |= Call(mb, name, arg);
			return any;
		}

		public static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void InvokeLater(MonoBehaviour mb, string name, float delay)
		{
			invokes.Add(new KeyValuePair<float, Action>(Time.time + delay, () => { if (Alive(mb)) Call(mb, name, null); }));
		}

		public static void ApplicationQuit()
		{
			foreach (var mb in Behaviours().ToList()) Call(mb, "OnApplicationQuit", null);
			QuitRequested = true;
		}

		// ---- coroutines -----------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine { routine = routine, owner = owner, methodName = name };
			if (!Alive(owner))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			if (co.done) return;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (co.done) return;
			if (!more) { Finish(co); return; }
			object y = co.routine.Current;
			co.waitFor = y;
			var ws = y as WaitForSeconds;
			if (ws != null) co.resumeAt = Time.time + ws.seconds;
			var child = y as Coroutine;
			if (child != null)
			{
				if (child.done) { co.waitFor = null; co.resumeAt = -1; Advance(co); }
				else child.parent = co;
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
			var waiting = coroutines.Where(c => c.waitFor == co).ToList();
			foreach (var p in waiting) { p.waitFor = null; Advance(p); }
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToList())
			{
				if (co.done) continue;
				if (!Alive(co.owner)) { co.done = true; coroutines.Remove(co); continue; }
				object w = co.waitFor;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= co.resumeAt - 1e-5f;
				else if (w is Coroutine) ready = ((Coroutine)w).done;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
				else if (w is WWW) ready = ((WWW)w).isDone;
				else ready = true;
				if (ready) Advance(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb, string name)
		{
			foreach (var co in coroutines.Where(c => c.owner == (object)mb && (name == null || c.methodName == name)).ToList())
			{
				co.done = true;
				coroutines.Remove(co);
			}
		}

		// ---- scenes ---------------------------------------------------------------------------

		internal static AsyncOperation RequestLoad(string name)
		{
			pendingLevel = name;
			pendingOp = new AsyncOperation();
			return pendingOp;
		}

		static void DoLoadLevel()
		{
			string name = pendingLevel; var op = pendingOp;
			pendingLevel = null; pendingOp = null;
			Action builder;
			if (!scenes.TryGetValue(name, out builder))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				op.done = true;
				return;
			}
			foreach (var g in objects.ToList()) if (!g.destroyed && g.transform.parentT == null && !g.keep) DestroyNow(g);
			Application.loadedLevelName = name = scenes.Keys.First(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
			Time.LevelLoaded();
			Build(builder);
			op.done = true;
		}

		/// Loads a scene at once, as the player does for its starting scene.
		public static void LoadScene(string name) { RequestLoad(name); DoLoadLevel(); }

		// ---- input and GUI --------------------------------------------------------------------

		static void Hover()
		{
			Camera cam = Camera.main;
			GameObject now = null;
			if (cam != null)
			{
				RaycastHit hit;
				if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit)) now = hit.collider.gameObject;
			}
			if (now == hovered) return;
			if (hovered != null && !hovered.destroyed) Send(hovered, "OnMouseExit", null);
			hovered = now;
			if (now != null) Send(now, "OnMouseEnter", null);
		}

		static void GuiPass(Event ev, bool paint)
		{
			var list = Behaviours().Where(mb => mb.started && mb.enabled && FindMethod(mb.GetType(), "OnGUI", 0) != null).ToList();
			// front (low depth) first for input, back (high depth) first for painting
			// (at the same depth the script that gets the input first is painted last, on top)
			if (paint) list.Reverse();
			list = paint ? list.OrderByDescending(mb => mb.guiDepth).ToList() : list.OrderBy(mb => mb.guiDepth).ToList();
			foreach (var mb in list)
			{
				if (!Alive(mb) || !mb.enabled) continue;
				Event.current = paint ? new Event { type = ev.type, mousePosition = Input.guiMousePosition } : ev;
				GUI.BeginCall(mb, paint && ev.type == EventType.Repaint ? Screen : null);
				Call(mb, "OnGUI", null);
				mb.guiDepth = GUI.depth;
			}
			Event.current = null;
			if (!paint && ev.type == EventType.MouseUp) GUIUtility.hotControl = 0;
		}

		internal static void Print(string s)
		{
			Log.Add(s);
			LogSink?.Invoke(s);
		}
	}
}
