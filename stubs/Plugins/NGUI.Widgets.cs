// Stand-in for NGUI widgets: UIRect, UIWidget, UILabel, UISprite, UI2DSprite, UIAtlas, UIPanel, UIProgressBar, UISlider, UIInput, UIScrollView, SpringPanel, UICamera.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	// The nearest UIRect above this one in the hierarchy.
	public UIRect parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) return r;
			}
			return null;
		}
	}
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}

public class UILabel : UIWidget
{
	string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

// The atlas holds the names of its sprites (UISpriteAnimation picks its frames from them).
public class UIAtlas : MonoBehaviour
{
	public List<string> spriteList = new List<string>();
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
	public UILabel label;
	string mValue = "";

	// Setting the value shows it in the label (the given one, else the UILabel here or below).
	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label == null) label = GetComponent<UILabel>() ?? GetComponentInChildren<UILabel>();
			if (label != null) label.text = mValue;
		}
	}
}

// Without clipping bounds, the drag amount (0..1 per axis) is kept as the scroll position.
public class UIScrollView : MonoBehaviour
{
	public Vector2 dragAmount;

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		dragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
	}
}

// Springs its object's localPosition to target, then disables itself.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		float dt = Mathf.Min(Time.deltaTime, 1f);
		float k = 1f - (float)Math.Pow(1.0 - 0.001 * strength, Math.Round(dt * 1000f));
		Vector3 p = transform.localPosition;
		p = p + (target - p) * k;
		if (Vector3.Distance(p, target) < 0.1f)
		{
			p = target;
			enabled = false;
		}
		transform.localPosition = p;
	}
}

// Sits beside the UI Camera; mainCamera and currentCamera are the Camera of the first enabled UICamera.
public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> list = new List<UICamera>();

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera c in list)
			{
				if (c == null || !c.enabled) continue;
				Camera cam = c.GetComponent<Camera>();
				if (cam != null) return cam;
			}
			return null;
		}
	}

	public static Camera currentCamera { get { return mainCamera; } }
}
