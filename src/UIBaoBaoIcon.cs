/*
 * Shows one team member's battle icon with a power bar that fills to 100 and lets the player ask
 * for a special skill once it is full. SetInfo binds a BaoBaoInfo and sets the property, team
 * index, sprites and star row; until then the pow setter ignores every write. Each frame Update
 * eases the drawn bar toward pow through RefreshPowBar, and a full bar also shows the bar's first
 * child and the fire object. Clicking a full icon in the IDLE state dispatches
 * SPEC_SKILL_WANT_PLAY and plays the TweenPosition forward. SPEC_SKILL_CANCEL plays it back, and
 * SPEC_SKILL_PLAY carrying this icon's info resets pow to 0.
 */
using UnityEngine;

public class UIBaoBaoIcon : MonoBehaviour {
	TweenPosition tp;
	public Property property;
	public int index;
	public UISprite icon;
	public UISprite bg;
	public UISprite ball;
	public UISprite bar;
	int _pow;
	BaoBaoInfo baobaoInfo;
	/// <summary>
	/// Writes made before SetInfo are dropped, and values above 100 are clamped to 100; values
	/// below zero are not clamped.
	/// </summary>
	public int pow {
		get {
			return _pow;
		}
		set {
			if (baobaoInfo == null) {
				return;
			}
			_pow = value;

			if (_pow >= 100) {
				_pow = 100;
			}
		}
	}

	/// <summary>
	/// Value the bar is drawn at; it trails pow and is moved toward it by RefreshPowBar.
	/// </summary>
	float currentPow;

	void Start () {
		tp = GetComponent<TweenPosition>();
		RefreshPowBar();
		// Both listeners are removed again in OnDestroy, so each registration is paired.
		EventDispather.AddEventListener(EventName.SPEC_SKILL_CANCEL,OnSpecCancel);
		EventDispather.AddEventListener(EventName.SPEC_SKILL_PLAY,OnSpecPlay);
	}

	void Update () {
		if (currentPow != pow) {
			RefreshPowBar();
		}
	}
	
	void OnDestroy() {
		EventDispather.RemoveEventListener(EventName.SPEC_SKILL_CANCEL,OnSpecCancel);
		EventDispather.RemoveEventListener(EventName.SPEC_SKILL_PLAY,OnSpecPlay);
	}

	public void Hide() {
		icon.gameObject.SetActive(false);
	}

	public void Show() {
		icon.gameObject.SetActive(true);
	}

	public void Active() {
		tp.PlayForward();
	}

	public void Inactive() {
		tp.PlayReverse();
	}

	public void Close() {
		icon.gameObject.SetActive(false);
		ball.gameObject.SetActive(false);
		bar.gameObject.SetActive(false);
	}

	public void SetInfo(BaoBaoInfo baobaoInfo) {
		this.baobaoInfo = baobaoInfo;
		index = baobaoInfo.teamIndex;
		property = baobaoInfo.attribute.property;
		Attribute attr = Config.GetInstance().GetCharacterConfig(baobaoInfo.charId,1);
		ball.spriteName = "p_"+(int)this.property;
		ItemConfig config = Config.GetInstance().GetItemConfigByBoabaoId(baobaoInfo.charId);
		icon.spriteName = config.res;


		star.gameObject.SetActive(true);
		star.transform.GetChild(0).gameObject.SetActive(true);
		// Child 0 is always shown and child k is shown only when config.star > k, so a star value
		// of 3 shows children 0 to 2 and hides 3 to 5.
		if (config.star > 1) {
			star.transform.GetChild(1).gameObject.SetActive(true);
		} else {
			star.transform.GetChild(1).gameObject.SetActive(false);
		}
		if (config.star > 2) {
			star.transform.GetChild(2).gameObject.SetActive(true);
		} else {
			star.transform.GetChild(2).gameObject.SetActive(false);
		}
		if (config.star > 3) {
			star.transform.GetChild(3).gameObject.SetActive(true);
		} else {
			star.transform.GetChild(3).gameObject.SetActive(false);
		}
		if (config.star > 4) {
			star.transform.GetChild(4).gameObject.SetActive(true);
		} else {
			star.transform.GetChild(4).gameObject.SetActive(false);
		}
		if (config.star > 5) {
			star.transform.GetChild(5).gameObject.SetActive(true);
		} else {
			star.transform.GetChild(5).gameObject.SetActive(false);
		}
	}
	public GameObject star;
	void RefreshPowBar() {
		// The bar moves a tenth of the gap per frame, cut to a whole number, and snaps once the
		// gap is under 10. For example, pow 100 and currentPow 0 give 10, then 19, then 27, and so
		// on until the gap falls below 10. The width is 82 times the fraction, so 50 draws 41 px.
		float speed = (pow-currentPow)/10;
		if (Mathf.Abs(speed) < 1) {
			currentPow = pow; 
		} else {
			currentPow += (int)speed;
		}
		bar.width = (int)(82 * (currentPow / 100) );

		// This tests _pow rather than currentPow, so the full indicator appears at once while the
		// bar is still easing.
		if (_pow >= 100) {
			bar.transform.GetChild(0).gameObject.SetActive(true);
			fire.gameObject.SetActive(true);
		} else {
			bar.transform.GetChild(0).gameObject.SetActive(false);
			fire.gameObject.SetActive(false);
		}
	}

	void OnClick () {
		if (baobaoInfo == null) {
			return;
		}
		if (_pow < 100) {
			return;
		}
		// While a Guid step is current, only the step with id 52 lets the click through.
		if (Guid.currentStep != null) {
			if (Guid.currentStep.id != 52) {
				return;
			}
		}
		if (Game.state == GameState.IDLE) {
			EventDispather.DispatchEvent(new GameEvent(EventName.SPEC_SKILL_WANT_PLAY,baobaoInfo));

			Active();
		}
	}

	void OnSpecCancel(GameEvent e) {
		Inactive();
	}
	public GameObject fire;
	void OnSpecPlay(GameEvent e) {
		if (e.data == baobaoInfo) {
			pow = 0;	
		}
	}
}
