// Stand-in for the Unity engine: built-in components and assets (Camera, renderers, sprites, colliders, audio), headless.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Orthographic camera: screen pixels map linearly onto the plane facing it, turned by its eulerAngles.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.Live)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		/// <summary>
		/// Only orthographic projection is modelled here; Unity's camera also supports perspective
		/// projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float k = UnitsPerPixel();
			return transform.position + Axis(1, 0, 0) * ((p.x - CenterX()) * k) + Axis(0, 1, 0) * ((p.y - CenterY()) * k) + Axis(0, 0, 1) * p.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			float k = UnitsPerPixel();
			return new Vector3(Vector3.Dot(d, Axis(1, 0, 0)) / k + CenterX(), Vector3.Dot(d, Axis(0, 1, 0)) / k + CenterY(), Vector3.Dot(d, Axis(0, 0, 1)));
		}

		float UnitsPerPixel() { return 2f * orthographicSize / (rect.height * Screen.height); }
		float CenterX() { return (rect.x + rect.width / 2) * Screen.width; }
		float CenterY() { return (rect.y + rect.height / 2) * Screen.height; }

		// A local axis turned as Unity does: about z, then x, then y.
		Vector3 Axis(float x, float y, float z)
		{
			Vector3 e = transform.eulerAngles * (float)(Math.PI / 180);
			float c = (float)Math.Cos(e.z), s = (float)Math.Sin(e.z);
			float x1 = x * c - y * s, y1 = x * s + y * c;
			c = (float)Math.Cos(e.x); s = (float)Math.Sin(e.x);
			float y2 = y1 * c - z * s, z2 = y1 * s + z * c;
			c = (float)Math.Cos(e.y); s = (float)Math.Sin(e.y);
			return new Vector3(x1 * c + z2 * s, y2, -x1 * s + z2 * c);
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string property, Color color) { colors[property] = color; }
		public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		[NonSerialized] Material _material;
		// Each renderer gets its own material instance, as reading .material does in Unity.
		public Material material { get { return _material ?? (_material = new Material { name = name + " (Instance)" }); } set { _material = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Sprite : Object
	{
		/// <summary>
		/// This rect can be set and defaults to 100 by 100, while Unity's Sprite.rect is read-only.
		/// </summary>
		public Rect rect { get; set; } = new Rect(0, 0, 100, 100);
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		[NonSerialized] public bool isPlaying;
		/// <summary>
		/// isPlaying stays true until Stop, even for a clip that does not loop; in Unity it turns
		/// false when playback ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public class Animator : Behaviour { }
}
