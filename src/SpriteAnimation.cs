using UnityEngine;

/// <summary>
/// Plays its frames into the SpriteRenderer on this object whenever it is enabled (at least one
/// frame long), then disables itself and runs OnFinished.
/// </summary>
public class SpriteAnimation : MonoBehaviour {
	public Sprite[] frames;
	public float frameTime = 0.1f;
	public bool destroyOnFinished;
	public EventDelegate OnFinished;

	private float time;

	void OnEnable () {
		time = 0;
	}

	void Update () {
		time += Time.deltaTime;
		int count = frames == null ? 0 : frames.Length;
		int frame = (int)(time / frameTime);
		if (frame < count) {
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr != null)
				sr.sprite = frames[frame];
			return;
		}
		if (frame < 1)
			return;
		enabled = false;
		if (OnFinished != null)
			OnFinished.Execute();
		if (destroyOnFinished)
			Destroy(gameObject);
	}
}
