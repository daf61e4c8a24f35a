// Stand-in for the Unity engine: the player loop (frames, lifecycle, destroy, scenes), Time and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int frame;
		internal static int? pendingLevel;
		static string _resourcesPath;

		public static int loadedLevel { get; private set; }

		public static string resourcesPath
		{
			get { return _resourcesPath ?? (_resourcesPath = FindResources(AppContext.BaseDirectory) ?? FindResources(Directory.GetCurrentDirectory())); }
			set { _resourcesPath = value; }
		}
		static string FindResources(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return Path.Combine(d.FullName, "Resources");
			return null;
		}

		public static void RegisterScene(int index, Action build) { scenes[index] = build; }

		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.prefab = true;
			return go;
		}

		// One frame: Start, Update, Invoke, coroutines, LateUpdate, then pending Destroy and LoadLevel.
		public static void Step(float dt)
		{
			frame++;
			Time.deltaTime = dt;
			Time.time += dt;
			Input.NextFrame();
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (b.isOn && !b.started) { b.started = true; Call(b, "Start"); }
			}
			int n = behaviours.Count;
			for (int i = 0; i < n; i++) if (behaviours[i].isOn && behaviours[i].started) Call(behaviours[i], "Update");
			foreach (Invocation inv in invokes.ToArray())
			{
				if (inv.time > Time.time + 1e-4f || !invokes.Contains(inv)) continue;
				if (inv.repeat < 0 || inv.owner.destroyed) invokes.Remove(inv);
				else inv.time += Math.Max(inv.repeat, 1e-3f);
				if (!inv.owner.destroyed) Call(inv.owner, inv.method);	// as in Unity, Invoke fires on inactive objects too
			}
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.owner.gameObject.Live && c.Ready) c.Advance();
			coroutines.RemoveAll(c => c.done);
			for (int i = 0; i < n; i++) if (behaviours[i].isOn && behaviours[i].started) Call(behaviours[i], "LateUpdate");
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			Purge();
			if (pendingLevel != null)
			{
				int level = pendingLevel.Value;
				pendingLevel = null;
				LoadLevelNow(level);
			}
		}

		public static void LoadLevelNow(int index)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.prefab && !go.ddol) DestroyNow(go);
			Purge();
			loadedLevel = index;
			Action build;
			if (scenes.TryGetValue(index, out build)) build();
			else Debug.LogError("Level " + index + " is not registered.");
		}

		// Tests: destroys everything and forgets all state.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			invokes.Clear();
			coroutines.Clear();
			scenes.Clear();
			pendingLevel = null;
			loadedLevel = 0;
			frame = 0;
			Time.time = Time.deltaTime = 0;
			Resources.Clear();
			PlayerPrefs.DeleteAll();
			Input.Clear();
		}

		static void Purge()
		{
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			invokes.RemoveAll(i => i.owner.destroyed);
		}

		// OnDisable then OnDestroy (children too); afterwards the objects compare equal to null.
		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed || o.dying) return;
			o.dying = true;
			GameObject go = o as GameObject;
			if (go != null)
			{
				Sync(go);
				List<GameObject> all = new List<GameObject>();
				Collect(go, all);
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call((MonoBehaviour)c, "OnDestroy");
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			MonoBehaviour b = o as MonoBehaviour;
			if (b != null)
			{
				SyncBehaviour(b);
				b.StopAllCoroutines();
				if (b.awoken) Call(b, "OnDestroy");
			}
			Component comp = o as Component;
			if (comp != null) comp.gameObject.components.Remove(comp);
			o.destroyed = true;
		}
		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform t in go.transform.children) Collect(t.gameObject, all);
		}

		// Brings the lifecycle of every behaviour below go in line with its activation.
		internal static void Sync(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) SyncBehaviour((MonoBehaviour)c);
			foreach (Transform t in go.transform.children.ToArray()) Sync(t.gameObject);
		}

		internal static void SyncBehaviour(MonoBehaviour b)
		{
			if (b.destroyed) return;
			if (!b.awoken && b.gameObject.Live) { b.awoken = true; Call(b, "Awake"); }
			bool live = b.gameObject.Live;
			bool on = live && b.enabled && !b.dying;
			if (on && !b.isOn) { b.isOn = true; Call(b, "OnEnable"); }
			else if (!on && b.isOn) { b.isOn = false; Call(b, "OnDisable"); }
			if (!live && b.routines.Count > 0) b.StopAllCoroutines();
		}

		// The method of that name declared by the behaviour's class or a base class (private too),
		// preferring one without parameters; null if there is none.
		internal static MethodInfo Find(Type type, string name)
		{
			var key = (type, name);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length == 0)) found = m;
			return methods[key] = found;
		}

		// Runs the named method, logging what it throws; returns what it returned.
		internal static object Invoke(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = Find(b.GetType(), name);
			return m == null ? null : Run(b, m, arg);
		}
		static object Run(MonoBehaviour b, MethodInfo m, object arg)
		{
			try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
			catch (ArgumentException e) { Debug.LogError(e); }
			return null;
		}

		// A message or lifecycle call: false if there is no such method; IEnumerator results run as coroutines.
		internal static bool Call(MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null) return false;
			IEnumerator e = Run(b, m, arg) as IEnumerator;
			if (e != null) b.StartCoroutine(e);
			return true;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		/// <summary>
		/// Settable and LinuxPlayer unless the host changes it, unlike Unity, where
		/// Application.platform is read-only and reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		// Happens at the end of the current frame.
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
	}
}
