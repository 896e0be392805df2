// Stand-in for the Unity engine: application, time, screen, logging, preferences, resources and file downloads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }

	public sealed class Application
	{
		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// Always LinuxPlayer in this stub, unlike Unity, which reports the platform the player
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static AsyncOperation LoadLevelAsync(string name) { return Host.RequestLoad(name); }
		public static void LoadLevel(string name) { Host.RequestLoad(name); }
		public static void Quit() { Host.ApplicationQuit(); }
	}

	public sealed class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale = 1f;
		internal static void Advance(float step)
		{
			deltaTime = step * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
			realtimeSinceStartup += step;
		}
		internal static void LevelLoaded() { timeSinceLevelLoad = 0; }
		internal static void Reset() { time = deltaTime = timeSinceLevelLoad = realtimeSinceStartup = 0; timeScale = 1f; }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public sealed class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; }
		/// <summary>
		/// The desktop resolution is fixed at 1024 by 768 here, and the resolution list below at
		/// three sizes, whereas Unity reads them from the display.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = 1024, height = 768 }; } }
		public static Resolution[] resolutions
		{
			get
			{
				return new[] { new Resolution { width = 800, height = 600 }, new Resolution { width = 1024, height = 768 }, new Resolution { width = 1280, height = 960 } };
			}
		}
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		internal static void Reset() { width = 1024; height = 768; fullScreen = false; showCursor = true; }
		static Screen() { Reset(); }
	}

	public sealed class SystemInfo
	{
		public static int graphicsShaderLevel { get { return 30; } }
		public static bool supportsImageEffects { get { return true; } }
		public static string graphicsDeviceName { get { return "Stand-in renderer"; } }
		public static string graphicsDeviceVendor { get { return "none"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public sealed class Debug
	{
		public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Host.Print("Warning: " + message); }
		public static void LogError(object message) { Host.Print("Error: " + message); }
	}

	public sealed class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;
		public static string FilePath
		{
			get
			{
				string cfg = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
				if (string.IsNullOrEmpty(cfg)) cfg = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config");
				return Path.Combine(cfg, "unity3d", "Example Studio", "Jodie Drake", "prefs");
			}
		}
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || file != FilePath)
				{
					file = FilePath;
					values = new Dictionary<string, string>();
					if (File.Exists(file))
						foreach (var line in File.ReadAllLines(file))
						{
							int i = line.IndexOf('=');
							if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
						}
				}
				return values;
			}
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { string v; return Values.TryGetValue(key, out v) ? int.Parse(v) : def; }
		/// <summary>
		/// Each SetInt writes the whole file at once in this stub, whereas Unity keeps changes in
		/// memory until Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllLines(file, values.Select(kv => kv.Key + "=" + kv.Value));
		}
	}

	public sealed class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			if (file == null) return null;
			Object o = WWW.LoadAsset(file, type);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}
	}

	public class WWW : IDisposable
	{
		string file;
		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public WWW(string url)
		{
			this.url = url;
			try { file = new Uri(url).LocalPath; } catch (UriFormatException) { file = url; }
			if (!url.StartsWith("file://") || !File.Exists(file))
			{
				error = "Couldn't open file " + file;
				file = null;
			}
		}
		public string text { get { return file != null ? File.ReadAllText(file) : ""; } }
		public Texture2D texture { get { return file != null ? (Texture2D)LoadAsset(file, typeof(Texture2D)) : null; } }
		public AudioClip audioClip { get { return file != null ? (AudioClip)LoadAsset(file, typeof(AudioClip)) : null; } }
		public void LoadImageIntoTexture(Texture2D tex)
		{
			var t = texture;
			if (t != null) { tex.SetSize(t.width, t.height); tex.name = t.name; }
		}
		public void Dispose() { }

		internal static Object LoadAsset(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			if (ext == ".png" && type.IsAssignableFrom(typeof(Texture2D)))
			{
				byte[] b = File.ReadAllBytes(file);
				if (b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return null;
				int w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
				int h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
				// The texture gets only its width and height from the file's header, and no pixels
				// are decoded, unlike Unity, which loads the whole image.
				var t = new Texture2D(w, h);
				t.name = name;
				return t;
			}
			if (type.IsAssignableFrom(typeof(AudioClip)) && (ext == ".ogg" || ext == ".wav" || ext == ".dat" || ext == ".mp3"))
				return new AudioClip { name = name, length = AudioClip.ReadLength(file) };
			return null;
		}
	}
}
