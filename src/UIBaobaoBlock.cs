/*
 * Draws one bag or team slot for a BaoBaoInfo: frame, portrait, property badge, level text and a
 * row of six star children. Setting baobaoInfo to null hides the contents and resets the frame.
 * Holding a press for 0.5 s while the pointer stays within 50 px opens the detail prefab and turns
 * off this block's collider.
 */
using UnityEngine;

public class UIBaobaoBlock : MonoBehaviour {
	public UISprite icon;
	public UISprite propIcon;
	public UILabel levelLabel;
	public GameObject star;
	public GameObject baobaoDital_pre;

	BaoBaoInfo _baobaoInfo;
	public BaoBaoInfo baobaoInfo {
		get {
			return _baobaoInfo;
		}
		set {
			_baobaoInfo = value;
			if (_baobaoInfo == null) {
				icon.gameObject.SetActive(false);
				propIcon.gameObject.SetActive(false);
				levelLabel.gameObject.SetActive(false);
				star.gameObject.SetActive(false);
				// The empty slot returns before any config lookup, so nothing below runs for null.
				GetComponent<UISprite>().spriteName = "头像框";
				return;
			}

			ItemConfig config = Config.GetInstance().GetItemConfigByBoabaoId(_baobaoInfo.charId);
			star.gameObject.SetActive(true);
			star.transform.GetChild(0).gameObject.SetActive(true);
			// The frame sprite depends on star: 1 or 2 give one name, 3 a second, and any other
			// value, including 0 or above 3, a third.
			if (config.star == 1 || config.star == 2) {
				GetComponent<UISprite>().spriteName = "头像框";
			} else if (config.star == 3) {
				GetComponent<UISprite>().spriteName = "头像框银"; 
			} else {
				GetComponent<UISprite>().spriteName = "头像框金"; 
			}


			// Without an upgrade config, child k is shown with the full-star sprite when star > k.
			// With an upgrade config, each earned star also shows the next child with the
			// alternate sprite. For star 2, children 0 and 1 are full, child 2 is alternate and
			// children 3 to 5 are hidden; for star 1, child 1 alone is alternate.
			if (Config.GetInstance().GetMonsterUpgradeConfig(baobaoInfo.charId) == null) {
				if (config.star > 1) {
					star.transform.GetChild(1).gameObject.SetActive(true);
					star.transform.GetChild(1).GetComponent<UISprite>().spriteName = "星";
				} else {
					star.transform.GetChild(1).gameObject.SetActive(false);
				}
				if (config.star > 2) {
					star.transform.GetChild(2).gameObject.SetActive(true);
					star.transform.GetChild(2).GetComponent<UISprite>().spriteName = "星";
				} else {
					star.transform.GetChild(2).gameObject.SetActive(false);
				}
				if (config.star > 3) {
					star.transform.GetChild(3).gameObject.SetActive(true);
					star.transform.GetChild(3).GetComponent<UISprite>().spriteName = "星";
				} else {
					star.transform.GetChild(3).gameObject.SetActive(false);
				}
				if (config.star > 4) {
					star.transform.GetChild(4).gameObject.SetActive(true);
					star.transform.GetChild(4).GetComponent<UISprite>().spriteName = "星";
				} else {
					star.transform.GetChild(4).gameObject.SetActive(false);
				}
				if (config.star > 5) {
					star.transform.GetChild(5).gameObject.SetActive(true);
					star.transform.GetChild(5).GetComponent<UISprite>().spriteName = "星";
				} else {
					star.transform.GetChild(5).gameObject.SetActive(false);
				}
			} else {
				// Child 1 starts as the alternate sprite and is overwritten with the full sprite
				// below when star > 1.
				star.transform.GetChild(1).gameObject.SetActive(true);
				star.transform.GetChild(1).GetComponent<UISprite>().spriteName = "星银";
				if (config.star > 1) {
					star.transform.GetChild(1).gameObject.SetActive(true);
					star.transform.GetChild(1).GetComponent<UISprite>().spriteName = "星";
					
					star.transform.GetChild(2).gameObject.SetActive(true);
					star.transform.GetChild(2).GetComponent<UISprite>().spriteName = "星银";
				} else {
					star.transform.GetChild(2).gameObject.SetActive(false);
				}
				if (config.star > 2) {
					star.transform.GetChild(2).gameObject.SetActive(true);
					star.transform.GetChild(2).GetComponent<UISprite>().spriteName = "星";
					star.transform.GetChild(3).gameObject.SetActive(true);
					star.transform.GetChild(3).GetComponent<UISprite>().spriteName = "星银";
				} else {
					star.transform.GetChild(3).gameObject.SetActive(false);
				}
				if (config.star > 3) {
					star.transform.GetChild(3).gameObject.SetActive(true);
					star.transform.GetChild(3).GetComponent<UISprite>().spriteName = "星";
					star.transform.GetChild(4).gameObject.SetActive(true);
					star.transform.GetChild(4).GetComponent<UISprite>().spriteName = "星银";
				} else {
					star.transform.GetChild(4).gameObject.SetActive(false);
				}
				if (config.star > 4) {
					star.transform.GetChild(4).gameObject.SetActive(true);
					star.transform.GetChild(4).GetComponent<UISprite>().spriteName = "星";
					star.transform.GetChild(5).gameObject.SetActive(true);
					star.transform.GetChild(5).GetComponent<UISprite>().spriteName = "星银";
				} else {
					star.transform.GetChild(5).gameObject.SetActive(false);
				}
			}
			icon.spriteName = config.res;
			icon.gameObject.SetActive(true);
			
			propIcon.gameObject.SetActive(true);

			// The badge is forced to 38 by 38 whatever the prefab size.
			propIcon.width = 38;
			propIcon.height = 38;

			// SetLevel reads _baobaoInfo.charId, so it needs the info to be set first, as it is
			// here.
			SetLevel(_baobaoInfo.level);
			SetCharId(value.charId);
			SetLevel(value.level);
		}
	}

