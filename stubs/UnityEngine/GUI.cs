// Stand-in for the Unity engine: immediate-mode GUI, events and input. Controls hit-test the
// current event against their rect (with groups and GUI.matrix); each repaint records what is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12,
		mouseDown = 0, mouseUp = 1, mouseMove = 2, mouseDrag = 3, keyDown = 4, keyUp = 5, repaint = 7, layout = 8, used = 12
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
	}

	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public sealed class Event
	{
		public EventType type;
		public Vector2 mousePosition;
		public int button;
		public KeyCode keyCode;
		public char character;
		public static Event current;
		public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag || type == EventType.MouseMove; } }
		public void Use() { if (type != EventType.Repaint && type != EventType.Layout) type = EventType.Used; }
	}

	public sealed class Input
	{
		static Vector2 mouse = new Vector2(512, 384);
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
		static bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
		/// Screen pixels, origin bottom left.
		public static Vector3 mousePosition { get { return new Vector3(mouse.x, Screen.height - mouse.y, 0); } }
		internal static Vector2 guiMousePosition { get { return mouse; } }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButton(int b) { return buttons[b]; }
		internal static void Apply(Event e)
		{
			down.Clear();
			buttonsDown = new bool[3]; buttonsUp = new bool[3];
			if (e == null) return;
			if (e.isMouse) mouse = e.mousePosition; else e.mousePosition = mouse;
			switch (e.type)
			{
				case EventType.MouseDown: buttons[e.button] = true; buttonsDown[e.button] = true; break;
				case EventType.MouseUp: buttons[e.button] = false; buttonsUp[e.button] = true; break;
				case EventType.KeyDown: if (held.Add(e.keyCode)) down.Add(e.keyCode); break;
				case EventType.KeyUp: held.Remove(e.keyCode); break;
			}
		}
		internal static void Reset() { mouse = new Vector2(512, 384); down.Clear(); held.Clear(); buttons = new bool[3]; }
	}

	public class GUIContent
	{
		public string text = "", tooltip = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text ?? ""; this.tooltip = tooltip ?? ""; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(string name) { this.name = name; }
		public GUIStyle(GUIStyle other) { name = other.name; normal = other.normal; hover = other.hover; active = other.active; }
		/// A deterministic measure: 8 pixels a character, 16 pixels a line.
		public Vector2 CalcSize(GUIContent content)
		{
			// The style's font, padding and margins play no part here, whereas Unity measures with
			// them; a 10-character single line gives 80 by 16.
			string[] lines = (content.text ?? "").Split('\n');
			int longest = 0;
			foreach (var l in lines) longest = Math.Max(longest, l.Length);
			float w = longest * 8f, h = lines.Length * 16f;
			if (content.image != null) { w += content.image.width; h = Math.Max(h, content.image.height); }
			return new Vector2(w, h);
		}
	}

	public class ScriptableObject : Object { }

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle box = new GUIStyle("box"), button = new GUIStyle("button"), label = new GUIStyle("label"), toggle = new GUIStyle("toggle"),
			textArea = new GUIStyle("textarea"), textField = new GUIStyle("textfield"), horizontalSlider = new GUIStyle("horizontalslider"),
			horizontalSliderThumb = new GUIStyle("horizontalsliderthumb");
		public GUIStyle[] customStyles;
		/// A skin with as many custom styles as the callers index, each named after its index.
		public GUISkin() : this(64) { }
		public GUISkin(int customCount)
		{
			customStyles = new GUIStyle[customCount];
			for (int i = 0; i < customCount; i++) customStyles[i] = new GUIStyle("custom" + i);
		}
	}

	public sealed class GUIUtility
	{
		public static int hotControl;
		public static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			Vector2 p = GUI.Unclip(pivot);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, Vector3.one) * Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, angle), Vector3.one)
				* Matrix4x4.TRS(-(Vector3)p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot)
		{
			Vector2 p = GUI.Unclip(pivot);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, new Vector3(scale.x, scale.y, 1))
				* Matrix4x4.TRS(-(Vector3)p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public sealed class GUI
	{
		/// One thing a repaint drew, in screen pixels.
		public sealed class DrawItem
		{
			public string kind, text, texture, style;
			public Rect rect;
			public int depth;
			public string owner;
			public override string ToString()
			{
				string what = text != null && text != "" ? "\"" + text.Replace("\n", "\\n") + "\"" : "";
				if (texture != null) what += (what != "" ? " " : "") + "[" + texture + "]";
				if (style != null && style != "") what += " {" + style + "}";
				return string.Format("{0,-7} {1,-22} {2}", kind, rect, what);
			}
		}

		public static Color color = Color.white, backgroundColor = Color.white;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin { get { return currentSkin ?? (currentSkin = defaultSkin); } set { currentSkin = value; } }
		public static string tooltip = "";
		public static bool enabled = true;
		static GUISkin currentSkin, defaultSkin = new GUISkin();
		static Stack<Vector2> groups = new Stack<Vector2>();
		static Vector2 offset;
		static List<DrawItem> record;
		static MonoBehaviour owner;
		static int controlCount;
		static string nextName, focusName, focusedControl;
		static Dictionary<string, string> downAt = new Dictionary<string, string>();

		internal static void Reset() { depth = 0; downAt.Clear(); focusName = null; GUIUtility.hotControl = 0; tooltip = ""; }

		internal static void BeginCall(MonoBehaviour mb, List<DrawItem> rec)
		{
			owner = mb; record = rec;
			color = backgroundColor = Color.white;
			matrix = Matrix4x4.identity;
			currentSkin = null;
			depth = mb.guiDepth;
			groups.Clear(); offset = Vector2.zero;
			controlCount = 0;
			tooltip = "";
			nextName = null;
		}

		internal static Vector2 Unclip(Vector2 p) { return p + offset; }

		static Rect ToScreen(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint(new Vector3(r.x + offset.x, r.y + offset.y, 0));
			Vector3 b = matrix.MultiplyPoint(new Vector3(r.xMax + offset.x, r.yMax + offset.y, 0));
			return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
		}

		static bool MouseIn(Rect r)
		{
			Vector3 p = matrix.inverse.MultiplyPoint(new Vector3(Event.current.mousePosition.x, Event.current.mousePosition.y, 0));
			return r.Contains(new Vector2(p.x - offset.x, p.y - offset.y));
		}

		static void Draw(string kind, Rect r, string text, Texture tex, GUIStyle style)
		{
			if (record == null || color.a <= 0.01f) return;
			if (string.IsNullOrEmpty(text) && tex == null && style != null && style.normal.background != null) tex = style.normal.background;
			record.Add(new DrawItem { kind = kind, rect = ToScreen(r), text = text, texture = tex != null ? tex.name : null, style = style != null ? style.name : null, depth = depth, owner = owner != null ? owner.GetType().Name : "" });
		}

		static string NextId()
		{
			controlCount++;
			string n = nextName; nextName = null;
			return owner.GetInstanceID() + ":" + (n ?? controlCount.ToString());
		}

		static void Hover(Rect r, GUIContent c)
		{
			if (c != null && c.tooltip != "" && Event.current.type == EventType.Repaint && MouseIn(r)) tooltip = c.tooltip;
		}

		// ---- groups ----
		public static void BeginGroup(Rect r) { groups.Push(offset); offset = offset + new Vector2(r.x, r.y); }
		/// <summary>
		/// Groups here only shift coordinates and do not clip what is drawn or hit outside them,
		/// unlike Unity, where a group clips its contents.
		/// </summary>
		public static void EndGroup() { if (groups.Count > 0) offset = groups.Pop(); }

		// ---- drawing ----
		public static void DrawTexture(Rect r, Texture t) { DrawTexture(r, t, ScaleMode.StretchToFill); }
		/// <summary>
		/// The scale mode is ignored and the whole rect is recorded, whereas Unity's ScaleToFit and
		/// ScaleAndCrop draw into a smaller or cropped area.
		/// </summary>
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode) { if (Event.current.type == EventType.Repaint && t != null) Draw("texture", r, null, t, null); }
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode, bool alphaBlend) { DrawTexture(r, t, mode); }
		public static void Label(Rect r, string text) { Label(r, new GUIContent(text), skin.label); }
		public static void Label(Rect r, string text, GUIStyle style) { Label(r, new GUIContent(text), style); }
		public static void Label(Rect r, GUIContent c) { Label(r, c, skin.label); }
		public static void Label(Rect r, Texture t) { Label(r, new GUIContent(t), skin.label); }
		public static void Label(Rect r, GUIContent c, GUIStyle style)
		{
			Hover(r, c);
			if (Event.current.type == EventType.Repaint) Draw("label", r, c.text, c.image, style);
		}
		public static void Box(Rect r, string text) { Box(r, new GUIContent(text), skin.box); }
		public static void Box(Rect r, string text, GUIStyle style) { Box(r, new GUIContent(text), style); }
		public static void Box(Rect r, GUIContent c, GUIStyle style)
		{
			Hover(r, c);
			if (Event.current.type == EventType.Repaint) Draw("box", r, c.text, c.image, style);
		}

		// ---- controls ----
		public static bool Button(Rect r, string text) { return Button(r, new GUIContent(text), skin.button); }
		public static bool Button(Rect r, Texture t) { return Button(r, new GUIContent(t), skin.button); }
		public static bool Button(Rect r, string text, GUIStyle style) { return Button(r, new GUIContent(text), style); }
		public static bool Button(Rect r, Texture t, GUIStyle style) { return Button(r, new GUIContent(t), style); }
		public static bool Button(Rect r, GUIContent c) { return Button(r, c, skin.button); }
		public static bool Button(Rect r, GUIContent c, GUIStyle style) { return Control(r, c, style, "button", c.text != "" ? c.text : c.tooltip); }
		static bool Control(Rect r, GUIContent c, GUIStyle style, string kind, string label)
		{
			string id = NextId();
			Hover(r, c);
			Event e = Event.current;
			// A press is remembered by owner and on-screen rect, not by control ID as in Unity, so
			// a button that moves or resizes between press and release does not fire.
			string key = owner.GetInstanceID() + ToScreen(r).ToString();
			switch (e.type)
			{
				case EventType.Repaint:
					Draw(kind, r, label, c.image, style);
					break;
				case EventType.MouseDown:
					if (e.button == 0 && enabled && MouseIn(r)) { downAt[key] = id; GUIUtility.hotControl = id.GetHashCode() | 1; e.Use(); }
					break;
				case EventType.MouseUp:
					if (downAt.ContainsKey(key) && MouseIn(r)) { downAt.Remove(key); e.Use(); return true; }
					downAt.Remove(key);
					break;
			}
			return false;
		}

		public static bool Toggle(Rect r, bool value, string text) { return Toggle(r, value, new GUIContent(text), skin.toggle); }
		public static bool Toggle(Rect r, bool value, string text, GUIStyle style) { return Toggle(r, value, new GUIContent(text), style); }
		public static bool Toggle(Rect r, bool value, GUIContent c, GUIStyle style)
		{
			if (Control(r, c, style, "toggle", (value ? "[x] " : "[ ] ") + c.text)) return !value;
			return value;
		}

		public static float HorizontalSlider(Rect r, float value, float left, float right) { return HorizontalSlider(r, value, left, right, skin.horizontalSlider, skin.horizontalSliderThumb); }
		public static float HorizontalSlider(Rect r, float value, float left, float right, GUIStyle slider, GUIStyle thumb)
		{
			string id = NextId();
			Event e = Event.current;
			string key = "slider" + owner.GetInstanceID() + ToScreen(r).ToString();
			if (e.type == EventType.Repaint) Draw("slider", r, value.ToString("0.##"), null, slider);
			// GUI.enabled is not checked, so a disabled slider still moves, whereas in Unity a
			// disabled control takes no input; the text area below ignores it too.
			bool grab = e.type == EventType.MouseDown && e.button == 0 && MouseIn(r);
			if (grab) downAt[key] = id;
			if (grab || (e.type == EventType.MouseDrag || e.type == EventType.MouseUp) && downAt.ContainsKey(key))
			{
				if (e.type == EventType.MouseUp) downAt.Remove(key);
				Vector3 p = matrix.inverse.MultiplyPoint(new Vector3(e.mousePosition.x, e.mousePosition.y, 0));
				float t = Mathf.Clamp01((p.x - offset.x - r.x) / r.width);
				e.Use();
				return left + (right - left) * t;
			}
			return value;
		}

		public static void SetNextControlName(string name) { nextName = name; }
		public static void FocusControl(string name) { focusName = name; }

		public static string TextArea(Rect r, string text, int maxLength, GUIStyle style)
		{
			// Only a text area named by SetNextControlName just before it can take focus and keys
			// here, whereas Unity also focuses unnamed text areas.
			string name = nextName;
			NextId();
			Event e = Event.current;
			text = text ?? "";
			if (e.type == EventType.MouseDown && MouseIn(r)) { focusName = name; focusedControl = name; e.Use(); }
			bool focused = name != null && name == focusName;
			if (e.type == EventType.Repaint) Draw("text", r, text + (focused ? "|" : ""), null, style);
			// Only Backspace and characters from space upwards edit the text, always at its end;
			// there is no caret movement or selection, and a line break is never added, unlike
			// Unity's text area.
			if (focused && e.type == EventType.KeyDown)
			{
				if (e.keyCode == KeyCode.Backspace) { if (text.Length > 0) text = text.Substring(0, text.Length - 1); e.Use(); }
				else if (e.character >= ' ' && (maxLength < 0 || text.Length < maxLength)) { text += e.character; e.Use(); }
			}
			return text;
		}
	}
}
