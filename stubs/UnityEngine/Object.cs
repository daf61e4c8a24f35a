// Stand-in for the Unity engine: Object (destroyed-is-null, Destroy, Instantiate, Find), Component, Behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string _name = "";
		// dying: being destroyed (lifecycle off); destroyed: gone, compares equal to null.
		[NonSerialized] internal bool dying, destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		/// <summary>
		/// Plain reference equality here, so a destroyed object's Equals(null) is false, whereas
		/// Unity's Equals treats a destroyed object as equal to null.
		/// </summary>
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Deferred to the end of the frame.
		public static void Destroy(Object o)
		{
			if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o) Engine.pendingDestroy.Add(o);
		}
		public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go) go.transform.root.gameObject.ddol = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			// Only components are searched, so asking for GameObject returns an empty array here,
			// while Unity returns the active GameObjects.
			foreach (GameObject go in Engine.objects)
				if (go.Live)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c) && !c.dying) found.Add(c);
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		// Clones the whole hierarchy as a live scene object; references inside it point at the clones.
		public static Object Instantiate(Object original)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// A shallow copy: reference-type fields such as lists stay shared with the
				// original, whereas Unity's Instantiate copies serialized data into the new
				// object.
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			GameObject clone = CloneTree(src, null, map, sources);
			clone.name = src.name + "(Clone)";
			clone.transform.localPosition = src.transform.position;
			foreach (Component c in sources) CopyFields(c, map[c], c.GetType(), map);
			Engine.Sync(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.activeSelf = src.activeSelf;
			Transform s = src.transform, t = go.transform;
			if (parent != null) { t._parent = parent; parent.children.Add(t); }
			t.localPosition = s.localPosition;
			t.localScale = s.localScale;
			t.eulerAngles = s.eulerAngles;
			map[src] = go;
			map[s] = t;
			foreach (Component c in src.components)
				if (c != s) { map[c] = go.Attach(c.GetType()); sources.Add(c); }
			foreach (Transform child in s.children) CloneTree(child.gameObject, t, map, sources);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// Fields Unity would serialize: public or [SerializeField] (all for the engine's own types),
		// not [NonSerialized], not readonly, of a serializable type.
		static FieldInfo[] SerializedFields(Type t)
		{
			FieldInfo[] fs;
			if (fieldCache.TryGetValue(t, out fs)) return fs;
			bool engine = t.Assembly == typeof(Object).Assembly;
			List<FieldInfo> list = new List<FieldInfo>();
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType)
					&& (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					list.Add(f);
			return fieldCache[t] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			// Every value type and any nesting of lists and arrays pass here; Unity skips structs
			// without [Serializable] and does not serialize nested lists or jagged arrays.
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		static void CopyFields(object src, object dst, Type t, Dictionary<Object, Object> map)
		{
			for (; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in SerializedFields(t)) f.SetValue(dst, Copy(f.GetValue(src), map));
		}

		static object Copy(object v, Dictionary<Object, Object> map)
		{
			// A null field of a [Serializable] class type stays null in the clone, where Unity's
			// serializer would give it a new default instance.
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = v as Array;
			if (a != null)
			{
				Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
				return na;
			}
			IList l = v as IList;
			if (l != null)
			{
				IList nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) nl.Add(Copy(e, map));
				return nl;
			}
			object c = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, c, v.GetType(), map);
			return c;
		}
	}

	public class Component : Object
	{
		[NonSerialized] public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return gameObject.GetComponent(t); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type t) { return gameObject.GetComponentInChildren(t); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string method, object arg = null) { gameObject.SendMessage(method, arg); }

		// Unity 4 shortcuts.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (b != null) Engine.SyncBehaviour(b);
			}
		}
	}
}
