// Stand-in for the Unity engine: Input (set by the host), Screen, PlayerPrefs, Resources, Debug and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

	// The host sets the state; GetXDown/GetXUp are true only in the first frame after the change.
	public static class Input
	{
		static readonly HashSet<int> held = new HashSet<int>(), pressed = new HashSet<int>(), released = new HashSet<int>();
		static HashSet<int> downs = new HashSet<int>(), ups = new HashSet<int>();

		public static Vector3 mousePosition { get; private set; }
		public static void SetMousePosition(Vector3 p) { mousePosition = p; }
		public static void SetMouseButton(int button, bool down) { Set((int)KeyCode.Mouse0 + button, down); }
		public static void SetKey(KeyCode k, bool down) { Set((int)k, down); }
		static void Set(int code, bool down)
		{
			if (down && held.Add(code)) pressed.Add(code);
			else if (!down && held.Remove(code)) released.Add(code);
		}

		public static bool GetMouseButton(int button) { return held.Contains((int)KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return downs.Contains((int)KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return ups.Contains((int)KeyCode.Mouse0 + button); }
		public static bool GetKeyDown(KeyCode key) { return downs.Contains((int)key); }

		internal static void NextFrame()
		{
			downs = new HashSet<int>(pressed);
			ups = new HashSet<int>(released);
			pressed.Clear();
			released.Clear();
		}
		internal static void Clear()
		{
			held.Clear();
			pressed.Clear();
			released.Clear();
			downs.Clear();
			ups.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Both are settable and start at 640 by 960, unlike Unity, where Screen.width and
		/// Screen.height are read-only and report the real display size.
		/// </summary>
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 960;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		static T Get<T>(string key, T fallback) { object v; return values.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { } // nothing to flush: the store lives in memory
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	// Text files under Engine.resourcesPath, assets the host registered, otherwise blank placeholders.
	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		public static void Register(string path, Object asset) { registered[path] = asset; }
		internal static void Clear() { registered.Clear(); placeholders.Clear(); }

		static TextAsset Text(string path)
		{
			// Only a .txt file is found here, unlike Unity, which also loads text assets with
			// other extensions such as .json or .bytes.
			string file = Path.Combine(Engine.resourcesPath ?? "", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
		}

		static Object Placeholder(string path, Type type)
		{
			Object o;
			string key = type.FullName + ":" + path;
			if (!placeholders.TryGetValue(key, out o))
			{
				o = (Object)Activator.CreateInstance(type);
				o.name = Path.GetFileName(path);
				placeholders[key] = o;
			}
			return o;
		}

		public static Object Load(string path)
		{
			Object o;
			if (registered.TryGetValue(path, out o)) return o;
			// An unknown path under Audio/ still gives an AudioClip placeholder here, where Unity
			// returns null for a path with no asset.
			return Text(path) ?? (path.StartsWith("Audio/") ? Placeholder(path, typeof(AudioClip)) : null);
		}

		public static T Load<T>(string path) where T : Object
		{
			Object o;
			if (registered.TryGetValue(path, out o)) return o as T;
			if (typeof(T) == typeof(Object)) return Load(path) as T;
			if (typeof(T) == typeof(TextAsset)) return Text(path) as T;
			if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T)) || typeof(T).IsAbstract) return null;
			// Gives a blank object of type T for any path, unlike Unity, which returns null when
			// nothing is found there.
			return (T)Placeholder(path, typeof(T));
		}

		// Registered assets at or below the path; otherwise the single placeholder Load<T> gives.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> found = new List<T>();
			foreach (KeyValuePair<string, Object> e in registered)
				if ((e.Key == path || e.Key.StartsWith(path + "/")) && e.Value is T) found.Add((T)e.Value);
			T one = found.Count == 0 ? Load<T>(path) : null;
			if (one != null) found.Add(one);
			return found.ToArray();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : System.Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : System.Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : System.Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : System.Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : System.Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : System.Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
}
