// Stand-in for the Unity engine: GameObject (components, activation, Find, SendMessage), headless.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab, ddol;
		bool _active = true;
		/// <summary>
		/// Any string can be assigned here, unlike Unity, where setting a tag that the project does
		/// not define throws.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return _active; } internal set { _active = value; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject._active || t.gameObject.destroyed) return false;
				return true;
			}
		}
		// Active in the scene: lifecycle runs, Find sees it. Assets (prefabs) never are.
		internal bool Live
		{
			get
			{
				for (Transform t = transform; ; t = t.parent)
				{
					GameObject g = t.gameObject;
					if (!g._active || g.dying || g.destroyed) return false;
					if (t.parent == null) return !g.prefab;
				}
			}
		}

		public void SetActive(bool value)
		{
			if (_active == value) return;
			_active = value;
			Engine.Sync(this);
		}

		public static GameObject Find(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects)
			{
				if (go.name != parts[parts.Length - 1] || !go.Live) continue;
				Transform t = go.transform;
				int i = parts.Length - 2;
				for (; i >= 0 && t.parent != null && t.parent.name == parts[i]; i--) t = t.parent;
				if (i < 0 && (!path.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}

		internal Component Attach(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) Engine.behaviours.Add(b);
			return c;
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = Attach(type);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) Engine.SyncBehaviour(b);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type t)
		{
			foreach (Component c in components) if (t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			List<T> r = new List<T>();
			foreach (Component c in components) if (c is T) r.Add((T)(object)c);
			return r.ToArray();
		}
		public Component GetComponentInChildren(Type t)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(t);
			for (int i = 0; c == null && i < transform.children.Count; i++) c = transform.children[i].gameObject.GetComponentInChildren(t);
			return c;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> r = new List<T>();
			Collect(this, includeInactive, r);
			return r.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> r)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			r.AddRange(go.GetComponents<T>());
			foreach (Transform t in go.transform.children) Collect(t.gameObject, includeInactive, r);
		}
		/// <summary>
		/// Checks this object and each parent whatever their activation, unlike Unity, which by
		/// default skips inactive objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		// Calls the method on every MonoBehaviour of this object (private and inherited ones too).
		public void SendMessage(string method, object arg = null) { Send(method, arg); }
		public void SendMessage(string method, SendMessageOptions options)
		{
			if (!Send(method, null) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		/// <summary>
		/// The overload without options ignores this result, so an unhandled message passes
		/// silently there, unlike Unity, whose SendMessage defaults to RequireReceiver and logs an
		/// error.
		/// </summary>
		bool Send(string method, object arg)
		{
			if (!Live) return false;
			bool any = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.destroyed) any |= Engine.Call(b, method, arg);
			}
			return any;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}
}
