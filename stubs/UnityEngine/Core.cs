// Stand-in for the Unity engine: objects, game objects, components, transforms, behaviours and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum Space { World = 0, Self = 1 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspectorAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName ?? ""; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public int GetInstanceID() { return GetHashCode(); }

		public static Object Instantiate(Object original) { return Host.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Instantiate(original, position, rotation); }
		public static void Destroy(Object obj) { Host.Destroy(obj); }
		/// <summary>
		/// The delay t is ignored, so the object goes at once, whereas Unity destroys it after t
		/// seconds.
		/// </summary>
		public static void Destroy(Object obj, float t) { Host.Destroy(obj); }
		public static void DestroyObject(Object obj) { Host.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target) { Host.Keep(target); }
		public static Object FindObjectOfType(Type type) { var a = Host.FindObjects(type); return a.Length > 0 ? (Object)a.GetValue(0) : null; }
		public static Object[] FindObjectsOfType(Type type) { return (Object[])Host.FindObjects(type); }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go != null ? go.transform : null; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.audio; } }
		public Camera camera { get { return go.camera; } }
		public Collider collider { get { return go.collider; } }
		public Animation animation { get { return go.animation; } }
		public Light light { get { return go.light; } }
		public ParticleEmitter particleEmitter { get { return go.particleEmitter; } }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public Component[] GetComponentsInChildren(Type type) { return go.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return go.GetComponentsInChildren(type, includeInactive); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { go.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { go.BroadcastMessage(methodName, parameter, options); }
		internal virtual void CopyFrom(Component src, Func<object, object> map) { Host.CopyFields(src, this, map); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				Host.EnabledChanged(this);
			}
		}
		internal void SetEnabledSilently(bool v) { isEnabled = v; }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string methodName;
		internal object waitFor;
		internal float resumeAt;
		internal bool done;
		internal Coroutine parent;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress jumps straight from 0 to 1 in this stub, where Unity reports fractions in
		/// between while an operation runs.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableSent;
		internal int guiDepth;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? Host.FindMethod(GetType(), methodName, value == null ? 1 : 0);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return Host.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Host.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Host.StopCoroutines(this, null); }
		public void Invoke(string methodName, float time) { Host.InvokeLater(this, methodName, time); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool keep;
		internal bool prefab;
		Transform t;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			t = new Transform();
			t.go = this;
			components.Add(t);
			if (register) Host.Register(this);
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }

		public bool active
		{
			get { return activeSelf; }
			set { Host.SetActive(this, value); }
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (var g in Hierarchy().ToList()) Host.SetActive(g, state);
		}
		internal IEnumerable<GameObject> Hierarchy()
		{
			yield return this;
			foreach (Transform c in t.children.ToList())
				foreach (var g in c.gameObject.Hierarchy()) yield return g;
		}

		public Component AddComponent(Type type) { return Host.AddComponent(this, type); }
		public T AddComponent<T>() where T : Component { return (T)Host.AddComponent(this, typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (var c in components)
				for (Type x = c.GetType(); x != null; x = x.BaseType)
					if (!c.destroyed && x.Name == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type)
		{
			var l = components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToList();
			var a = (Component[])Array.CreateInstance(type, l.Count);
			for (int i = 0; i < l.Count; i++) a[i] = l[i];
			return a;
		}
		public Component GetComponentInChildren(Type type)
		{
			var a = GetComponentsInChildren(type);
			return a.Length > 0 ? a[0] : null;
		}
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var l = new List<Component>();
			foreach (var g in Hierarchy())
				if (includeInactive || g.activeSelf)
					foreach (var c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			var a = (Component[])Array.CreateInstance(type, l.Count);
			for (int i = 0; i < l.Count; i++) a[i] = l[i];
			return a;
		}

		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
		public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
		public Light light { get { return (Light)GetComponent(typeof(Light)); } }
		public ParticleEmitter particleEmitter { get { return (ParticleEmitter)GetComponent(typeof(ParticleEmitter)); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Host.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (var g in Hierarchy().ToList()) any |= Host.Send(g, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			// A name with slashes is compared whole with each object's name here, whereas Unity
			// reads it as a path down the hierarchy.
			foreach (var g in Host.LiveObjects()) if (g.activeSelf && g.name == name) return g;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			foreach (var g in Host.LiveObjects()) if (g.activeSelf && g.tag == tag) return g;
			return null;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentT; }
			set
			{
				Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
				SetParentKeepLocal(value);
				position = p; rotation = r;
				Vector3 ps = parentT != null ? parentT.lossyScale : Vector3.one;
				localScale = new Vector3(ps.x != 0 ? s.x / ps.x : s.x, ps.y != 0 ? s.y / ps.y : s.y, ps.z != 0 ? s.z / ps.z : s.z);
			}
		}
		public void SetParent(Transform p, bool worldPositionStays) { if (worldPositionStays) parent = p; else SetParentKeepLocal(p); }
		internal void SetParentKeepLocal(Transform p)
		{
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
		}
		public Transform root { get { Transform r = this; while (r.parentT != null) r = r.parentT; return r; } }
		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentT != null ? parentT.localToWorldMatrix * m : m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
		public Vector3 position
		{
			get { return parentT != null ? parentT.localToWorldMatrix.MultiplyPoint(localPosition) : localPosition; }
			set { localPosition = parentT != null ? parentT.worldToLocalMatrix.MultiplyPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return parentT != null ? parentT.rotation * localRotation : localRotation; }
			set { localRotation = parentT != null ? Quaternion.Inverse(parentT.rotation) * value : value; }
		}
		public Vector3 lossyScale { get { return parentT != null ? Vector3.Scale(parentT.lossyScale, localScale) : localScale; } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string name)
		{
			Transform cur = this;
			foreach (var part in name.Split('/'))
			{
				Transform next = null;
				foreach (var c in cur.children) if (c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}
		public Transform FindChild(string name) { return Find(name); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public void Translate(Vector3 t) { Translate(t, Space.Self); }
		public void Translate(Vector3 t, Space space) { position = position + (space == Space.World ? t : TransformDirection(t)); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		internal override void CopyFrom(Component src, Func<object, object> map)
		{
			var s = (Transform)src;
			localPosition = s.localPosition; localRotation = s.localRotation; localScale = s.localScale;
		}
	}
}