	void Start () {
	
	}
	/// <summary>
	/// Levels below the config's maxLevel show "Lv n"; a level at or above it shows "Lv Max".
	/// </summary>
	public void SetLevel(int level) {
		int maxLevel = Config.GetInstance().GetItemConfigByBoabaoId(_baobaoInfo.charId).maxLevel;
		if (level < maxLevel) {
			levelLabel.text = "Lv "+level;
		} else {
			levelLabel.text = "Lv Max";
		}
		levelLabel.gameObject.SetActive(true);
	}

	void SetCharId(int charId) {
		Attribute attr = Config.GetInstance().GetCharacterConfig(charId,1);
		// A property outside these four cases keeps the previous badge sprite but still shows the
		// badge.
		switch (attr.property) {
		case Property.blue:
			propIcon.spriteName = "p_1";
			break;
		case Property.red:
			propIcon.spriteName = "p_2";
			break;
		case Property.green:
			propIcon.spriteName = "p_3";
			break;
		case Property.yellow:
			propIcon.spriteName = "p_4";
			break;
		}
		propIcon.gameObject.SetActive(true);
	}

	void Update () {
		// Long-press test: the press started, an info is bound, 0.5 s have passed, a prefab is
		// set, and the pointer has moved less than 50 px. Zeroing startTime makes it fire only
		// once per press.
		if (startTime > 0 && _baobaoInfo != null && Time.time - startTime > 0.5f && baobaoDital_pre != null && Vector3.Distance(Input.mousePosition,startMouse) < 50) {
			startTime = 0;
			ShowDitail();
		}
	}

	Vector3 startMouse;
	float startTime;
	void OnPress (bool pressed) {
		if (pressed) {
			startTime = Time.time;
			startMouse = Input.mousePosition;
		} else {
			// Releasing the press clears the timer, so a short tap never opens the detail.
			startTime = 0;
		}
	}
	
	public void ShowDitail() {
		GameObject go = (GameObject)Instantiate(baobaoDital_pre);
		go.GetComponent<UIBaobaoDetail>().Show(_baobaoInfo,this.gameObject);
		// This collider is re-enabled by UIBaobaoDetail.Close through the GameObject passed to
		// Show.
		collider.enabled = false;
	}
}
