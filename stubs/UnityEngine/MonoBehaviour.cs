// Stand-in for the Unity engine: MonoBehaviour (Invoke by name, coroutines), Coroutine, WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// awoken: Awake ran; isOn: OnEnable ran and OnDisable not since; started: Start ran.
		[NonSerialized] internal bool awoken, isOn, started;
		[NonSerialized] internal readonly List<Coroutine> routines = new List<Coroutine>();

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string method, float time) { InvokeRepeating(method, time, -1); }
		public void InvokeRepeating(string method, float time, float repeatRate)
		{
			if (Engine.Find(GetType(), method) == null)
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + method + " couldn't be called.");
			else
				Engine.invokes.Add(new Invocation { owner = this, method = method, time = Time.time + time, repeat = repeatRate });
		}
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }
		public void CancelInvoke(string method) { Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == method); }
		public bool IsInvoking(string method) { return Engine.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.method == method); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Run(routine, null); }
		public Coroutine StartCoroutine(string method, object value = null)
		{
			IEnumerator e = Engine.Invoke(this, method, value) as IEnumerator;
			if (e == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started!"); return null; }
			return Run(e, method);
		}
		Coroutine Run(IEnumerator routine, string method)
		{
			if (!gameObject.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this, method = method };
			c.stack.Push(routine);
			routines.Add(c);
			Engine.coroutines.Add(c);
			c.Advance();
			return c;
		}
		public void StopCoroutine(string method) { foreach (Coroutine c in routines.ToArray()) if (c.method == method) c.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in routines.ToArray()) if (c.stack.Contains(routine)) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in routines.ToArray()) c.Stop(); }
	}

	internal sealed class Invocation
	{
		public MonoBehaviour owner;
		public string method;
		public float time, repeat;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A running coroutine: a stack of nested enumerators and what the top one waits for.
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		int frame;
		float time;
		WWW www;
		Coroutine other;

		internal bool Ready
		{
			get { return Engine.frame > frame && Time.time + 1e-4f >= time && (www == null || www.Wait()) && (other == null || other.done); }
		}

		internal void Stop()
		{
			done = true;
			owner.routines.Remove(this);
		}

		// Runs until the next yield that has to wait, or to the end.
		internal void Advance()
		{
			frame = Engine.frame;
			time = 0;
			www = null;
			other = null;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e); Stop(); return; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) Stop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) time = Time.time + ((WaitForSeconds)y).seconds;
				www = y as WWW;
				other = y as Coroutine;
				return;
			}
		}
	}
}
