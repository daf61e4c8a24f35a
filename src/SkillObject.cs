using UnityEngine;

/// <summary>
/// A skill effect (the "Prefabs/SkillEffect" prefab). It plays the frames of "Image/Effect/"+res
/// into its child sprite, loop times (0 = until the skill destroys it). With autoDestroy the
/// object destroys itself after the last play, otherwise it holds the last frame.
/// </summary>
public class SkillObject : MonoBehaviour {
	public int res;
	public string sound;
	public int loop;
	public bool autoDestroy;
	public float frameTime = 0.05f;
	public SpriteRenderer spriteRenderer;			//子物体上的精灵，SetSpriteOff移动它

	private Sprite[] sprites = new Sprite[0];
	private Vector3 baseAngles;
	private float time;

	void Awake () {
		baseAngles = transform.eulerAngles;
	}

	void Start () {
		sprites = Resources.LoadAll<Sprite>("Image/Effect/" + res);
		if (!string.IsNullOrEmpty(sound)) {
			AudioSource source = GetComponent<AudioSource>();
			AudioClip clip = Resources.Load<AudioClip>("Audio/Skill/" + sound);
			if (source != null && clip != null) {
				source.clip = clip;
				source.volume = BMGPlayer.soundVolue;
				source.Play();
			}
		}
		ShowFrame(0);
	}

	void Update () {
		time += Time.deltaTime;
		int count = Mathf.Max(1, sprites.Length);
		int frame = (int)(time / frameTime);
		if (loop > 0 && frame >= count * loop) {
			if (autoDestroy) {
				Destroy(gameObject);
			}
			frame = count - 1;
		}
		ShowFrame(frame % count);
	}

	/// <summary>
	/// The effect art faces UP; it is turned about the vertical axis to face d.
	/// </summary>
	public void SetDirection(MoveDirection d) {
		transform.eulerAngles = baseAngles + new Vector3(0, (int)d * 90, 0);
	}

	public void SetSpriteOff(Vector3 off) {
		SpriteRenderer sr = GetRenderer();
		if (sr != null && sr.transform != transform)
			sr.transform.localPosition = off;
	}

	private SpriteRenderer GetRenderer() {
		if (spriteRenderer == null)
			spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		return spriteRenderer;
	}

	private void ShowFrame(int frame) {
		SpriteRenderer sr = GetRenderer();
		if (sr != null && frame < sprites.Length)
			sr.sprite = sprites[frame];
	}
}
