using UnityEngine;

/// <summary>
/// Frame-based sprite model of a Role. Each state plays its frames from
/// "Image/Character/{id}/{model}/{state}_{direction}_{frame}" into the SpriteRenderer on this
/// object; attacks, hits and death run once, the attacks and hits then go back to IDLE.
/// </summary>
public class CharModel : MonoBehaviour {
	public enum State { IDLE, MOVE, ATTACK, SKILL_ATTACK, ATTACKED, DEAD }

	public int model = 1;
	public MoveDirection direction = MoveDirection.DOWN;
	public State currentState = State.IDLE;
	public float frameTime = 0.1f;
	public int attackFrames = 4;
	public int attIndex = 2;						//攻击关键帧

	private int id;
	private float time;
	private bool attEnded;
	private string spriteName;

	void Update () {
		time += Time.deltaTime;
		int count = FrameCount();
		int frame = (int)(time / frameTime);
		if (frame >= count && currentState != State.IDLE && currentState != State.MOVE) {
			if (currentState != State.DEAD) {
				SetState(State.IDLE);
				return;
			}
			frame = count - 1;
		}
		ShowFrame(frame % count);
	}

	public void SetID(int id) {
		this.id = id;
	}

	/// <summary>
	/// Restarts the current state's animation from its first frame.
	/// </summary>
	public void Play() {
		time = 0;
		spriteName = null;
		ShowFrame(0);
	}

	public void Idle() {
		// Idling outside an attack starts a fresh wait for the next attack's key frame.
		if (!IsAttacking())
			attEnded = false;
		SetState(State.IDLE);
	}

	public void Move() {
		SetState(State.MOVE);
	}

	public void PlayAttack(bool restart) {
		if (restart || currentState != State.ATTACK) {
			SetState(State.ATTACK);
			attEnded = false;
		}
	}

	public void PlaySkillAttack(bool restart) {
		if (restart || currentState != State.SKILL_ATTACK) {
			SetState(State.SKILL_ATTACK);
			attEnded = false;
		}
	}

	/// <summary>
	/// A hit does not cut short an attack, a walk or death.
	/// </summary>
	public void PlayAttacked() {
		if (currentState == State.IDLE || currentState == State.ATTACKED)
			SetState(State.ATTACKED);
	}

	public void PlayDead() {
		SetState(State.DEAD);
	}

	/// <summary>
	/// True once the attack has reached its key frame, and after it has ended or was cut short,
	/// so a skill waiting for it always goes on.
	/// </summary>
	public bool IsInAttIndex() {
		return attEnded || (IsAttacking() && time >= attIndex * frameTime);
	}

	private bool IsAttacking() {
		return currentState == State.ATTACK || currentState == State.SKILL_ATTACK;
	}

	private void SetState(State state) {
		if (state == currentState && (state == State.IDLE || state == State.MOVE))
			return;
		if (IsAttacking())
			attEnded = true;
		currentState = state;
		time = 0;
		ShowFrame(0);
	}

	private int FrameCount() {
		if (IsAttacking())
			return attackFrames;
		return currentState == State.ATTACKED ? 2 : 4;
	}

	private void ShowFrame(int frame) {
		string name = "Image/Character/" + id + "/" + model + "/" + currentState.ToString().ToLower() + "_" + direction.ToString().ToLower() + "_" + frame;
		if (name == spriteName)
			return;
		spriteName = name;
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		if (sr != null)
			sr.sprite = Resources.Load<Sprite>(name);
	}
}
