using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial hand that walks the guide path cell by cell, waits one step at the end and starts over.
/// </summary>
public class BattleGuidHand : MonoBehaviour {
	public ArrayList points;						//Point路径
	public float stepTime = 0.4f;

	private float time;
	private bool playing;

	void Start () {
		if (!playing)
			gameObject.SetActive(false);
	}

	void Update () {
		if (!playing)
			return;
		time += Time.deltaTime;
		Place();
	}

	public void Play() {
		playing = true;
		time = 0;
		gameObject.SetActive(true);
		Place();
	}

	public void Stop() {
		playing = false;
		gameObject.SetActive(false);
	}

	private void Place() {
		if (points == null || points.Count == 0)
			return;
		float t = time / stepTime;
		if (t >= points.Count) {
			time = 0;
			t = 0;
		}
		int i = (int)t;
		Vector3 from = ((Point)points[i]).ToVector3();
		Vector3 to = ((Point)points[Mathf.Min(i + 1, points.Count - 1)]).ToVector3();
		transform.position = Vector3.MoveTowards(from, to, Vector3.Distance(from, to) * (t - i));
	}
}
