// Stand-in for iTween (ColorTo, Hash, Stop): a component that tweens the colour of the widgets and
// renderer materials of its object and children, one step each Update.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum LoopType { none, loop, pingPong }

	Hashtable args;
	float time = 1f;
	float wait;
	LoopType loopType;
	float run;
	bool started;
	bool reverse;
	readonly List<UIWidget> widgets = new List<UIWidget>();
	readonly List<Renderer> renderers = new List<Renderer>();
	readonly List<Color> from = new List<Color>();
	readonly List<Color> to = new List<Color>();

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2) h.Add(args[i], args[i + 1]);
		return h;
	}

	public static void ColorTo(GameObject target, Color color, float time)
	{
		ColorTo(target, Hash("color", color, "time", time));
	}

	// Keys used: color, r, g, b, a, time (default 1), delay, looptype. A new colour tween replaces a running one.
	public static void ColorTo(GameObject target, Hashtable args)
	{
		// Only the keys listed above are read, so easetype, oncomplete and the other iTween keys
		// are ignored in this stub. The blend is always linear, unlike iTween, which eases with
		// easeOutExpo by default and calls oncomplete when the tween ends.
		Stop(target);
		iTween t = target.AddComponent<iTween>();
		t.args = args;
		if (args.Contains("time")) t.time = Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) t.wait = Convert.ToSingle(args["delay"]);
		if (args.Contains("looptype")) t.loopType = args["looptype"] is LoopType l ? l : (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString(), true);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
		{
			if (!t.enabled) continue;
			t.enabled = false;
			Destroy(t);
		}
	}

	// The start colours are read when the tween begins (after its delay), as iTween does.
	void Begin()
	{
		started = true;
		// This stub also tweens NGUI widget colours, which iTween's own ColorTo does not touch.
		widgets.AddRange(GetComponentsInChildren<UIWidget>());
		renderers.AddRange(GetComponentsInChildren<Renderer>());
		foreach (UIWidget w in widgets) from.Add(w.color);
		foreach (Renderer r in renderers) from.Add(r.material.color);
		foreach (Color c in from)
		{
			Color e = args.Contains("color") ? (Color)args["color"] : c;
			if (args.Contains("r")) e.r = Convert.ToSingle(args["r"]);
			if (args.Contains("g")) e.g = Convert.ToSingle(args["g"]);
			if (args.Contains("b")) e.b = Convert.ToSingle(args["b"]);
			if (args.Contains("a")) e.a = Convert.ToSingle(args["a"]);
			to.Add(e);
		}
	}

	void Update()
	{
		if (wait > 0f)
		{
			wait -= Time.deltaTime;
			return;
		}
		if (!started) Begin();
		run += Time.deltaTime;
		float p = time > 0f ? Mathf.Clamp01(run / time) : 1f;
		Apply(reverse ? 1f - p : p);
		if (p < 1f) return;
		if (loopType == LoopType.none)
		{
			enabled = false;
			Destroy(this);
			return;
		}
		run = 0f;
		if (loopType == LoopType.pingPong) reverse = !reverse;
	}

	void Apply(float f)
	{
		for (int i = 0; i < from.Count; i++)
		{
			Color a = from[i], b = to[i];
			float k = 1f - f;
			Color c = new Color(a.r * k + b.r * f, a.g * k + b.g * f, a.b * k + b.b * f, a.a * k + b.a * f);
			if (i < widgets.Count) { if (widgets[i] != null) widgets[i].color = c; }
			else if (renderers[i - widgets.Count] != null) renderers[i - widgets.Count].material.color = c;
		}
	}
}
