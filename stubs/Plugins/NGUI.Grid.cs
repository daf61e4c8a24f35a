// Stand-in for NGUI lists: BetterList<T> and UIGrid (child ordering and cell layout).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BetterList<T> : IEnumerable<T>
{
	public T[] buffer = new T[8];
	public int size;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public void Add(T item)
	{
		if (size == buffer.Length) Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}

	public bool Remove(T item)
	{
		int i = Array.IndexOf(buffer, item, 0, size);
		if (i < 0) return false;
		Array.Copy(buffer, i + 1, buffer, i, size - i - 1);
		buffer[--size] = default(T);
		return true;
	}

	// Stable insertion sort (equal items keep their order, like NGUI's own sort).
	public void Sort(Comparison<T> comparer)
	{
		for (int i = 1; i < size; i++)
		{
			T item = buffer[i];
			int j = i - 1;
			for (; j >= 0 && comparer(buffer[j], item) > 0; j--) buffer[j + 1] = buffer[j];
			buffer[j + 1] = item;
		}
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; i++) yield return buffer[i];
	}

	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}

public class UIGrid : MonoBehaviour
{
	// Any sorting but None orders by onCustomSort when it is set, else by name.
	public enum Sorting { None, Alphabetic, Custom }

	public Sorting sorting = Sorting.Alphabetic;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;
	public bool hideInactive = true;
	public Comparison<Transform> onCustomSort;
	bool mReposition;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	protected virtual void Update()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	// The children in layout order; inactive ones are left out when hideInactive is set.
	public BetterList<Transform> GetChildList()
	{
		BetterList<Transform> list = new BetterList<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeInHierarchy) list.Add(t);
		}
		if (sorting != Sorting.None) list.Sort(onCustomSort ?? ((a, b) => string.CompareOrdinal(a.name, b.name)));
		return list;
	}

	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		ResetPosition(GetChildList());
	}

	// As in NGUI, the child stays parented; it is only left out of this layout.
	public bool RemoveChild(Transform t)
	{
		BetterList<Transform> list = GetChildList();
		if (!list.Remove(t)) return false;
		ResetPosition(list);
		return true;
	}

	public void Reposition()
	{
		mReposition = false;
		ResetPosition(GetChildList());
	}

	// Rows of maxPerLine cells (0: one row), left to right, top to bottom; z is kept.
	void ResetPosition(BetterList<Transform> list)
	{
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
