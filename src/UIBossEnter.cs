/*
 * Boss-arrival banner. It hides itself in Start, reappears on each BOSS_ENTER event with the alert
 * music and both tweens restarted, and Hide switches to the boss music.
 */
using UnityEngine;

public class UIBossEnter : MonoBehaviour {

	public UISprite bg;
	public UISprite boss;
	void Start () {
		// Hiding here means the object has to start active, or Start never runs and the listener
		// is never registered.
		gameObject.SetActive(false);
		EventDispather.AddEventListener(EventName.BOSS_ENTER,OnBossEnter);
	}

	void OnDestroy() {
		EventDispather.RemoveEventListener(EventName.BOSS_ENTER,OnBossEnter);
	}

	void Update () {
	
	}

	void OnBossEnter(GameEvent e) {
		gameObject.SetActive(true);
		transform.localPosition = Vector3.zero;
		BMGPlayer.PlayMusic("alert", true);
		TweenAlpha ta = bg.GetComponent<TweenAlpha>();
		ta.ResetToBeginning();
		ta.PlayForward();

		TweenPosition tp = boss.GetComponent<TweenPosition>();
		tp.ResetToBeginning();
		tp.PlayForward();
	}

	public void Hide() {
		gameObject.SetActive(false);
		BMGPlayer.PlayMusic("boss", true);
	}


}
