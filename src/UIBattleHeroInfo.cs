/*
 * Drives the battle HUD for the hero's HP and special-skill power. Events raise a power value
 * capped at 100: one point per destroyed block, and more on a won map. Update eases the displayed
 * power and HP toward their targets by a tenth of the gap per frame. TryPlaySkill requests the
 * special skill when power is full, and a skill-played event without data resets power.
 */
using UnityEngine;


public class UIBattleHeroInfo : MonoBehaviour {

	public UISlider powBar;
	public UISprite heroIcon;
	public UISprite hpBar;
    public UILabel hpLabel;
	int pow = 0;
	float currentPow = 0;
    Role hero;
	float currentHP = 0;
    float toHP = 0;
    public GameObject fire;

	// Use this for initialization
	void Start () {
        // The hero is found by the object name "Hero". Listeners are added here and removed in
        // OnDestroy.
        hero = GameObject.Find("Hero").GetComponent<Role>();
        refreshPow();
        EventDispather.AddEventListener(EventName.BLOCK_DESTORIED, OnBlockDestoried);
        EventDispather.AddEventListener(EventName.MAP_WIN, OnMapWin);
        EventDispather.AddEventListener(EventName.SPEC_SKILL_PLAY, OnSpecPlay);

	}

    void OnDestroy() {
        EventDispather.RemoveEventListener(EventName.BLOCK_DESTORIED, OnBlockDestoried);
        EventDispather.RemoveEventListener(EventName.MAP_WIN, OnMapWin);
        EventDispather.RemoveEventListener(EventName.SPEC_SKILL_PLAY, OnSpecPlay);
        
    }

	// Update is called once per frame
	void Update () {
        toHP = hero.GetAttribute().hp;
        // HP below zero is shown as zero.
        if (toHP < 0) {
            toHP = 0;
        }
        if (currentHP != toHP) {
            refreshHP();
        }
		if (currentPow != pow) {
			refreshPow();
		}
    }

	void OnBlockDestoried(GameEvent e) {
		pow ++;
		if (pow >= 100) {
			pow = 100;
		}
	}

	void OnMapWin(GameEvent e) {
		object[] data = e.data as object[];
		// A won map adds twice the rounds left unused, carried in the event data's second item.
		int roundsLeft = (int)data[1];
            pow += 2 * roundsLeft;
		if (pow >= 100) {
			pow = 100;
		}
	}

	void refreshPow() {
		float remainPow = pow - currentPow;
		// Moves a tenth of the gap, truncated to whole points, and snaps once the gap is under 10.
		// Going from 0 toward 50, the shown value goes 5, 9, 13 and so on, then jumps to 50.
		float step = remainPow / 10;
		if (Mathf.Abs(step) < 1) {
			currentPow = pow;
		} else {
			currentPow = currentPow + (int)step;
		}
		powBar.value = currentPow / 100;
		// Full power shows the bar's first child and the fire object; anything less hides both.
		if (pow >= 100) {
			powBar.transform.GetChild(0).gameObject.SetActive(true);
			fire.SetActive(true);
		} else {
			powBar.transform.GetChild(0).gameObject.SetActive(false);
			fire.SetActive(false);
		}
	}

    void refreshHP() {
        float step = (toHP - currentHP) / 10;
        if (Mathf.Abs(step) < 1) {
            currentHP = toHP;
        } else {
            currentHP = currentHP + (int)step;
        }
        // The bar spans 451 pixels at full HP.
        hpBar.width = (int)(currentHP / hero.GetAttribute().maxHp * 451);
        hpLabel.text = (int)currentHP + "/" + hero.GetAttribute().maxHp;
    }

	public void TryPlaySkill() {
		if (pow < 100) {
			return;
		}
		// While a guide step is active, only the step with id 19 lets the request through.
		if (Guid.currentStep != null && Guid.currentStep.id != 19) {
			return;
		}
		if (Game.state == GameState.READY) {
            EventDispather.DispatchEvent(new GameEvent(EventName.SPEC_SKILL_WANT_PLAY));
		}
	}

    void OnSpecPlay (GameEvent e) {
        // Only an event without data resets power.
        if (e.data == null) {
            pow = 0;
        }
    }
}
